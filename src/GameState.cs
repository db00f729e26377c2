/*
 * Base class for game states, holding the owning MonoBehaviour through a weak reference. State
 * changes, coroutines and repeating invokes are forwarded to that owner and do nothing once it is
 * gone. The level, GUI and message hooks do nothing, except that OnMessage returns false for a
 * null message so overrides can stop early.
 */
using UnityEngine;
using System.Collections;

using CyvaNor.Pattern;
using CyvaNor.Message;

public class GameState : FsmState
{
	private System.WeakReference gameFsm;

	public GameState(MonoBehaviour fsm)
	{
		// With trackResurrection false, Target becomes null once the owner is collected.
		gameFsm = new System.WeakReference(fsm, false);
	}

	#region Virtual Method	
	public virtual void OnLevelPreLoad(int level)
	{
	}

	public virtual void OnLevelLoadComplete(int level)
	{
	}

	public virtual void OnGUI()
	{
	}

	// Game State Event Message Recv
	public virtual bool OnMessage(IMessage msg)
	{
		if (msg == null)
		{
			return false;
		}

		return true;
	}
	#endregion
	
    #region Public Method
	public virtual void NextState<T>() where T : GameState
	{
		if (gameFsm == null) return;
		// Only an owner that is a GameStateManager can change state; other owners ignore the call.
		var fsm = gameFsm.Target as GameStateManager;
		if(fsm != null)
		{
			fsm.ChangeState<T>();
		}
	}


	public virtual void StartCoroutine( IEnumerator routine )
	{
		if (gameFsm == null) return;
		var fsm = gameFsm.Target as MonoBehaviour;
		if (fsm != null)
		{
			fsm.StartCoroutine(routine);
		}
	}

	public virtual void InvokeRepeating(string methodName, float time, float repeatRate)
	{
		if (gameFsm == null) return;
		var fsm = gameFsm.Target as MonoBehaviour;
		if (fsm != null)
		{
			fsm.InvokeRepeating(methodName, time, repeatRate);
		}
	}
	#endregion
}
