/*
 * Runs one battle between the player and rival objects that the scene manager holds. Messages
 * dispatched through OnMessage drive the flow: rival intro, player intro, countdown, booster,
 * sprint spurs, aim results, round restarts and final rewards. The countdown coroutine and the
 * touch check in Update share boostState and boostType to grade the booster tap. Three perfect
 * flags are set true on entry; any non-perfect booster, spur or aim clears one, and they are
 * checked for achievements once a result reports victory or defeat. OnExit and OnLevelPreLoad
 * reset per-battle counters and references.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CyvaNor.Declarations;
using Enumeration = CyvaNor.Declarations.Enumeration;
using ClassDefine = CyvaNor.Declarations.ClassDefine;
using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Helper;

public class BattleGameState : GameState
{
	/// <summary>
	/// Only Start and Perfect accept a booster touch; Finish means no tap window is open.
	/// </summary>
	private enum BoosterState { Start, Perfect, Finish}
	
	// 부스터   
	private BoosterState boostState = BoosterState.Finish;
	/// <summary>
	/// Stays Miss unless the touch lands while boostState is Perfect, so an early tap during Start
	/// is graded Miss.
	/// </summary>
	private Enumeration.BoosterType boostType = Enumeration.BoosterType.Miss;
	
	/// <summary>
	/// Starts at 1 and is reset in OnLevelPreLoad; OnRoundFinished raises it and never lets it pass
	/// maxBattleRoundCount.
	/// </summary>
	private int roundCount = 1;
	public int CurRoundCount { get { return roundCount; } }

	/// <summary>
	/// Each flag is cleared by the first non-perfect aim, spur or booster of the battle and never
	/// set back until the next OnEnter.
	/// </summary>
	private bool perfectAim = true;
	private bool perfectSpur = true;
	private bool perfectBoost = true;

	GameObject playerObject = null;
	GameObject rivalObject = null;

	ClassDefine.BattleScore playerScore;
	public ClassDefine.BattleScore PlayerScore { get { return playerScore; } }
	ClassDefine.BattleScore rivalScore;
	public ClassDefine.BattleScore RivalScore { get { return rivalScore; } }

	/// <summary>
	/// Keyed by object id; once two ids are stored, the round result is requested from the network
	/// manager. It is cleared per round and on exit.
	/// </summary>
	public Dictionary<int, AimResult> revAimResults;

	/// <summary>
	/// Audio indices; bgmBattleResult is reassigned in OnBattleResult to 3 on victory or 4 on
	/// defeat, so OnExit stops whichever played last.
	/// </summary>
	public int bgmAudioIndex = 5;
	public int bgmBattleResult = 3;

	GameObject spurEffectPrefab = null;

	public BattleGameState(MonoBehaviour fsm) : base(fsm)
	{
		revAimResults = new Dictionary<int, AimResult>();
	}

	public override bool OnEnter()
	{
		if (base.OnEnter() == false) return false;

		// Resetting here keeps a previous battle's booster grade and perfect flags from carrying
		// over.
		boostType = Enumeration.BoosterType.Miss;
		boostState = BoosterState.Finish;

		perfectAim = true;
		perfectSpur = true;
		perfectBoost = true;
		
		playerObject = Manager<SceneManager>.instance.PlayerObject;
		rivalObject = Manager<SceneManager>.instance.RivalObject;


		// The camera first follows the rival at offset (0, 0, 1) while the rival plays its intro;
		// OnIntroBegine later moves it to the player.
		if (rivalObject != null) SetCamera(rivalObject.transform,  new Vector3(0f, 0f, 1f));
		
		if (playerObject != null)
		{
			Equipment equipment = playerObject.GetComponent<Equipment>();
			AimControl aimCtl = playerObject.GetComponent<AimControl>();
			// Gives the player's aim control the rival's head bone and root as targets.
			aimCtl.ravalAim = ObjectUtil.FindChildObject(rivalObject.transform, "Bip001 Head");
			aimCtl.ravalObj = rivalObject.transform;
		}


		// Player idles while the rival plays its intro. When that clip ends, IntroAction posts
		// IntroBegine, which starts the player's intro, whose end posts BattleCountdown.
		playerObject.SendMessage ("OnForceCurAction", Enumeration.ActionCode.Idle, SendMessageOptions.DontRequireReceiver);
		rivalObject.SendMessage  ("OnForceCurAction", Enumeration.ActionCode.Intro, SendMessageOptions.DontRequireReceiver);

		MonoSingleton<UIManager>.Instance.ShowSceneChageEffect(Color.red * 0.75f, 0.5f);

		// Cached prefab spawned for each non-Bad spur in OnSprintSpur.
		spurEffectPrefab = CyvaNor.Pattern.Singleton<AssetManager>.instance.GetAssetInCache<GameObject>("prefabs/effect/empire_horse_ghost");

		Manager<AudioManager>.instance.Play2DAudio(bgmAudioIndex, 0.0f);
		return true;
	}

	public override bool OnExit()
	{
		if (base.OnExit() == false) return false;
		// Aim results and the player's perfect counters are zeroed here so the reward bonuses of
		// the next battle start from zero.
		revAimResults.Clear();

		rivalObject = null;

		if (playerObject != null)
		{
			Ability ability = playerObject.GetComponent<Ability>();
			ability.spurPerfectCount = 0;
			ability.boostPerfectCount = 0;

		    AimControl aimCtl = playerObject.GetComponent<AimControl>();
		    aimCtl.aimPerfectCount = 0;

			playerObject = null;
		}

		Manager<AudioManager>.instance.StopAudio(bgmAudioIndex);
		Manager<AudioManager>.instance.StopAudio(bgmBattleResult);

        AdManager.Instance.StartBannerView();

      
		return true;
	}

	// Update
	public override bool Update()
	{
		base.Update();



		Vector3 touchPoint = Vector3.zero;
		if (InputManager.GetTouch(0, ref touchPoint))
		{
			// A touch closes an open booster window at once; only a tap in the Perfect phase
			// upgrades the grade, and the UI is shown with whatever grade results.
			if (boostState != BoosterState.Finish)
			{
				if (boostState == BoosterState.Perfect) boostType = Enumeration.BoosterType.Perfect;
				boostState = BoosterState.Finish;
				MonoSingleton<UIManager>.Instance.OnPerfectStart(boostType);

			}
		}

		// LateUpdate is called by hand at the end of each Update and is currently empty.
		LateUpdate();
		return true;
	}

	public void LateUpdate()
	{
	}

	// Level Change
	public override void OnLevelPreLoad(int level)
	{
		// reset round
		roundCount = 1;
		
		// clear event camera
		if (Camera.main) Camera.main.transform.parent = null;

		// Before a level loads, the player is told the battle is over and both the local and
		// scene-manager rival references are cleared.
		if (Manager<SceneManager>.instance.PlayerObject) Manager<SceneManager>.instance.PlayerObject.SendMessage("OnBattleExit", SendMessageOptions.DontRequireReceiver);


        rivalObject = null;
		Manager<SceneManager>.instance.RivalObject = null;

        spurEffectPrefab = null;
	}

	
	public override void OnLevelLoadComplete(int level)
	{
        AdManager.Instance.StartInterstitialAd();
        // The level index is cast to SceneType; Lobby and WaitingRoom pick the next state, and any
        // other value leaves the state unchanged. The interstitial ad starts in every case.
        switch ((Enumeration.SceneType)level)
        {
            case Enumeration.SceneType.Lobby:
                NextState<LobbyGameState>();
                // The review popup opens only if no review was written yet and the player's
                // HighestWinCount is at least 3.
                if(ReviewPopup.HasAlreadyWrite() == false)
                {
                    var playerObj = CyvaNor.Pattern.Manager<SceneManager>.instance.PlayerObject;
                    if (playerObj != null)
                    {
                        var common = playerObj.GetComponent<Common>();
                        if(common.HighestWinCount >= 3)
                        {
                            ReviewPopup.OnShow();
                        }
                    }
                }
                break;
            case Enumeration.SceneType.WaitingRoom:
                NextState<WaitingRoomGameState>();
                break;
        }
	}


	void SetCamera(Transform obj, Vector3 pos)
	{
		// A null transform is ignored; otherwise the main camera receives the target and offset as
		// CameraData.
		if (obj == null) return;

		Camera.main.SendMessage("OnAttachParent", new ClassDefine.CameraData(obj, pos), SendMessageOptions.DontRequireReceiver);
	}
	// Game State Event Message Recv
	public override bool OnMessage(IMessage msg)
	{
		if (base.OnMessage(msg) == false)
		{
			return false;
		}

        // Dispatch goes by runtime type and the first match wins; an unknown message returns
        // false.
        if (msg is IntroBegine) return OnIntroBegine((IntroBegine)msg);
		if (msg is BattleCountdown) return OnBattleCountdown((BattleCountdown)msg);
		if (msg is BattleBegins) return OnBattleBegins((BattleBegins)msg);
		if (msg is BattleResult) return OnBattleResult((BattleResult)msg);
		if (msg is BattleFinished) return OnBattleFinished((BattleFinished)msg);
		if (msg is RoundFinished) return OnRoundFinished((RoundFinished)msg);
		if (msg is SprintSpur) return OnSprintSpur((SprintSpur)msg);
		if (msg is AimResult) return OnAimResult((AimResult)msg);

		return false;
	}
	bool OnIntroBegine(IntroBegine msg)
	{
        // Moves the camera to the player and starts the player's intro after the rival's intro has
        // finished.
        if (playerObject != null) SetCamera(playerObject.transform, Vector3.zero);
        playerObject.SendMessage("OnForceCurAction", Enumeration.ActionCode.Intro, SendMessageOptions.DontRequireReceiver);
        

		return false;
	}

	bool OnRoundFinished(RoundFinished msg)
	{
		int maxCount = SystemTable.instance.Data.maxBattleRoundCount;
		// With maxBattleRoundCount 3, rounds go 1 to 2 to 3; at 3 the method returns before
		// resetting anything.
		if(roundCount >= maxCount) return false;


		// Booster grade and aim results are reset so the new round is judged afresh.
		roundCount = Mathf.Min(++roundCount, maxCount);
		boostType = Enumeration.BoosterType.Miss;
		boostState = BoosterState.Finish;
		revAimResults.Clear();
		Transform playerSpawn = Manager<SceneManager>.instance.GetSpawnPoint((int)Enumeration.PivotType.Player);
		Transform rivalSpawn = Manager<SceneManager>.instance.GetSpawnPoint((int)Enumeration.PivotType.Rival);
        // Each side is moved to its spawn point with identity rotation only if that spawn point
        // exists.
        if (playerSpawn)
		{
			playerObject.transform.position = playerSpawn.position;
			playerObject.transform.localRotation = Quaternion.identity;
		}

		if (rivalSpawn)
		{
			rivalObject.transform.position = rivalSpawn.position;
			rivalObject.transform.localRotation = Quaternion.identity;
		}
		SetCamera(playerObject.transform, Vector3.zero);

		Manager<SceneManager>.instance.SendMessageToScene("OnForceCurAction", Enumeration.ActionCode.Idle);
		
		// The countdown starts 1 second after the restart, against 2 seconds at battle start.
		StartCoroutine(StartCountdown(1.0f));

		MessageHandler.SendMessage(new RoundRestart() { roundCount = roundCount });

		return false;
	}

	bool OnBattleFinished(BattleFinished msg)
	{
		Common rivalCommon = rivalObject.GetComponent<Common>();
		
		// The rival's NPC table row supplies getExp, the base for all experience and gold below.
		ClassDefine.NpcData rivalDoc = NpcTable.instance[rivalCommon.DocIndex];

		Common playerCommon = playerObject.GetComponent<Common>();
		Ability playerAbility = playerObject.GetComponent<Ability>();
		AimControl playerControl = playerObject.GetComponent<AimControl>();
		Inventory playerInventory = playerObject.GetComponent<Inventory>();

		// Practice victory gives 10 percent of getExp, truncated, as both experience and gold:
		// getExp 250 gives 25 and 25. Practice gives nothing on defeat and no perfect bonuses.
		if (Manager<SceneManager>.instance.LoadMode == Enumeration.ModeType.Practice)
		{
			if (msg.state == Enumeration.BattleState.Victory)
			{
				int gainExp = (int)(rivalDoc.getExp * 0.1f);

				playerAbility.AddExp(gainExp);

				int bonusGold = gainExp;
				playerInventory.AddGold(bonusGold);
			}
		}
		else
		{

			if (msg.state == Enumeration.BattleState.Victory)
			{
				playerAbility.AddExp(rivalDoc.getExp);

				int gainExp = (int)(rivalDoc.getExp * 1.0f);
				// With getExp 100 and WinCount 4, winBonusGold is 40 and bonusGold 140, so gold
				// rises by 100 + 140 = 240. A WinCount of 0 counts as 1.
				float winBonusGold = (0.1f * Mathf.Max(playerCommon.WinCount, 1) * gainExp);

				int bonusGold = gainExp + (int)(winBonusGold);
				playerInventory.AddGold(gainExp);
				playerInventory.AddGold(bonusGold);
			}
			else
			{
				// Defeat outside practice gives 20 percent of getExp and no base gold.
				playerAbility.AddExp((int)(rivalDoc.getExp * 0.2f));
			}

			// Each perfect booster is worth 20 gold, each perfect spur 5 and each perfect aim 25,
			// whether the battle was won or lost.
			int bonusBoostGold = playerAbility.boostPerfectCount * 20;
			int bonuSpurGold = playerAbility.spurPerfectCount * 5;
			int bonusAimGold = playerControl.aimPerfectCount * 25;

			playerInventory.AddGold(bonusBoostGold);
			playerInventory.AddGold(bonuSpurGold);
			playerInventory.AddGold(bonusAimGold);
		}

		return false;
	}

    bool OnBattleCountdown(BattleCountdown msg)
    {
        StartCoroutine(StartCountdown(2.0f));
        return false;
    }

    bool OnBattleBegins(BattleBegins msg)
	{
		// Every scene object receives the booster grade before the perfect flag and vibration are
		// handled.
		Manager<SceneManager>.instance.SendMessageToScene("OnStartBooster", msg.type);

		// A Bad or missed boost clears perfectBoost. Any boost but Bad vibrates the device.
		if (msg.type == Enumeration.BoosterType.Miss) perfectBoost = false;
		if (msg.type == Enumeration.BoosterType.Bad)
		{
			perfectBoost = false;
		} else
		{
            
            InputManager.OnVibrate();
		}


		return true;
	}
	bool OnBattleResult(BattleResult msg)
	{
		// Scores are stored for the public properties and passed to both objects; achievements and
		// result music follow only for Victory or Defeat.
		playerScore = msg.playerScore;
		rivalScore = msg.rivalScore;

		playerObject.SendMessage("OnBattleResult", msg.playerScore, SendMessageOptions.DontRequireReceiver);
		rivalObject.SendMessage("OnBattleResult", msg.rivalScore, SendMessageOptions.DontRequireReceiver);

		// Battle Finished
		if (playerScore.state == Enumeration.BattleState.Victory || playerScore.state == Enumeration.BattleState.Defeat)
		{
			if (perfectBoost == true)
			{
				Singleton<GooglePlayManager>.instance.UnlockAchievement("ACHIEVEMENT_ID_PERFECT_BOOST", null);
			}
			if (perfectSpur == true)
			{
				Singleton<GooglePlayManager>.instance.UnlockAchievement("ACHIEVEMENT_ID_PERFECT_SPUR", null);
			}
			if (perfectAim == true)
			{
				Singleton<GooglePlayManager>.instance.UnlockAchievement("ACHIEVEMENT_ID_PERFECT_AIM", null);
			}

			Manager<AudioManager>.instance.StopAudio(bgmAudioIndex);

			if (playerScore.state == Enumeration.BattleState.Victory)
            {
				bgmBattleResult = 3;
				Manager<AudioManager>.instance.Play2DAudio(bgmBattleResult, 0.0f);

				// The NPC win achievement is keyed by the rival's DocIndex and is skipped when the
				// rival has no Common.
				var common = rivalObject.GetComponent<Common>();
				if(common != null)
				{
					Singleton<GooglePlayManager>.instance.UnlockNpcWinAchievement(common.DocIndex);

				}
            }
			else if (playerScore.state == Enumeration.BattleState.Defeat)
			{
				bgmBattleResult = 4;
				Manager<AudioManager>.instance.Play2DAudio(bgmBattleResult, 0.0f);
			}
		}

		return false;
	}

	bool OnSprintSpur(SprintSpur msg)
	{
		playerObject.SendMessage("OnSprintSpur", msg.type, SendMessageOptions.DontRequireReceiver);
		// Any spur that is not Perfect clears perfectSpur, while every spur but Bad also plays
		// audio 51, sends a FOV curve to the camera and spawns the effect.
		if (msg.type != Enumeration.SpurType.Perfect) perfectSpur = false;

		if(msg.type != Enumeration.SpurType.Bad)
        {
            Manager<AudioManager>.instance.Play2DAudio(51, 0.0f);
            Camera.main.gameObject.SendMessage("OnFovCurve", "PingPong,1000", SendMessageOptions.DontRequireReceiver);

            // The effect spawns at the player position plus the prefab's own position, using the
            // prefab's rotation.
            GameObject obj = Singleton<ObjectFactory>.instance.Create(spurEffectPrefab, playerObject.transform.position + spurEffectPrefab.transform.position, spurEffectPrefab.transform.rotation);
        }
		


		return false;
	}

	bool OnAimResult(AimResult msg)
	{
		// Once two results are held, further ones are ignored until the round resets.
		if (revAimResults.Count >= 2) return true;

		Common common = playerObject.GetComponent<Common>();
		
		// Only the player's own result sets its aim damage rate and can clear perfectAim; the
		// rival's is just stored.
		if (common.objectID == msg.id)
		{
			Ability ability = playerObject.GetComponent<Ability>();
			ability.SetAimDamageRate(msg.range, msg.zoom);

			if (msg.range != Enumeration.AimRangeType.Perfect) perfectAim = false;
		}

		// Storing by id means a repeated id overwrites its entry, so the request fires only once
		// two different ids have arrived.
		revAimResults[msg.id] = msg;
		if (revAimResults.Count == 2)
		{
			MonoSingleton<NetManager>.Instance.ReqBattleResult(roundCount, revAimResults);
		}

		return true;
	}

	/// <summary>
	/// Timeline: wait waitSec, open the window in Start for 2 seconds, switch to Perfect unless a
	/// tap already closed it, then close after 1 more second. With waitSec 2, the Perfect phase
	/// runs from 4 to 5 seconds.
	/// </summary>
	public IEnumerator StartCountdown(float waitSec)
    {
        yield return new WaitForSeconds(waitSec);
        boostState = BoosterState.Start;

        // count down
        yield return new WaitForSeconds(2.0f);

        // Consider the partially pushed state
        if (boostState == BoosterState.Start) boostState = BoosterState.Perfect;

        // perfect buffer    
        yield return new WaitForSeconds(1.0f);
        boostState = BoosterState.Finish;

        // Shows the results of the current key input 
        MonoSingleton<UIManager>.Instance.OnPerfectStart(boostType);

        // BattleBegins carries the final grade and time and is posted, not sent.
        BattleBegins sendMsg = new BattleBegins();
        sendMsg.type = boostType;
        sendMsg.time = Time.time;
        MessageHandler.PostMessage(sendMsg);

        // Signal the completion of the buffer on the game screen
        MonoSingleton<UIManager>.Instance.OnPerfectFinished();
    }
}
