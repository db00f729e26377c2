/*
 * Shows a full-screen background texture and a guest login button whose press switches the state
 * machine to the battle state. The texture is looked up from the asset manager on entry, and the
 * reference is dropped on exit.
 */
using UnityEngine;

using CyvaNor.Pattern;
using CyvaNor.Message;

public class AuthGameState : GameState
{
	private Texture2D backGroundImage = null;

	public AuthGameState(MonoBehaviour fsm)
		: base(fsm)
	{
		
	}

	public override bool OnEnter()
	{
		if (base.OnEnter() == false) return false;



		backGroundImage = CyvaNor.Pattern.Singleton<AssetManager>.Instance.GetAsset<Texture2D>("gui/loading/loading_001");
		return true;
	}

	public override bool Update()
	{
		base.Update();
		
		return true;
	}

	public override bool OnExit()
	{
		if (base.OnExit() == false) return false;

		if (backGroundImage != null) backGroundImage = null;

		return true;
	}

	public override void OnOverride()
	{
		base.OnOverride();
	}

	public override void OnResume()
	{
		base.OnResume();
	}

	public override void OnGUI()
	{
		if (backGroundImage != null)
		{
			GUI.DrawTexture(new Rect( 0f, 0f, Screen.width, Screen.height), backGroundImage);
		}

		// The 100-pixel-wide button starts 50 pixels left of centre and its top sits at half the
		// screen height, so on 800x600 its rect is (350, 300, 100, 23). Pressing it changes state
		// during this GUI call.
		if (GUI.Button(new Rect(Screen.width / 2 - 50, Screen.height - Screen.height / 2, 100, 23), "Guest Login"))
		{
			NextState<BattleGameState>();
		}
	}

	public override bool OnMessage(IMessage msg)
	{
		if (base.OnMessage(msg) == false)
		{
			return false;
		}
		
		return true;
	}
}
