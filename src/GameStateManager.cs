/*
 * Runs the game's top-level state machine as one component: Awake registers one instance of each
 * game state, keyed by the value its GetRTTI() returns, and the managers that are ticked every
 * frame. A switch requested through ChangeState is stored in nextState and applied at the start of
 * the next Update, which calls OnExit on the old state and then OnEnter on the new one.
 * ImmediateChange does the same switch at once. Messages either wait in a queue that Update
 * drains, or are dispatched at once by SendMessage. On both paths this class handles five message
 * types itself, passes the rest to the current state, and forwards anything left unhandled to
 * UIManager. Scene-load callbacks from SceneManager go first to the managers and then to the
 * current state.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;
using System;
using System.Collections;
using System.Collections.Generic;

public sealed class GameStateManager : MonoSingleton<GameStateManager>
{

    Queue<IMessage>             messageQue;       // 메세지큐
    /// <summary>
    /// Holds one instance per state class, keyed by GetRTTI(); AddState keeps the first entry for a
    /// key, and ChangeState can reach only the types stored here.
    /// </summary>
    Dictionary<Type, GameState>  stateArray;		// 게임스테이트 배열
    GameState                   currentState;	    // 현재 게임스테이트
    /// <summary>
    /// Set by ChangeState and consumed by the next Update; a second request made before then
    /// overwrites the first.
    /// </summary>
    GameState                   nextState;          // 다음 게임스테이트

    /// <summary>
    /// Ticked in insertion order by Update and OnGUI and told about scene unload, scene load and
    /// quit; it is filled in Awake and set to null by Destory, after which every loop over it is
    /// skipped.
    /// </summary>
    List<IManager> managerArray;

    // FPS 관련
    float frameTime;
    /// <summary>
    /// frameTime holds a smoothed frame duration in seconds, kept by UpdateFPS; this style draws
    /// the readout in DrawFPS, which sets its font size on each call.
    /// </summary>
    GUIStyle frameGUIStyle;

    // Constructor.
    public GameStateManager()
    {
        stateArray      = new Dictionary<Type, GameState>();
        messageQue      = new Queue<IMessage>();
        managerArray    = new List<IManager>();

        // Level Call Back
        SceneManager.levelPreLoadDelegate += OnLevelPreLoad;
        // Both level callbacks are registered here and removed in Destory.
        SceneManager.levelLoadCompleteDelegat += OnLevelLoadComplete;
    }

    public GameState CurrentState { get { return currentState; } }
    public GameState NextState { get { return nextState; } }

    // Awake
    public void Awake()
    {
        // White, bold, upper-left text for the FPS line; the font size is left to DrawFPS because
        // it depends on the current screen height.
        frameGUIStyle = new GUIStyle();
        frameGUIStyle.alignment = TextAnchor.UpperLeft;
        frameGUIStyle.fontStyle = FontStyle.Bold;
        frameGUIStyle.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // A state whose RTTI key is already registered is dropped by AddState; the base GameState
        // is registered as well, under its own key.
        AddState(new StartupGameState(this));
        AddState(new LoadingGameState(this));
        AddState(new AuthGameState(this));
        AddState(new LoginGameState(this));
        AddState(new LobbyGameState(this));
        AddState(new WaitingRoomGameState(this));
        AddState(new GameState(this));
        AddState(new BattleGameState(this));

        // Managers
        managerArray.Add(Manager<SceneManager>.instance);
        managerArray.Add(Manager<AudioManager>.instance);
        managerArray.Add(Manager<EffectManager>.instance);

        
    }

    // Destory
    public void Destory()
    {
        // Clearing both state references first means Update and OnGUI drive no state after
        // teardown.
        nextState = null;
        currentState = null;

        // These are the same static delegates subscribed in the constructor; removing them stops
        // SceneManager from calling back into this object.
        SceneManager.levelPreLoadDelegate -= OnLevelPreLoad;
        SceneManager.levelLoadCompleteDelegat -= OnLevelLoadComplete;

        if (null != stateArray)
        {
            stateArray.Clear();
            stateArray = null;
        }

        if (null != messageQue)
        {
            messageQue.Clear();
            messageQue = null;
        }

        if (null != managerArray)
        {
            managerArray.Clear();
            managerArray = null;
        }
    }

    // Update
    public void Update()
    {
        // 매니져 업데이트
        if (null != managerArray)
        {
            // Managers are updated before any pending state switch, so in a switching frame they
            // run before the new state's OnEnter.
            foreach (IManager manager in managerArray)
            {
                manager.Update();
            }
        }

        // 다음 상태객체가 있으면...
        if (null != nextState)
        {
            // 상태 체인지..!!
            if (null != currentState)
            {
                // 다음 상태로 전환되면서...동작 멈춤.
                currentState.OnExit();
            }

            // 다음 상태로
            currentState = nextState;
            // 다음 상태 초기화
            nextState = null;
            // OnExit of the old state runs before OnEnter of the new one. nextState is cleared
            // first, so a ChangeState called inside OnEnter switches on the next Update.
            currentState.OnEnter();
        }

        // 현재 상태가 존재하면...
        if (null != currentState)
        {
            // Message Handling
            IMessage msg = null;
            // Count is rechecked on each pass, so a message posted by a handler during the drain
            // is processed in this same loop; while no state is current the loop is not reached
            // and messages stay queued.
            while (messageQue.Count > 0)
            {
                msg = messageQue.Dequeue();
                // A message for which OnMessage returns true stops here; any other message is
                // offered to UIManager.
                if (OnMessage(msg))
                    continue;

                // UI 상태 매니저로 전송.
                UIManager.Instance.OnMessage(msg);
            }
            msg = null;
            
            // 상태에 따른 분기 처리..
            currentState.Update();
        }
    }

    // 게임스테이트 추가
    private bool AddState(GameState state)
    {
        // Rejects a second state with the same RTTI key and returns false; the first registration
        // stays.
        if (stateArray.ContainsKey(state.GetRTTI()))
            return false;

        stateArray[state.GetRTTI()] = state;
        return true;
    }


    // 게임스테이트 변경
    public void ChangeState<T>() where T : GameState
    {
        Type type = typeof(T);
        if (null == type)
        {
            return;
        }
        // Forwards to the Type overload, so the switch waits for the next Update like any
        // ChangeState request.
        ChangeState(type);
    }

    // 게임스테이트 변경
    public void ChangeState(Type nextRTTI)
    {
        // 상태 얻어오기
        GameState state = GetStateByRTTI(nextRTTI);
        // A type that was never registered in Awake is ignored without any error.
        if (null == state)
        {
            return;
        }

        // 자기 자신이 현재 상태이면 리턴...
        if (null != currentState)
        {
            // Only the current state is compared, so a request for the active type is ignored,
            // while a later request for another type replaces any pending one.
            if (currentState.GetRTTI() == nextRTTI)
            {
                return;
            }
        }

        // 다음 상태 셋팅
        nextState = state;
    }

    // 바로 상태 변경.
    public void ImmediateChange(Type nextRTTI)
    {
        // Unlike ChangeState, this overload runs the old state's OnExit and the new state's
        // OnEnter inside this call instead of at the start of Update.
        if (null == nextRTTI)
            return;

        // 상태 얻어오기
        GameState state = GetStateByRTTI(nextRTTI);
        if (null == state)
        {
            return;
        }

        // 현재 상태가 있으면 종료.
        if (null != currentState)
        {
            // 자기 자신이 현재 상태이면 리턴...
            if (currentState.GetRTTI() == nextRTTI)
            {
                return;
            }

            // 현재 상태 종료.
            currentState.OnExit();
        }

        // 즉시 상태를 변경하고 초기화 시킴.
        currentState = state;
        // 다음 상태 클리어 시킴.
        nextState = null;
        // A deferred switch requested earlier is dropped; one requested inside OnEnter is kept.
        currentState.OnEnter();
    }

    // 상태객체 찾아 오기
    private GameState GetStateByRTTI(Type RTTI)
    {
        // Dictionary.ContainsKey throws ArgumentNullException on a null key, so callers must pass
        // a type; ImmediateChange checks for null before this call.
        if (!stateArray.ContainsKey(RTTI))
            return null;

        return stateArray[RTTI];
    }

    // 메세지 추가
    public void PostMessage(IMessage msg)
    {
        // Null messages are dropped. Others are handled in arrival order the next time Update
        // drains the queue while a state is current.
        if (null != msg)
        {
            // 메세지 쌓아놓기.
            messageQue.Enqueue(msg);
        }
    }

    // 메세지 발송
    public bool SendMessage(IMessage msg)
    {
        // Dispatches synchronously on the caller's stack and reports whether any handler took the
        // message; it does not wait for a current state, so with none, unknown types go straight
        // to UIManager.
        if (null == msg)
        {
            return false;
        }

        // 자신의 처리 메세지
        if (OnMessage(msg))
        {
            return true;
        }

        // 우선 순위에 따른 메세지 처리기 호출
        return MonoSingleton<UIManager>.Instance.OnMessage(msg);
    }

    // Application-OnGUI
    public void OnGUI()
    {
        // 매니져 업데이트
        if (null != managerArray)
        {
            // Managers draw before the current state, so the state's GUI is issued last in each
            // OnGUI pass.
            foreach (IManager manager in managerArray)
            {
                manager.OnGUI();
            }
        }

        // 현재 상태의 GUI
        if (null != currentState)
        {
            currentState.OnGUI();
        }
    }

    // 업데이트 FPS
    void UpdateFPS()
    {
        // Exponential moving average: each call moves frameTime a tenth of the way toward the last
        // deltaTime, e.g. frameTime 0.020 and deltaTime 0.030 give 0.020 + (0.030 - 0.020) * 0.1 =
        // 0.021.
        float timeFrameFactor = (Time.deltaTime - frameTime) * 0.1f;
        frameTime += timeFrameFactor;
    }

    // 그리기 FPS
    void DrawFPS()
    {
        GUI.color = Color.white;

        int screenWidth = Screen.width;
        int screenHeight = Screen.height;

        // Label height and font size are both 2/90 of the screen height in integer arithmetic,
        // e.g. 1080 * 2 / 90 = 24 pixels.
        Rect Rect = new Rect(2, 0,
            screenWidth, screenHeight * 2 / 90);

        frameGUIStyle.fontSize = screenHeight * 2 / 90;

        float milliSec = frameTime * 1000.0f;
        // With frameTime 0.021 this gives about 47.6, printed with the "0" format as "48 fps (21.0
        // ms)".
        float fps = 1.0f / frameTime;

        var builder = new System.Text.StringBuilder(64);
        builder.AppendFormat("{0:0} fps ({1:0.0} ms)", fps, milliSec);
        // Reads currentState, so the readout expects a state to be active when it is drawn.
        builder.AppendFormat(" Quality({0}) {1}", QualitySettings.currentLevel, currentState.ToString());

        GUI.Label(Rect, builder.ToString(), frameGUIStyle);
    }

    // 레벨 로드전 콜백
    public void OnLevelPreLoad(int level)
    {
        // 매니져 OnPreLoad
        if (null != managerArray)
        {
            foreach (IManager manager in managerArray)
            {
                // Each manager hears about the unload before the current state gets
                // OnLevelPreLoad.
                manager.OnApplicationUnloadScene();
            }
        }

        if (null != currentState)
        {
            currentState.OnLevelPreLoad(level);
        }
    }

    // 레벨 로드 완료 콜백
    public void OnLevelLoadComplete(int level)
    {
        // 매니져 OnPreLoad
        if (null != managerArray)
        {
            foreach (IManager manager in managerArray)
            {
                // Managers are notified before the state, so a state's OnLevelLoadComplete, which
                // often queues the next state, runs after the managers have handled the new scene.
                manager.OnApplicationLoadScene();
            }
        }

        if (null != currentState)
        {
            currentState.OnLevelLoadComplete(level);
        }
    }
    
    // 앱 시작
    public void OnApplicationPaused()
    {
    }

    // 앱 다시 시작
    public void OnApplicationResumed()
    {
    }

    // 앱 종료
    public void OnApplicationQuit()
    {
        // 매니져 OnApplicationQuit
        if (null != managerArray)
        {
            foreach (IManager manager in managerArray)
            {
                manager.OnApplicationQuit();
            }
        }
        // Every manager gets OnApplicationQuit before Application.Quit is requested.
        Application.Quit();
    }
    

    // 메세지 핸들러.
    public bool OnMessage(IMessage msg)
    {
        // These five types are handled here whatever state is current, and each handler's return
        // value decides whether UIManager also gets the message; every other type goes to the
        // current state.
        if (msg is SelectStage)
        {
            return OnSelectStage((SelectStage)msg);
        }
        if (msg is CreateUser)
        {
            return OnCreateUser((CreateUser)msg);
        }
        if (msg is CreateRival)
        {
            return OnCreateRival((CreateRival)msg);
        }
        if (msg is EquipParts)
        {
            return OnEquipParts((EquipParts)msg);
        }
        if (msg is ItemBuy)
        {
            return OnItemBuy((ItemBuy)msg);
        }

        // 상태 메세지 핸들러 
        if (null != currentState)
        {
            return currentState.OnMessage(msg);
        }

        // With no current state, any other message reports false, so both Update and SendMessage
        // pass it to UIManager.
        return false;
    }

    // 스테이지 선택 Message Handler
    private bool OnSelectStage(SelectStage msg)
    {
        // 레벨 로드.
        Manager<SceneManager>.instance.LoadLevel(msg.stage, msg.mode);
        // Returning true keeps stage selections away from UIManager.
        return true;
    }

    // 사용자 생성
    private bool OnCreateUser(CreateUser msg)
    {
        // Missing user data, or an index absent from CharTable, consumes the message without
        // creating anything; every path here returns true, so UIManager never receives CreateUser.
        if (null == msg.userData)
            return true;

        // 사용자 판단
        if (!Singleton<CharTable>.instance.ContainsKey(msg.userData.index))
            return true;

        // 사용자 게임오브젝트 생성
        GameObject go = new GameObject();
        go.name = "_UserObject";

        // Common Component
        Common common = go.AddComponent<Common>();
        common.isPlayer = true;
        common.NickName = msg.userData.nickName;
        common.Level = msg.userData.level;
        common.DocIndex = msg.userData.index;
        common.WinCount = msg.userData.winCount;
        common.HighestWinCount = msg.userData.highestWinCount;
        common.TotalScore = msg.userData.totalScore;
        common.HighestScore = msg.userData.highestScore;

        /////////////////////////////////////
        // 캐릭터 테이블 얻어 오기.
        CharData charData = Singleton<CharTable>.instance[msg.userData.index];

        ///////////////////////////////////////
        // LayerControl
        LayerControl layerControl = go.AddComponent<LayerControl>();

        // 하위 레이어 생성
        int mountItemIndex = msg.userData.equipItems[(int)ItemType.Mount];
        // equipItems is indexed by the ItemType value; the mount item gives the lower-layer prefab
        // here and, below, the upper-layer offset.
        MountData mountData = Singleton<ItemTable>.instance.GetMountData(mountItemIndex);
        GameObject mountOriPrefab = Singleton<AssetManager>.instance.GetAsset<GameObject>(mountData.resPath);
        GameObject lowerObject = Singleton<ObjectFactory>.instance.Create(mountOriPrefab);
        // The mount is the lower layer and the character the upper one; the offset is then set
        // from the mount item index.
        layerControl.SetLowerLayer(lowerObject.transform);

        // 상위 레이어 생성
        GameObject charOriPrefab = Singleton<AssetManager>.instance.GetAssetInCache<GameObject>(charData.resPath);
        GameObject upperObject = Singleton<ObjectFactory>.instance.Create(charOriPrefab);
        layerControl.SetUpperLayer(upperObject.transform);

        // 레이어 오프셋.
        layerControl.SetUpperLayerOffset(mountItemIndex);

        ///////////////////////////////////////
        // RenderControl
        RenderControl renderControl = go.AddComponent<RenderControl>();

        ///////////////////////////////////////
        // 장비 셋팅
        Equipment equipment = go.AddComponent<Equipment>();
        // Only the mount slot gets an existing object, the lower layer built above; the other
        // slots pass null.
        equipment.SetEquipItem(ItemType.Mount, mountItemIndex, lowerObject);   
        equipment.SetEquipItem(ItemType.Helmet, msg.userData.equipItems[(int)ItemType.Helmet], null);
        equipment.SetEquipItem(ItemType.Armor, msg.userData.equipItems[(int)ItemType.Armor], null);
        equipment.SetEquipItem(ItemType.Weapon, msg.userData.equipItems[(int)ItemType.Weapon], null);

        ///////////////////////////////////////
        // ActionControl
        ActionControl actionControl = go.AddComponent<ActionControl>();

        ///////////////////////////////////////
        // AbilityControl
        Ability abilityControl = go.AddComponent<Ability>();
        abilityControl.CurExp = msg.userData.exp;

        ///////////////////////////////////////
        // Inventory
        Inventory inventory = go.AddComponent<Inventory>();
        // An inventory saved in PlayerPrefs is kept; only when GetPlayerPrefs returns false is the
        // inventory seeded with the four items currently equipped.
        if (false == inventory.GetPlayerPrefs())
        {
            inventory.AddItem((int)ItemType.Mount, mountItemIndex);
            inventory.AddItem((int)ItemType.Helmet, msg.userData.equipItems[(int)ItemType.Helmet]);
            inventory.AddItem((int)ItemType.Armor, msg.userData.equipItems[(int)ItemType.Armor]);
            inventory.AddItem((int)ItemType.Weapon, msg.userData.equipItems[(int)ItemType.Weapon]);
        }

        ///////////////////////////////////////
        // AimControl
        AimControl aimControl = go.AddComponent<AimControl>();
        // Aiming starts disabled on the player object.
        aimControl.enabled = false;

        // 삭제 불가능하게 변경.
        UnityEngine.Object.DontDestroyOnLoad(go);

        // 게임 오브젝트 감춤
        go.SetActive(false);

        // 저장
        Manager<SceneManager>.instance.PlayerObject = go;
        return true;
    }

    // 경쟁자 생성
    private bool OnCreateRival(CreateRival msg)
    {
        // Every path through this handler returns false, so CreateRival is also passed to
        // UIManager, whether it arrives through SendMessage or through the queue.
        if (null == msg.userData)
            return false;

        // 적 판단
        if (!Singleton<NpcTable>.instance.ContainsKey(msg.userData.index))
            return false;

        GameObject go = new GameObject();
        go.name = "_RivalObject";

        // NpcData 접근
        NpcData npcData = Singleton<NpcTable>.instance[msg.userData.index];

        ///////////////////////////////////////
        // Common Component
        Common common = go.AddComponent<Common>();
        common.isPlayer = false;
        common.NickName = npcData.name;
        common.Level = npcData.level;
        // Only name, level and index come from NpcTable; the win and score fields that the player
        // gets are not set for a rival.
        common.DocIndex = npcData.index;

        ///////////////////////////////////////
        // LayerControl
        LayerControl layerControl = go.AddComponent<LayerControl>();

        // 하위 레이어 생성
        MountData mountData = Singleton<ItemTable>.instance.GetMountData(npcData.mountIndex);
        GameObject mountOriPrefab = Singleton<AssetManager>.instance.GetAsset<GameObject>(mountData.resPath);
        GameObject lowerObject = Singleton<ObjectFactory>.instance.Create(mountOriPrefab);
        layerControl.SetLowerLayer(lowerObject.transform);

        // 상위 레이어 생성
        GameObject charOriPrefab = Singleton<AssetManager>.instance.GetAssetInCache<GameObject>(npcData.resPath);
        GameObject upperObject = Singleton<ObjectFactory>.instance.Create(charOriPrefab);
        layerControl.SetUpperLayer(upperObject.transform);

        // 레이어 오프셋.
        layerControl.SetUpperLayerOffset(npcData.mountIndex);

        ///////////////////////////////////////
        // RenderControl
        RenderControl renderControl = go.AddComponent<RenderControl>();

        ///////////////////////////////////////
        // 장비 셋팅
        Equipment equipment = go.AddComponent<Equipment>();
        equipment.SetEquipItem(ItemType.Mount, npcData.mountIndex, lowerObject);
        equipment.SetEquipItem(ItemType.Helmet, npcData.helmetIndex, null);
        equipment.SetEquipItem(ItemType.Armor, npcData.armorIndex, null);
        equipment.SetEquipItem(ItemType.Weapon, npcData.weaponIndex, null);

        ///////////////////////////////////////
        // ActionControl
        ActionControl actionControl = go.AddComponent<ActionControl>();

        // 첫턴에는 Emotion.
        go.SendMessage("OnForceCurAction", ActionCode.Emotion, SendMessageOptions.DontRequireReceiver);

        ///////////////////////////////////////
        // AbilityControl
        Ability abilityControl = go.AddComponent<Ability>();

        // 삭제 불가능하게 변경.
        UnityEngine.Object.DontDestroyOnLoad(go);

        // 위치 변경.
        Transform tr = Manager<SceneManager>.instance.GetSpawnPoint((int)PivotType.Rival);
        // Without a rival spawn point the object keeps its default transform and stays at the
        // root.
        if (null != tr)
        {
            go.transform.position = tr.position;
            go.transform.rotation = tr.rotation;

            // 부모 지정.
            go.transform.parent = tr;
            // Setting parent keeps the world position and rotation copied above; local scale is
            // then reset to one, so the rival takes on the spawn point's scale.
            go.transform.localScale = Vector3.one;
        }

        // 저장
        Manager<SceneManager>.instance.RivalObject = go;
        return false;
    }


    // 아이템 구입
    private bool OnItemBuy(ItemBuy msg)
    {
        // 아이템 판단
        if (!Singleton<ItemTable>.Instance.ContainsKey(msg.type, msg.index))
            return true;

        // A known item returns false and goes on to UIManager, and an unknown one is consumed
        // here; the current state never sees ItemBuy.
        return false;
    }

    // 파츠 장착
    private bool OnEquipParts(EquipParts msg)
    {
        // 아이템 판단
        if (!Singleton<ItemTable>.Instance.ContainsKey(msg.type, msg.index))
            return true;

        // Relies on the player object stored by OnCreateUser; without one the message is still
        // consumed.
        GameObject player = Manager<SceneManager>.instance.PlayerObject;
        if (player != null)
        {
            // 장비 장착
            Equipment equipment = player.GetComponent<Equipment>();
            equipment.SetEquipItem(msg.type, msg.index, null);

            // 액션 모션 갱신
		    ActionControl actionCtrl = player.GetComponent<ActionControl>();
            if (actionCtrl != null)
            {
                // Animators are refreshed after the equipment change so the action motions match
                // the new parts.
                actionCtrl.SetAnimators();
            }
        }

        return true;
    }
}
