using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;



/// <summary>
/// Requests a rival and then waits for the scene loads to choose between returning to the lobby and
/// starting battle.
/// </summary>
public class WaitingRoomGameState : GameState
{
    GameObject              playerObejct;


    // 생성자
    public WaitingRoomGameState(MonoBehaviour fsm) : base(fsm)
    {
    }

    // State OnEnter
    public override bool OnEnter()
    {
        if (!base.OnEnter())
        {
            return false;
        }

        // 경쟁자 정보 요청
        MonoSingleton<NetManager>.Instance.ReqRivalInfo( (UserData rivalData) => 
        {
            // Runs whenever the network reply arrives. CreateRival places the rival at the scene's
            // spawn point, if there is one.
            MessageHandler.SendMessage(new CreateRival(){ userData = rivalData });

            // MagicFingerTap
            Manager<AudioManager>.instance.Play2DAudio((int)Audio2DIndex.MagicFingerTap, 0f);
        });


        // 게임 오브젝트 애니메이션 Emotion
        Manager<SceneManager>.instance.SendMessageToScene("OnForceCurAction", ActionCode.Emotion);

        // 사운드 이미 플레이 되고 있는지 확인후 :: 재생 상태면 패스.
        bool isPlaying = Manager<AudioManager>.instance.IsPlayingAudio(LobbyGameState.bgmAudioIndex);

        // 미재생 상태에서 ~~
        if (!isPlaying)
        {
            // Played only if not already running, so the track continues from the lobby without
            // restarting.
            Manager<AudioManager>.instance.Play2DAudio(LobbyGameState.bgmAudioIndex, 0f);
        }
        return true;
    }

    // State OnExit
    public override bool OnExit()
    {
        if (!base.OnExit())
        {
            return false;
        }

        playerObejct = null;

        // 2D Audio
        Manager<AudioManager>.instance.StopAudio(LobbyGameState.bgmAudioIndex, true);
        

        return true;
    }


    // Update
    public override bool Update()
    {
        base.Update();
        return true;
    }


    // State OnOverride
    public override void OnOverride()
    {
        base.OnOverride();
    }

    // State OnResume
    public override void OnResume()
    {
        base.OnResume();
    }


    // 레벨 로드 전.
    public override void OnLevelPreLoad(int level)
    {
        // 레벨을	스테이지로 받음.
        if (level == (int)SceneType.Battle)
        {
            // 광고 배너
            MonoSingleton<AdManager>.Instance.StopBannerView();
        }
    }

    // 레벨 로드 완료됨.
    public override void OnLevelLoadComplete(int level)
    {
        // 레벨을	스테이지로 받음.
        switch ((SceneType)level)
        {
			case SceneType.Lobby:
            {
                // Clearing the rival reference on return to the lobby destroys the rival
                // object through the setter.
                Manager<SceneManager>.instance.RivalObject = null;

				// Lobby로 전환
				base.NextState<LobbyGameState>();
                break;
            }
			case SceneType.Battle:
            {
				// Battle로 전환
				base.NextState<BattleGameState>();
                break;
            }
        }
    }

    // 메세지 핸들러
    public override bool OnMessage(IMessage msg)
    {
        if (!base.OnMessage(msg))
        {
            return false;
        }

        // Even claimed messages return false, so they reach the UI manager as well.
        return false;
    }
}
