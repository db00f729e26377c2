/*
 * Lobby state: on enter it takes the player object made by CreateUser, forces it idle, starts the
 * lobby music and opens the lobby UI. Each Update plays an Emotion action when a touch is
 * released, unless the equipment shop is open, and checks Escape for a quit dialog. EquipShopOpen
 * messages set the shop flag, and any level load completed from here queues WaitingRoomGameState.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;


public class LobbyGameState : GameState
{
    /// <summary>
    /// Public static because WaitingRoomGameState checks, plays and stops the same lobby track
    /// through this index.
    /// </summary>
    public static int bgmAudioIndex = 2;

    // 게임 오브젝트
    GameObject              playerObejct;

    // 상점 오픈
    bool                    equipShopOpen = false;

    // 생성자
    public LobbyGameState(MonoBehaviour fsm) : base(fsm)
    {
    }

    // State OnEnter
    public override bool OnEnter()
    {
        if (!base.OnEnter())
            return false;

        // 플레이어 오브젝트
        playerObejct = Manager<SceneManager>.instance.PlayerObject;
        // The player object may be absent, in which case Update skips touch handling.
        if (playerObejct != null)
        {
            // player object
            playerObejct.SendMessage("OnForceCurAction", ActionCode.Idle, SendMessageOptions.DontRequireReceiver);
        }

        // 2D Audio
        Manager<AudioManager>.instance.Play2DAudio(bgmAudioIndex, 0f);

        // UIManager Begin.
        MonoSingleton<UIManager>.Instance.StartLobby();

        return true;
    }

    // State OnExit
    public override bool OnExit()
    {
        if (!base.OnExit())
            return false;

        playerObejct = null;

        return true;
    }

    // Update
    public override bool Update()
    {
        base.Update();

        // 터치하면 Emotion 액션
        if ((playerObejct != null) && (false == equipShopOpen))
        {
            Vector3 swipeDir = Vector3.zero;
            // Only whether touch 0 was released decides the action; the swipe direction filled
            // into swipeDir does not affect it.
            if (InputManager.GetTouchUp(0, ref swipeDir))
            {
                playerObejct.SendMessage("OnCurAction", ActionCode.Emotion, SendMessageOptions.DontRequireReceiver);
            }
        }

        // The Escape check is run from this state's Update, once per frame while the lobby is
        // current.
        LateUpdate();

        return true;
    }

    public void LateUpdate()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            string title = StringTable.Instance.GetString(StringType.UI, (int)UIMessageString.QuitMessageTitle);
            string msg = StringTable.Instance.GetString(StringType.UI, (int)UIMessageString.QuitMessage);

            // 종료 여부 확인창 띄우기.
            MessageBox.OnShow(MsgType.OkCancel, title, msg, delegate(MsgType ret) {
                // Only Ok quits; any other answer just closes the box.
                if (ret == MsgType.Ok)
                {
                    // 어플리케이션 종료.
                    Application.Quit();
                }
            });
        }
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


    // 메세지 핸들러
    public override bool OnMessage(IMessage msg)
    {
        // A false from the base handler is returned at once, so GameStateManager hands the message
        // to UIManager.
        if (!base.OnMessage(msg))
        {
            return false;
        }

        if (msg is EquipShopOpen)
        {
            return OnEquipShopOpen((EquipShopOpen)msg);
        }

        return true;
    }

    // 장비상점 오픈/클로즈
    private bool OnEquipShopOpen(EquipShopOpen msg)
    {
        // Returns false so UIManager also receives the open or close message after the flag is
        // updated.
        equipShopOpen = msg.open;
        return false;
    }


    // 레벨 로드 전
    public override void OnLevelPreLoad(int level)
    {
        // 플레이어 오브젝트 null.
        playerObejct = null;
    }

    // 레벨 로드 완료 됨.
    public override void OnLevelLoadComplete(int level)
    {
        // WaitingRoom 으로 전환
        base.NextState<WaitingRoomGameState>();
    }
}
