/*
 * Login state: plays the login music on enter and stops it on exit, and draws a Login button that
 * posts a Login message. On that message it signs in, fetches the user data, creates the player
 * and queues a load of the lobby scene. When a level finishes loading it starts the ad banner and
 * queues LobbyGameState.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;



public class LoginGameState : GameState
{
    public static int bgmAudioIndex = 1;

    // 생성자
    public LoginGameState(MonoBehaviour fsm) : base(fsm)
    {
    }

    // State OnEnter
    public override bool OnEnter()
    {
        if (!base.OnEnter())
        {
            return false;
        }

        // 2D Audio
        Manager<AudioManager>.instance.Play2DAudio(bgmAudioIndex, 0f);

        return true;
    }

    // Update
    public override bool Update()
    {
        base.Update();
        return true;
    }

    // State OnExit
    public override bool OnExit()
    {
        if (!base.OnExit())
        {
            return false;
        }

        // 2D Audio 중지
        Manager<AudioManager>.instance.StopAudio(bgmAudioIndex, true);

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

    // 레벨 로드 완료
    public override void OnLevelLoadComplete(int level)
    {
        // 광고 위치 정보로 배너뷰 시작.
        MonoSingleton<AdManager>.Instance.StartBannerView();

        // 로비 State로 전환.
        base.NextState<LobbyGameState>();
    }

    // 로그인 버튼
    public override void OnGUI()
    {
        // The button is 100 by 23 pixels with its left edge 50 pixels left of centre, e.g. x =
        // 1920 / 2 - 50 = 910 on a 1920-wide screen.
        if (GUI.Button(new Rect(Screen.width / 2 - 50, Screen.height / 2, 100, 23), "Login"))
        {
            // Posting rather than sending runs OnLogin on a later drain of GameStateManager's
            // message queue, not inside OnGUI.
            MessageHandler.PostMessage(new Login());
        }
    }

    // 메세지 핸들러
    public override bool OnMessage(IMessage msg)
    {
        if (!base.OnMessage(msg))
        {
            return false;
        }

        if (msg is AuthReq)
        {
            return OnAuthReq((AuthReq)msg);
        }
        if (msg is Login)
        {
            return OnLogin((Login)msg);
        }
        return true;
    }

    // 인증 요청
    private bool OnAuthReq(AuthReq msg)
    {
        // AuthReq is accepted and consumed with no further action.
        return true;
    }

    // 로그인 처리
    private bool OnLogin(Login msg)
    {
        // 대기화면 표시
        WaitingPopup.OnShow();

        // The nested callbacks set the order: sign-in finishes, user info arrives, then CreateUser
        // is handled at once by SendMessage, so the player object exists before the queued
        // SelectStage loads the lobby.
        Singleton<GooglePlayManager>.instance.SignIn((bool success) => {

            MonoSingleton<NetManager>.Instance.ReqUserInfo( (UserData userData) => 
            {
                // 사용자 생성.
                MessageHandler.SendMessage(new CreateUser(){ userData = userData });
                
                // 스테이지 선택 메세지..!!!
                SelectStage selStageMsg = new SelectStage();
                selStageMsg.stage = SceneType.Lobby;
                selStageMsg.mode = ModeType.HeroBattle;
                MessageHandler.PostMessage(selStageMsg);
                
                // 대기화면 감춤
                WaitingPopup.OnHide();
            });
        });
        return true;
    }
}
