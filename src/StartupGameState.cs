/*
 * Boot state: OnEnter initializes the config table first, then the asset, input, audio, effect and
 * scene managers, the data tables, object factory, physics, network, shop, Google Play and UI, and
 * deserializes the other tables only after all of that. It then starts a coroutine that posts a
 * SelectStage for the login scene. When that level loads, the state destroys any _UIRoot object
 * and queues LoginGameState. spriteImage, when set, is drawn over the whole screen and destroyed
 * on exit.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;

using System;
using System.Collections;
using System.Collections.Generic;

public class StartupGameState : GameState
{
	/// <summary>
	/// A runtime texture owned by this state; OnGUI draws it while it is set, and OnExit destroys
	/// it.
	/// </summary>
	private Texture2D           spriteImage;

    // 생성자
    public StartupGameState(MonoBehaviour fsm) : base(fsm)
    {
    }

    // State OnEnter
    public override bool OnEnter()
    {
		if(!base.OnEnter())
        {
			return false;
		}

        // ConfigTable 로드 먼저.
        Singleton<ConfigTable>.instance.Initialize();
        Singleton<ConfigTable>.instance.Deserialize();

        // 싱글톤들 초기화
        Singleton<AssetManager>.instance.Initialize();

        // Manager 초기화
        InputManager.Initialize();
        // The audio, effect and scene managers initialized here are the same instances
        // GameStateManager ticks every frame.
        Manager<AudioManager>.instance.Initialize();
        Manager<EffectManager>.instance.Initialize();
        Manager<SceneManager>.instance.Initialize();

        // 싱글톤 초기화
        Singleton<AudioTable>.instance.Initialize();
        Singleton<StringTable>.instance.Initialize();
        Singleton<LevelTable>.instance.Initialize();
        Singleton<ItemTable>.instance.Initialize();
        Singleton<CharTable>.instance.Initialize();
        Singleton<NpcTable>.instance.Initialize();
        Singleton<SystemTable>.instance.Initialize();
        Singleton<ObjectFactory>.instance.Initialize();
        Singleton<PhysicsManager>.instance.Initialize();

        // 싱글톤 초기화
        MonoSingleton<NetManager>.Instance.Initialize();

        // 상점
        Singleton<ShopManager>.instance.Initialize();

        // 구글 플레이 서비스
        Singleton<GooglePlayManager>.instance.Initialize();

        // UiManager 만들어주기
        MonoSingleton<UIManager>.Instance.Initialize();

        // 데이터 읽기
        Singleton<AudioTable>.instance.Deserialize();
        // Each table is deserialized only after every initializer above has run.
        Singleton<StringTable>.instance.Deserialize();
        Singleton<LevelTable>.instance.Deserialize();
        Singleton<ItemTable>.instance.Deserialize();
        Singleton<CharTable>.instance.Deserialize();
        Singleton<NpcTable>.instance.Deserialize();
        Singleton<SystemTable>.instance.Deserialize();

        // 로그인 씬 전환 코루틴 시작
        StartCoroutine(FadeOutScreen());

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

        // The texture is destroyed and the reference cleared, so OnGUI stops drawing it.
        if (spriteImage != null)
        {
            UnityEngine.Object.Destroy(spriteImage);
    		spriteImage = null;
        }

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


    // 레벨 로드 완료.
    public override void OnLevelLoadComplete(int level)
    {
        // UI 파괴.
        GameObject go = GameObject.Find("_UIRoot");
        if (go != null)
        {
            // Unity defers Destroy to the end of the frame, so the object is still present until
            // then.
            UnityEngine.Object.Destroy(go);
        }

        // Reached from any completed level load while this state is current, the first one being
        // the login scene that FadeOutScreen requests.
        base.NextState<LoginGameState>();
    }


    // GUI
    public override void OnGUI()
    {
        if (spriteImage != null)
        {
            // The texture is stretched to the full screen size, whatever its aspect ratio.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), spriteImage);
        }
    }

    // 메세지 핸들러
    public override bool OnMessage(IMessage msg)
    {
        // A false from the base handler is returned, so the message then goes to UIManager.
        if (!base.OnMessage(msg))
        {
            return false;
        }
        return true;
    }

    // 로그인 씬 로드 요청
    private IEnumerator FadeOutScreen()
    {
        // A zero-second wait still suspends the coroutine, so the message is posted on a later
        // frame, after OnEnter has returned.
        yield return new WaitForSeconds(0.0f);

        SelectStage msg = new SelectStage();
        msg.stage = SceneType.Login;
        msg.mode = ModeType.HeroBattle;

        // Posted rather than sent, so GameStateManager loads the login scene during a later queue
        // drain.
        MessageHandler.PostMessage(msg);
    }
}
