/*
 * Builds, shows, hides and tears down the game's NGUI screens from one singleton. It covers three
 * groups: overlays that persist across scenes (loading bar, reward popup, result screen, message
 * box), battle widgets driven by game messages, and lobby sub-screens switched by button clicks.
 * Initialize loads prefabs from the asset cache. RootObject must then be set to an object carrying
 * a UIRoot, since new instances are parented under it and several methods return early while it is
 * null. OnMessage routes incoming messages to private handlers, which often update widgets by
 * sending named messages to their controllers. StartLobby builds the lobby panels, which are then
 * swapped by toggling them active, with a fade on each switch.
 */
using System;
using UnityEngine;
using CyvaNor.Declarations;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.DataDefine;
using CyvaNor.Helper;
using CyvaNor.Message;
using CyvaNor.Pattern;
/// <summary>
/// A single instance serves the game through the MonoSingleton base; OnBattleFinished reaches it as
/// UIManager.Instance, and all widget state lives in the fields below.
/// </summary>
public sealed class UIManager : MonoSingleton<UIManager>
{
    /// <summary>
    /// Parent for almost every UI instance added here; it changes only through RootObject, and
    /// Terminate clears it.
    /// </summary>
    private GameObject rootObject;

    /// <summary>
    /// Loading overlay: its prefab, its live instance, and the LoadingTweeningController inside it,
    /// which the SetLoading methods look up on first use and then reuse.
    /// </summary>
    public GameObject loadingPrefab;
    public GameObject loadingObject;
    private LoadingTweeningController loadingComponent;
    public GameObject rewardPrefab;
    public GameObject rewardObject;
    public GameObject sceneChangerPrefab;
    public GameObject sceneChanger;

    //battle
    private string battlePrefabPath = "prefabs/ui/battle/";
    public GameObject selectedBoostPrefab;
    public GameObject preparePrefab;
    public GameObject readyPrefab;
    public GameObject ravalExplainPrefab;
    public GameObject hpPrefab;
    public GameObject speedPrefab;
    public GameObject gaugePrefab;
    public GameObject aimingPrefab;
    public GameObject weakPointPrefab;
    public GameObject resultPrefab;
    public GameObject damagePrefab;
    public GameObject followUpPrefab;
    public GameObject enemyInfo;

    //battle
    public GameObject selectedBoost;
    public GameObject prepare;
    public GameObject ready;
    public GameObject rivalExplain;
    public GameObject hp;
    public GameObject speed;
    public GameObject gauge;
    public GameObject aiming;
    public GameObject weakPoint;
    public GameObject result;
    public GameObject playerDamage;
    public GameObject rivalDamage;
    public GameObject firstStrike;
    public GameObject followUp;

    //score
    private BattleScore playerScore;
    private BattleScore rivalScore;

    //lobby
    public GameObject uiLobbyUserInfoPrefab;
    public GameObject uiLobbyCharInfoPrefab;
    public GameObject uiLobbyButtonsPrefab;
    public GameObject uiLobbyModeSelectPrefab;
    public GameObject uiLobbyPlayerBattleInfoPrefab;

    public GameObject uiequipShopUserInfoPrefab;
    public GameObject uiequipShopItemListPrefab;
    public GameObject uiequipShopCharRenderPrefab;
    public GameObject uiequipShopItemViewPrefab;
    public GameObject uiequipShopButtonsPrefab;
    public GameObject uiequipShopBackgroundPrefab;

    public GameObject uiCharacterUserInfoPrefab;
    public GameObject uiCharacterInfoPrefab;
    public GameObject uiCharacterButtonsPrefab;

    public GameObject uiPackageShopUserInfoPrefab;
    public GameObject uiPackageShopTicketPrefab;
    public GameObject uiPackageShopGoldPrefab;
    public GameObject uiPackageShopCashPrefab;
    public GameObject uiPackageShopButtonsPrefab;
    public GameObject uiPackageShopBackgroundPrefab;

    public GameObject uiRaidUserInfoPrefab;
    public GameObject uiRaidWorldListPrefab;
    public GameObject uiRaidStageListPrefab;
    public GameObject uiRaidButtonsPrefab;

    /// <summary>
    /// Live lobby panels, created by the Set…UI methods and toggled by the SetActive methods, which
    /// skip any that are still null.
    /// </summary>
    public GameObject lobbyUserInfo;
    public GameObject lobbyRankInfo;
    public GameObject lobbyCharInfo;
    public GameObject lobbyButtons;
    public GameObject lobbyModeSelect;
    public GameObject lobbyBattleInfo;

    public GameObject equipShopUserInfo;
    public GameObject equipShopItemList;
    public GameObject equipShopCharRender;
    public GameObject equipShopItemView;
    public GameObject equipShopButtons;
    public GameObject equipShopBackground;

    public GameObject characterUserInfo;
    public GameObject characterInfo;
    public GameObject characterButtons;

    public GameObject packageShopUserInfo;
    public GameObject packageShopTicket;
    public GameObject packageShopGold;
    public GameObject packageShopCash;
    public GameObject packageShopButtons;
    public GameObject packageShopBackground;

    public GameObject raidUserInfo;
    public GameObject raidWorldList;
    public GameObject raidStageList;
    public GameObject raidButtons;

    //Button
    private EquipItemList equipListController;
    private EquipItemView equipViewController;
    private EquipItemSort equipSortController;

    /// <summary>
    /// Buttons found by child name inside the button panels; a click handler is attached through
    /// UIEventListener only to those that were found.
    /// </summary>
    private GameObject league_btn;
    private GameObject equipShopBtn;
    private GameObject packageShopBtn;
    private GameObject challengeBtn;
    private GameObject friendBtn;

    private GameObject equipWindowExitBtn;
    private GameObject equipRevertBtn;
    private GameObject equipAvatarBtn;
    private GameObject equipArmorBtn;
    private GameObject equipHelmetBtn;
    private GameObject equipWeaponBtn;
    private GameObject equipMountBtn;

    private GameObject charBackBtn;
    private GameObject charEquipBtn;
    private GameObject charRecordBtn;
    private GameObject charSkillBtn;

    private GameObject packageShopBackBtn;
    private GameObject packageShopTicketBtn;
    private GameObject packageShopGoldBtn;
    private GameObject packageShopCashBtn;
    /// <summary>
    /// Package shop tab buttons in fixed order: 0 ticket, 1 gold, 2 cash; SetFocusPackageBtn and
    /// the tab click handlers rely on these indices.
    /// </summary>
    private UIImageButton[] packageBtnArray = new UIImageButton[3];

    private GameObject raidBackBtn;
    private GameObject raidBattleSituationBtn;
    private GameObject raidBossEquipBtn;
    private GameObject raidWorldStageBtn;
    /// <summary>
    /// Raid tab buttons in fixed order: 0 world stage, 1 battle situation, 2 boss equip, as used by
    /// SetFocusRaidBtn.
    /// </summary>
    private UIImageButton[] raidBtnArray = new UIImageButton[3];

    //messageBox
    private GameObject messagePrefab;
    private GameObject messageObject;
    private UISprite iconImage;
    private UILabel titleText;
    private UILabel messageText;
    private UIButtonColor okBtn;
    private UIButtonColor cancelBtn;
    /// <summary>
    /// Callback from the latest MessageBox call; it receives 1 for OK and -1 for cancel.
    /// </summary>
    private Action<int> clickAction;

    //path
    private string lobbyPrefabPath = "prefabs/ui/lobby/";

    /// <summary>
    /// A value without a UIRoot component is ignored and the previous root stays in place, so the
    /// setter gives no sign whether it took.
    /// </summary>
    public GameObject RootObject
    {
        get { return rootObject; }
        set
        {
            var uiroot = value.GetComponent<UIRoot>();
            if (uiroot == null)
            {
                return;
            }

            rootObject = value;
        }
    }

    /// <summary>
    /// Only looks prefabs up in AssetManager and creates no objects; the overlays are instantiated
    /// later by their Show methods.
    /// </summary>
    public void Initialize()
    {
        LoadLobbyPrefab();
        LoadBattlePrefab();

        // Prefabs for ShowLoading, ShowReward and ShowSceneChageEffect; the instances are created
        // lazily there.
        loadingPrefab = AssetManager.Instance.GetAssetInCache<GameObject>("prefabs/ui/ui_loading_bottom_prefab");
        rewardPrefab = AssetManager.Instance.GetAssetInCache<GameObject>("prefabs/ui/ui_reward_popup_prefab");
        sceneChangerPrefab = AssetManager.Instance.GetAssetInCache<GameObject>("prefabs/ui/ui_scene_change_effect_prefab");
    }

    /// <summary>
    /// Destroys the overlays directly with Object.Destroy and then drops the lobby and battle
    /// references. It closes any open message box last.
    /// </summary>
    public void Terminate()
    {
        rootObject = null;

        if (loadingObject != null)
        {
            UnityEngine.Object.Destroy(loadingObject);
            loadingObject = null;
        }

        if (rewardObject != null)
        {
            UnityEngine.Object.Destroy(rewardObject);
            rewardObject = null;
        }

        if (sceneChanger != null)
        {
            UnityEngine.Object.Destroy(sceneChanger);
            sceneChanger = null;
        }

        // DestroyLobby and DestroyBattle clear the fields without calling Destroy on the panels.
        DestroyLobby();
        DestroyBattle();

        DestroyMessageBox();
    }

    /// <summary>
    /// Creates the fade object under rootObject on first use and reuses it, restarting its effect
    /// with the given colour and duration; lobby switches here pass black for 0.5 s and battle
    /// transitions 1.0 s.
    /// </summary>
    public void ShowSceneChageEffect(Color color, float time = 0.5f)
    {
        if (sceneChanger == null)
        {
            sceneChanger = NGUITools.AddChild(rootObject, sceneChangerPrefab);
        }

        SceneChangeEffectController controller = sceneChanger.GetComponent<SceneChangeEffectController>();
        if (controller != null)
        {
            controller.StartEffect(color, time);
        }
    }

    /// <summary>
    /// Clearing the field makes the next ShowSceneChageEffect build a new instance under whatever
    /// rootObject holds at that time.
    /// </summary>
    public void DestroySceneChangeEffect()
    {
        if (sceneChanger != null)
        {
            ObjectFactory.Instance.Destroy(sceneChanger);
            sceneChanger = null;
        }
    }

    /// <summary>
    /// The overlay is created once with no parent and marked DontDestroyOnLoad, so it survives
    /// scene loads and later calls reuse it. Every call resets the text, background, progress and
    /// tooltip before activating the overlay.
    /// </summary>
    public void ShowLoading(string text, string bgPath, bool tooltip)
    {
        if (loadingObject == null)
        {
            loadingObject = NGUITools.AddChild(null, loadingPrefab);
            UnityEngine.Object.DontDestroyOnLoad(loadingObject);
        }

        SetLoadingText(text);
        SetLoadingBackground(bgPath);
        // Progress restarts at 0 on every show; callers advance it afterwards with SetLoadingPos.
        SetLoadingPos(0.0f);
        SetLoadingTooltip(tooltip);

        loadingObject.SetActive(true);
    }

    public void HideLoading()
    {
        if (loadingObject != null)
        {
            loadingObject.SetActive(false);
        }
    }

    /// <summary>
    /// Like the other SetLoading methods, this does nothing until ShowLoading has created the
    /// overlay. On first use it fills loadingComponent with the first LoadingTweeningController
    /// found under the overlay.
    /// </summary>
    public void SetLoadingPos(float value)
    {
        if (loadingObject == null)
        {
            return;
        }

        if (loadingComponent == null)
        {
            loadingComponent = loadingObject.GetComponentInChildren<LoadingTweeningController>();
        }
        loadingComponent.SetProgressValue(value);
    }

    public void SetLoadingText(string text)
    {
        if (loadingObject == null)
        {
            return;
        }

        if (loadingComponent == null)
        {
            loadingComponent = loadingObject.GetComponentInChildren<LoadingTweeningController>();
        }
        loadingComponent.SetLabel(text);
    }

    public void SetLoadingTooltip(bool enable)
    {
        if (loadingObject == null)
        {
            return;
        }

        if (loadingComponent == null)
        {
            loadingComponent = loadingObject.GetComponentInChildren<LoadingTweeningController>();
        }

        loadingComponent.SetTooltip(enable);
    }

    /// <summary>
    /// An empty path passes a null texture to SetBackground without a lookup; any other path is
    /// read from the asset cache.
    /// </summary>
    public void SetLoadingBackground(string path)
    {
        if (loadingObject == null)
        {
            return;
        }

        if (loadingComponent == null)
        {
            loadingComponent = loadingObject.GetComponentInChildren<LoadingTweeningController>();
        }
        Texture tex = null;
        if (!path.Equals(string.Empty))
        {
            tex = AssetManager.Instance.GetAssetInCache<Texture>(path);
        }

        loadingComponent.SetBackground(tex);
    }

    /// <summary>
    /// Same create-once, persist-across-scenes pattern as the loading overlay; later calls only
    /// reactivate the popup.
    /// </summary>
    public void ShowReward()
    {
        if (rewardObject == null)
        {
            rewardObject = NGUITools.AddChild(null, rewardPrefab);
            UnityEngine.Object.DontDestroyOnLoad(rewardObject);
        }

        rewardObject.SetActive(true);
    }

    /// <summary>
    /// After hiding the popup, notifies the result screen's ResultController with
    /// SendMessage("RewardComplete"); nothing is sent when no result screen exists.
    /// </summary>
    public void HideReward()
    {
        if (rewardObject != null)
        {
            rewardObject.SetActive(false);
        }

        if (result != null)
        {
            var controller = result.GetComponentInChildren<ResultController>();
            if (controller != null)
            {
                controller.SendMessage("RewardComplete");
            }
        }
    }

    /// <summary>
    /// Dispatches on the runtime type of msg; the first matching check wins and unknown messages
    /// return false. Handlers return false on their normal path; true comes back only from the
    /// early exits of OnBattleCountdown and OnRoundRestart.
    /// </summary>
    public bool OnMessage(IMessage msg)
    {
        if (msg is IntroBegine)
        {
            return OnIntroBegine((IntroBegine)msg);
        }
        else if (msg is BattleCountdown)
        {
            return OnBattleCountdown((BattleCountdown)msg);
        }
        else if (msg is BattleFinished)
        {
            return OnBattleFinished((BattleFinished)msg);
        }
        else if (msg is RoundRestart)
        {
            return OnRoundRestart((RoundRestart)msg);
        }
        else if (msg is SprintSpur)
        {
            return OnSprintSpur((SprintSpur)msg);
        }
        else if (msg is CreateRival)
        {
            return OnCreateRival((CreateRival)msg);
        }
        else if (msg is BattleResult)
        {
            return OnBattleResult((BattleResult)msg);;
        }
        else if (msg is EquipShopOpen)
        {
            return OnEquipShopOpen((EquipShopOpen)msg);
        }
        else if (msg is LevelUp)
        {
            return OnLevelUp((LevelUp)msg);
        }
        return false;
    }

    /// <summary>
    /// Acts only on a close message: it hides the equip screen, fades, and brings back the lobby
    /// and any kept result screen, the same sequence as OnEquipExitBtnClick. An open message
    /// changes nothing here.
    /// </summary>
    private bool OnEquipShopOpen(EquipShopOpen msg)
    {
        if (msg.open == false)
        {
            SetActiveEquip(false);
            ShowSceneChageEffect(Color.black, 0.5f);
            SetActiveLobby(true);
            SetActiveResult(true);
        }
        return false;
    }

    /// <summary>
    /// Starts a battle's UI: a 1.0 s black fade, removal of the rival explanation, then the prepare
    /// panel, whose controller starts the mode and then its first round with 5.0 and 1. The hp bar
    /// is added last. If the prepare instance cannot be created, the method returns before the hp
    /// bar is added.
    /// </summary>
    private bool OnIntroBegine(IntroBegine msg)
    {
        ShowSceneChageEffect(Color.black, 1.0f);

        DestroyRivalExplain();

        if (preparePrefab == null) { }
        else
        {
            prepare = NGUITools.AddChild(rootObject, preparePrefab);
            if (prepare == null)
            {
                return false;
            }

            var controller = prepare.GetComponent<PrepareController>();
            controller.StartMode();
            controller.StartFirstRound(5.0f, 1);
        }

        if (preparePrefab == null) { }
        else
        {
            hp = NGUITools.AddChild(rootObject, hpPrefab);
        }

        return false;
    }

    /// <summary>
    /// Adds the countdown widget and starts it with 2.0 through SendMessage("OnStart"); the
    /// round-restart path uses 1.0 instead.
    /// </summary>
    private bool OnBattleCountdown(BattleCountdown msg)
    {
        if (readyPrefab == null)
        {
            return true;
        }

        ready = NGUITools.AddChild(rootObject, readyPrefab);
        ready.SendMessage("OnStart", 2.0f);

        return false;
    }

    private bool OnBattleFinished(BattleFinished msg)
    {
        UIManager.Instance.ShowResult(msg.state);
        return false;
    }

    /// <summary>
    /// Rebuilds the round UI after a restart: a fade, then a new prepare panel started with the
    /// message's round count and 1.0, then a new countdown started with 1.0. Both the prepare and
    /// ready fields are overwritten with the new instances.
    /// </summary>
    private bool OnRoundRestart(RoundRestart msg)
    {
        ShowSceneChageEffect(Color.black, 1.0f);
        if (preparePrefab == null)
        {
            return true;
        }
        prepare = NGUITools.AddChild(rootObject, preparePrefab);
        if (prepare == null)
        {
            return true;
        }

        var controller = prepare.GetComponent<PrepareController>();
        controller.StartRound(msg.roundCount, 1.0f);

        if (readyPrefab == null)
        {
            return true;
        }
        ready = NGUITools.AddChild(rootObject, readyPrefab);
        ready.SendMessage("OnStart", 1.0f);

        return false;
    }

    /// <summary>
    /// The player object only gates the update; with no player in SceneManager the speed widget is
    /// left as it is.
    /// </summary>
    private bool OnSprintSpur(SprintSpur msg)
    {
        var playerObject = CyvaNor.Pattern.Manager<SceneManager>.instance.PlayerObject;
        if (playerObject == null)
        {
            return false;
        }

        if (speed != null)
        {
            speed.SendMessage("OnUpdateSpeed");
        }

        return false;
    }

    /// <summary>
    /// Finds a MatchingReadyController anywhere under rootObject and tells it a rival was matched.
    /// GetComponentInChildren without arguments skips inactive objects, so a hidden matching panel
    /// is not found.
    /// </summary>
    private bool OnCreateRival(CreateRival msg)
    {
        MatchingReadyController controller = null;

        if (rootObject == null)
        {
            return false;
        }

        controller = rootObject.transform.GetComponentInChildren<MatchingReadyController>();

        if (controller == null)
        {
            return false;
        }

        controller.OnMatchRival();
        return false;
    }

    private bool OnBattleResult(BattleResult msg)
    {
        // Stored before OnCrash runs, because OnCrash reads totalHp from both scores.
        playerScore = msg.playerScore;
        rivalScore = msg.rivalScore;

        OnCrash();
        return false;
    }

    /// <summary>
    /// Opens the level-up window with the level and reward gold carried by the message.
    /// </summary>
    private bool OnLevelUp(LevelUp msg)
    {
        LevelupWindow.OnShow(msg.level, msg.rewardGold);
        return false;
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////
    //battle
    ///////////////////////////////////////////////////////////////////////////////////////////////
    public void LoadBattlePrefab()
    {
        // Fills the battle prefab fields, all from the cache except resultPrefab, which uses
        // GetAsset instead of GetAssetInCache. A prefab left null here makes several Show methods
        // and handlers return early.
        preparePrefab = AssetManager.Instance.GetAssetInCache<GameObject>(battlePrefabPath + "ui_battle_prepare_prefab");
        readyPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(battlePrefabPath + "controller/ui_battle_counter");
        hpPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(battlePrefabPath + "controller/ui_battle_hpbar");
        speedPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(battlePrefabPath + "controller/ui_battle_spur_point");
        gaugePrefab = AssetManager.Instance.GetAssetInCache<GameObject>(battlePrefabPath + "controller/ui_battle_spur_gauge");
        aimingPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(battlePrefabPath + "ui_battle_aiming_center_prefab");
        weakPointPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(battlePrefabPath + "ui_battle_weakpoint_prefab");
        resultPrefab = AssetManager.Instance.GetAsset<GameObject>(battlePrefabPath + "ui_battle_result_win");
        followUpPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(battlePrefabPath + "ui_battle_followup_bottom_prefab");
    }

    /// <summary>
    /// Only forgets the battle widgets; it calls no Destroy on them.
    /// </summary>
    public void DestroyBattle()
    {
        selectedBoost = null;
        prepare = null;
        ready = null;
        rivalExplain = null;
        hp = null;
        speed = null;
        gauge = null;
        aiming = null;
        weakPoint = null;
        result = null;
        playerDamage = null;
        rivalDamage = null;
        firstStrike = null;
        followUp = null;
    }

    /// <summary>
    /// Loads the label prefab on every call and keeps no field for the instance. For a defeat, the
    /// label's first UISprite is switched to "defeat_big", and MakePixelPerfect resizes it to that
    /// sprite's native size. The instance is then handed to Destroy with 4.0.
    /// </summary>
    public void ShowBattleResultLabel(bool victory)
    {
        var prefab = AssetManager.Instance.GetAssetInCache<GameObject>(battlePrefabPath + "ui_battle_result_label");
        if (prefab == null) { return; }

        var obj = NGUITools.AddChild(rootObject, prefab);
        if (obj == null) { return; }

        if (!victory)
        {
            var pixelSprite = obj.GetComponentInChildren<UISprite>();
            pixelSprite.spriteName = "defeat_big";
            pixelSprite.MakePixelPerfect();
        }

        obj.Destroy(4.0f);
    }

    /// <summary>
    /// Returns quietly when ravalExplainPrefab is null; LoadBattlePrefab does not set this field.
    /// </summary>
    public void ShowRivalExplain()
    {
        if (ravalExplainPrefab == null)
        {
            return;
        }

        rivalExplain = NGUITools.AddChild(rootObject, ravalExplainPrefab);
        if (rivalExplain == null)
        {
            return;
        }

    }

    /// <summary>
    /// Destroys through ObjectFactory and clears the field, so a second call does nothing;
    /// OnIntroBegine calls it when a battle starts.
    /// </summary>
    public void DestroyRivalExplain()
    {
        if (rivalExplain != null)
        {
            ObjectFactory.Instance.Destroy(rivalExplain);
            rivalExplain = null;
        }
    }

    /// <summary>
    /// Unlike DestroyRivalExplain, this helper and DestroyBoostItems, HideAiming and DestroyResult
    /// leave their field pointing at the object they destroy.
    /// </summary>
    public void DestroyPreapreRound()
    {
        if (prepare != null)
        {
            ObjectFactory.Instance.Destroy(prepare);
        }
    }

    public void DestroyBoostItems()
    {
        if (selectedBoost != null)
        {
            ObjectFactory.Instance.Destroy(selectedBoost);
        }
    }

    /// <summary>
    /// Ignored when no countdown widget exists. Otherwise it passes the booster type with
    /// SendMessage("SetPerfect") and asks the speed widget to refresh.
    /// </summary>
    public void OnPerfectStart(BoosterType type)
    {
        if (ready == null)
        {
            return;
        }

        ready.SendMessage("SetPerfect", type);
        if (speed != null)
        {
            speed.SendMessage("OnUpdateSpeed");
        }
    }

    /// <summary>
    /// Expects the countdown widget from OnBattleCountdown or OnRoundRestart to exist, and hands it
    /// to Destroy with 2.0.
    /// </summary>
    public void OnPerfectFinished()
    {
        ready.Destroy(2.0f);
    }

    /// <summary>
    /// Both prefabs are required; if either is missing, neither widget is created. Each call adds
    /// new instances and replaces both fields.
    /// </summary>
    public void ShowSpur()
    {
        if (speedPrefab == null || gaugePrefab == null)
        {
            return;
        }

        speed = NGUITools.AddChild(rootObject, speedPrefab);
        gauge = NGUITools.AddChild(rootObject, gaugePrefab);
    }

    /// <summary>
    /// Only fades the gauge out; the speed widget stays until OnCrash destroys it.
    /// </summary>
    public void HideSpur()
    {
        if (gauge != null)
        {
            gauge.SendMessage("OnFadeout");
        }
    }

    /// <summary>
    /// Passes whether the aim is on a target to the aiming widget through
    /// SendMessage("SetAimCrossColor"); with no aiming widget the call does nothing.
    /// </summary>
    public void OnTarget(bool isTarget)
    {
        if (aiming != null)
        {
            aiming.SendMessage("SetAimCrossColor", isTarget);
        }
    }

    public void OnAimFinished()
    {
        if (aiming != null)
        {
            aiming.SendMessage("OnAimingFinished");
        }
    }

    public void HideAiming()
    {
        if (aiming != null)
        {
            ObjectFactory.Instance.Destroy(aiming);
        }
    }

    /// <summary>
    /// Removes the speed widget, then plays the exchange on the hp bar: OnAttack with the rival's
    /// total hp, then OnDamage with the player's. It relies on playerScore and rivalScore already
    /// holding a result, which OnBattleResult ensures by storing them first.
    /// </summary>
    public void OnCrash()
    {
        if (speed != null)
        {
            ObjectFactory.Instance.Destroy(speed);
        }

        if (hp != null)
        {
            hp.SendMessage("OnAttack", rivalScore.totalHp);
            hp.SendMessage("OnDamage", playerScore.totalHp);
        }
        else
        {
        }
    }

    /// <summary>
    /// Requires rootObject; the new follow-up widget is told to show the conflict result.
    /// </summary>
    public void ShowFollowUp()
    {
        if (rootObject == null)
        {
            return;
        }

        followUp = NGUITools.AddChild(rootObject, followUpPrefab);
        if (followUp != null)
        {
            followUp.SendMessage("SetConflictResult");
        }
    }

    /// <summary>
    /// The hp bar is destroyed before any check, so it goes away even when no result screen can be
    /// shown. rootObject is checked even though the result is not parented to it.
    /// </summary>
    public void ShowResult(BattleState state)
    {
        if (hp != null)
        {
            ObjectFactory.Instance.Destroy(hp);
        }

        if (resultPrefab == null)
        {
            return;
        }

        if (rootObject == null)
        {
            return;
        }

        // Created with no parent and marked DontDestroyOnLoad, so the result outlives scene loads;
        // SetActiveResult toggles it later, for example from OnEquipExitBtnClick.
        result = NGUITools.AddChild(null, resultPrefab);
        UnityEngine.Object.DontDestroyOnLoad(result);
        SetActiveResult(true);

        var controller = result.GetComponentInChildren<ResultController>();
        if (controller == null)
        {
            return;
        }

        // ResultController receives the BattleState unchanged through SendMessage("SetIsWin").
        controller.SendMessage("SetIsWin", state);
    }

    public void SetActiveResult(bool isActive)
    {
        if (result != null)
        {
            result.SetActive(isActive);
        }
    }

    public void DestroyResult()
    {
        if (result != null)
        {
            ObjectFactory.Instance.Destroy(result);
        }
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////
    //lobby
    ///////////////////////////////////////////////////////////////////////////////////////////////
    public void LoadLobbyPrefab()
    {
        // Loads every lobby sub-screen prefab in one pass. The mode select and player battle info
        // prefabs are loaded on demand by their click handlers instead.
        uiLobbyUserInfoPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_lobby_userinfo_top_prefab");
        uiLobbyCharInfoPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_lobby_charinfo_left_prefab");
        uiLobbyButtonsPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_lobby_buttons_bottom_prefab");

        uiequipShopUserInfoPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_equip_userinfo_top_prefab2");
        uiequipShopItemListPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_equip_itemlist_bottom_prefab");
        uiequipShopCharRenderPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_equip_char_render_prefab");
        uiequipShopItemViewPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_equip_itemview_right_prefab");
        uiequipShopBackgroundPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_equip_background_center_prefab");

        uiCharacterUserInfoPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_character_userinfo_top_prefab");
        uiCharacterInfoPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_character_left_prefab");
        uiCharacterButtonsPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_character_buttons_bottom_prefab");

        uiPackageShopUserInfoPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_shop_userinfo_top_prefab");
        uiPackageShopTicketPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_shop_ticket_package_center_prefab");
        uiPackageShopGoldPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_shop_gold_package_center_prefab");
        uiPackageShopCashPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_shop_cash_package_center_prefab");
        uiPackageShopButtonsPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_shop_buttons_bottom_left_prefab");
        uiPackageShopBackgroundPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_shop_background_center_prefab");

        uiRaidUserInfoPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_raid_userinfo_top_prefab");
        uiRaidWorldListPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_raid_world_list_prefab");
        uiRaidStageListPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_raid_stage_list_prefab");
        uiRaidButtonsPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_raid_buttons_bottom_left_prefab");
    }

    /// <summary>
    /// Builds the main lobby in the order user info, character info, buttons, and stops at the
    /// first missing prefab. Unlike the other Set…UI methods, it does not check for existing panels
    /// and adds new instances on every call.
    /// </summary>
    public void SetLobbyUI()
    {
        if (rootObject == null)
        {
            return;
        }

        if (uiLobbyUserInfoPrefab == null)
        {
            return;
        }

        lobbyUserInfo = NGUITools.AddChild(rootObject, uiLobbyUserInfoPrefab);

        if (uiLobbyCharInfoPrefab == null)
        {
            return;
        }

        lobbyCharInfo = NGUITools.AddChild(rootObject, uiLobbyCharInfoPrefab);
        // The character panel is initialised with the Common component of SceneManager's player
        // object, so that object must exist when the lobby is built.
        var playerObject = CyvaNor.Pattern.Manager<SceneManager>.instance.PlayerObject;
        var common = playerObject.GetComponent<Common>();
        lobbyCharInfo.SendMessage("OnInit", common);

        if (uiLobbyButtonsPrefab == null)
        {
            return;
        }
        lobbyButtons = NGUITools.AddChild(rootObject, uiLobbyButtonsPrefab);

        // A name not found leaves the field null, and that button gets no handler below.
        league_btn = ObjectUtil.FindChildObject(lobbyButtons, "league_btn");
        equipShopBtn = ObjectUtil.FindChildObject(lobbyButtons, "armor_shop_btn");
        friendBtn = ObjectUtil.FindChildObject(lobbyButtons, "friends_btn");
        packageShopBtn = ObjectUtil.FindChildObject(lobbyButtons, "item_shop_btn");
        challengeBtn = ObjectUtil.FindChildObject(lobbyButtons, "challenge_btn");

        if (league_btn != null)
        {
            UIEventListener.Get(league_btn).onClick += OnLeagueBtnClickInLobby;
        }

        if (equipShopBtn != null)
        {
            UIEventListener.Get(equipShopBtn).onClick += OnEquipShopBtnClickInLobby;
        }

        if (packageShopBtn != null)
        {
            UIEventListener.Get(packageShopBtn).onClick += OnPackgeShopBtnClickInLobby;
        }

        if (friendBtn != null)
        {
            UIEventListener.Get(friendBtn).onClick += OnFriendBtnClickInLobby;
        }

        if (challengeBtn != null)
        {
            var ticketLabel = challengeBtn.gameObject.GetComponentFromFindChild<UILabel>("go");
            if (ticketLabel != null)
            {
                // The challenge label shows WinCount plus one; with WinCount 4 it reads "5".
                ticketLabel.text = (common.WinCount + 1).ToString();
            }
            UIEventListener.Get(challengeBtn).onClick += OnChallengeBtnClickInLobby;
        }
    }

    /// <summary>
    /// Makes sure the equip user info panel exists, then opens the equip screen through
    /// SetActiveEquip, which also shows EquipItemWindow.
    /// </summary>
    public void SetEquipUI()
    {
        if (rootObject == null)
        {
            return;
        }

        if (equipShopUserInfo == null)
        {
            if (uiequipShopUserInfoPrefab != null)
            {
                equipShopUserInfo = NGUITools.AddChild(rootObject, uiequipShopUserInfoPrefab);
            }
        }

        SetActiveEquip(true);
    }

    /// <summary>
    /// Each character panel is created only while its field is empty, so repeated calls reuse the
    /// panels. The first missing prefab ends the method before later panels and before any handler
    /// is attached. Button lookups happen only when the button panel is first created.
    /// </summary>
    public void SetCharacterUI()
    {
        if (rootObject == null)
        {
            return;
        }

        if (uiCharacterUserInfoPrefab == null)
        {
            return;
        }

        if (characterUserInfo == null)
        {
            characterUserInfo = NGUITools.AddChild(rootObject, uiCharacterUserInfoPrefab);
        }

        if (uiCharacterInfoPrefab == null)
        {
            return;
        }

        if (characterInfo == null)
        {
            characterInfo = NGUITools.AddChild(rootObject, uiCharacterInfoPrefab);
        }

        if (uiCharacterButtonsPrefab == null)
        {
            return;
        }

        if (characterButtons == null)
        {
            characterButtons = NGUITools.AddChild(rootObject, uiCharacterButtonsPrefab);

            if (characterButtons != null)
            {
                charBackBtn = ObjectUtil.FindChildObject(characterButtons, "back_button");
                charEquipBtn = ObjectUtil.FindChildObject(characterButtons, "equip_button");
                charRecordBtn = ObjectUtil.FindChildObject(characterButtons, "record_button");
                charSkillBtn = ObjectUtil.FindChildObject(characterButtons, "skill_button");
            }
        }

        if (charBackBtn != null)
        {
            UIEventListener.Get(charBackBtn).onClick += OnExitBtnClickInCharacter;
        }

        if (charEquipBtn != null)
        {
            UIEventListener.Get(charEquipBtn).onClick += OnEquipBtnClickInCharacter;
        }

        if (charRecordBtn != null)
        {
            UIEventListener.Get(charRecordBtn).onClick += OnRecordBtnClickInCharacter;
        }

        if (charSkillBtn != null)
        {
            UIEventListener.Get(charSkillBtn).onClick += OnSkillBtnClickInCharacter;
        }
    }

    /// <summary>
    /// Builds the package shop in the order user info, ticket, gold, cash, background, buttons,
    /// reusing existing panels and stopping at the first missing prefab. It then finds the four
    /// buttons, fills packageBtnArray in ticket, gold, cash order, and attaches the click handlers.
    /// </summary>
    public void SetPackageShopUI()
    {
        if (rootObject == null)
        {
            return;
        }

        if (uiPackageShopUserInfoPrefab == null)
        {
            return;
        }

        if (packageShopUserInfo == null)
        {
            packageShopUserInfo = NGUITools.AddChild(rootObject, uiPackageShopUserInfoPrefab);
        }

        if (uiPackageShopTicketPrefab == null)
        {
            return;
        }

        if (packageShopTicket == null)
        {
            packageShopTicket = NGUITools.AddChild(rootObject, uiPackageShopTicketPrefab);
        }

        if (uiPackageShopGoldPrefab == null)
        {
            return;
        }

        if (packageShopGold == null)
        {
            packageShopGold = NGUITools.AddChild(rootObject, uiPackageShopGoldPrefab);
        }

        if (uiPackageShopCashPrefab == null)
        {
            return;
        }

        if (packageShopCash == null)
        {
            packageShopCash = NGUITools.AddChild(rootObject, uiPackageShopCashPrefab);
        }

        if (uiPackageShopBackgroundPrefab == null)
        {
            return;
        }

        if (packageShopBackground == null)
        {
            packageShopBackground = NGUITools.AddChild(rootObject, uiPackageShopBackgroundPrefab);
        }

        if (uiPackageShopButtonsPrefab == null)
        {
            return;
        }

        if (packageShopButtons == null)
        {
            packageShopButtons = NGUITools.AddChild(rootObject, uiPackageShopButtonsPrefab);
        }

        if (packageShopButtons != null)
        {
            packageShopBackBtn = ObjectUtil.FindChildObject(packageShopButtons, "back_button");
            packageShopCashBtn = ObjectUtil.FindChildObject(packageShopButtons, "cash_button");
            packageShopGoldBtn = ObjectUtil.FindChildObject(packageShopButtons, "gold_button");
            packageShopTicketBtn = ObjectUtil.FindChildObject(packageShopButtons, "ticket_button");
        }

        if (packageShopTicketBtn != null)
        {
            packageBtnArray[0] = packageShopTicketBtn.GetComponent<UIImageButton>();
        }

        if (packageShopGoldBtn != null)
        {
            packageBtnArray[1] = packageShopGoldBtn.GetComponent<UIImageButton>();
        }

        if (packageShopCashBtn != null)
        {
            packageBtnArray[2] = packageShopCashBtn.GetComponent<UIImageButton>();
        }

        if (packageShopBackBtn != null)
        {
            UIEventListener.Get(packageShopBackBtn).onClick += OnExitBtnClickInPackageShop;
        }

        if (packageShopCashBtn != null)
        {
            UIEventListener.Get(packageShopCashBtn).onClick += OnCashBtnClickInPackageShop;
        }

        if (packageShopGoldBtn != null)
        {
            UIEventListener.Get(packageShopGoldBtn).onClick += OnGoldBtnClickInPackageShop;
        }

        if (packageShopTicketBtn != null)
        {
            UIEventListener.Get(packageShopTicketBtn).onClick += OnTicketBtnClickInPackageShop;
            // Focus starts on the ticket tab, matching SetActivePackageShop, which shows the
            // ticket page and hides gold and cash.
            SetFocusPackageBtn(0);
        }
    }

    /// <summary>
    /// Uses the same build rules as SetPackageShopUI for user info, world list, stage list and
    /// buttons. It fills raidBtnArray with world stage, battle situation and boss equip at 0, 1 and
    /// 2.
    /// </summary>
    public void SetRaidUI()
    {
        if (rootObject == null)
        {
            return;
        }

        if (uiRaidUserInfoPrefab == null)
        {
            return;
        }

        if (raidUserInfo == null)
        {
            raidUserInfo = NGUITools.AddChild(rootObject, uiRaidUserInfoPrefab);
        }

        if (uiRaidWorldListPrefab == null)
        {
            return;
        }

        if (raidWorldList == null)
        {
            raidWorldList = NGUITools.AddChild(rootObject, uiRaidWorldListPrefab);
        }

        if (uiRaidStageListPrefab == null)
        {
            return;
        }


        if (raidStageList == null)
        {
            raidStageList = NGUITools.AddChild(rootObject, uiRaidStageListPrefab);
        }

        if (uiRaidButtonsPrefab == null)
        {
            return;
        }

        if (raidButtons == null)
        {
            raidButtons = NGUITools.AddChild(rootObject, uiRaidButtonsPrefab);
        }

        if (raidButtons != null)
        {
            raidBackBtn = ObjectUtil.FindChildObject(raidButtons, "back_button");
            raidBattleSituationBtn = ObjectUtil.FindChildObject(raidButtons, "battle_situation_button");
            raidBossEquipBtn = ObjectUtil.FindChildObject(raidButtons, "boss_equip_button");
            raidWorldStageBtn = ObjectUtil.FindChildObject(raidButtons, "world_stage_button");
        }

        if (raidWorldStageBtn != null)
        {
            raidBtnArray[0] = raidWorldStageBtn.GetComponent<UIImageButton>();
        }

        if (raidBattleSituationBtn != null)
        {
            raidBtnArray[1] = raidBattleSituationBtn.GetComponent<UIImageButton>();
        }

        if (raidBossEquipBtn != null)
        {
            raidBtnArray[2] = raidBossEquipBtn.GetComponent<UIImageButton>();
        }

        if (raidBackBtn != null)
        {
            UIEventListener.Get(raidBackBtn).onClick += OnExitBtnClickInRaid;
        }

        if (raidWorldStageBtn != null)
        {
            UIEventListener.Get(raidWorldStageBtn).onClick += OnWorldStageBtnClickInRaid;
            // The world stage tab starts focused, matching SetActiveRaid, which shows the world
            // list and hides the stage list.
            SetFocusRaidBtn(0);
        }

        if (raidBattleSituationBtn != null)
        {
            UIEventListener.Get(raidBattleSituationBtn).onClick += OnBattleSituationBtnClickInRaid;
        }

        if (raidBossEquipBtn != null)
        {
            UIEventListener.Get(raidBossEquipBtn).onClick += OnBossEquipBtnClickInRaid;
        }

    }


    /// <summary>
    /// Toggles only the three main lobby panels; the rank window, mode select and battle info keep
    /// their state.
    /// </summary>
    public void SetActiveLobby(bool isActive)
    {
        if (lobbyUserInfo != null)
        {
            lobbyUserInfo.SetActive(isActive);
        }

        if (lobbyCharInfo != null)
        {
            lobbyCharInfo.SetActive(isActive);
        }

        if (lobbyButtons != null)
        {
            lobbyButtons.SetActive(isActive);
        }
    }

    /// <summary>
    /// The rank window is created under rootObject on first use and reused afterwards; if its
    /// prefab is not in the cache, the call returns without showing anything.
    /// </summary>
    public void SetActiveLeague(bool isActive)
    {
        if (lobbyRankInfo == null)
        {
            var asset = AssetManager.Instance.GetAssetInCache<GameObject>("prefabs/ui/lobby/ui_rank_window_prefab");
            if (asset == null)
            {
                return;
            }

            lobbyRankInfo = NGUITools.AddChild(rootObject, asset);
        }

        lobbyRankInfo.SetActive(isActive);
    }

    /// <summary>
    /// Opens or hides the static EquipItemWindow, then toggles the equip user info panel. If the
    /// panel does not exist yet and its prefab is loaded, it is created, even when hiding.
    /// </summary>
    public void SetActiveEquip(bool isActive)
    {
        if (isActive)
        {
            EquipItemWindow.OnShow();
        }
        else
        {
            EquipItemWindow.OnHide();
        }

        if (equipShopUserInfo != null)
        {
            equipShopUserInfo.SetActive(isActive);
        }
        else
        {
            if (uiequipShopUserInfoPrefab != null)
            {
                equipShopUserInfo = NGUITools.AddChild(rootObject, uiequipShopUserInfoPrefab);
                equipShopUserInfo.SetActive(isActive);
            }
        }
    }

    public void SetActiveCharacter(bool isActive)
    {
        if (characterUserInfo != null)
        {
            characterUserInfo.SetActive(isActive);
        }

        if (characterInfo != null)
        {
            characterInfo.SetActive(isActive);
        }

        if (characterButtons != null)
        {
            characterButtons.SetActive(isActive);
        }
    }

    /// <summary>
    /// The gold and cash pages are set inactive whatever isActive is, so showing the shop shows
    /// only the ticket page of the three. Focus is reset to the ticket tab both when showing and
    /// when hiding.
    /// </summary>
    public void SetActivePackageShop(bool isActive)
    {
        if (packageShopUserInfo != null)
        {
            packageShopUserInfo.SetActive(isActive);
        }

        if (packageShopTicket != null)
        {
            packageShopTicket.SetActive(isActive);
        }

        if (packageShopGold != null)
        {
            packageShopGold.SetActive(false);
        }

        if (packageShopCash != null)
        {
            packageShopCash.SetActive(false);
        }

        if (packageShopBackground != null)
        {
            packageShopBackground.SetActive(isActive);
        }

        if (packageShopButtons != null)
        {
            packageShopButtons.SetActive(isActive);
        }

        SetFocusPackageBtn(0);
    }

    /// <summary>
    /// The stage list is hidden in both directions, so the raid screen reopens on the world list;
    /// tab focus is not reset here.
    /// </summary>
    public void SetActiveRaid(bool isActive)
    {
        if (raidUserInfo != null)
        {
            raidUserInfo.SetActive(isActive);
        }

        if (raidWorldList != null)
        {
            raidWorldList.SetActive(isActive);
        }

        if (raidStageList != null)
        {
            raidStageList.SetActive(false);
        }

        if (raidButtons != null)
        {
            raidButtons.SetActive(isActive);
        }
    }

    /// <summary>
    /// Forgets the lobby panels without destroying them.
    /// </summary>
    public void DestroyLobby()
    {
        lobbyRankInfo = null;
        lobbyUserInfo = null;
        lobbyCharInfo = null;
        lobbyButtons = null;
        lobbyModeSelect = null;

        equipShopUserInfo = null;
        equipShopItemList = null;
        equipShopCharRender = null;
        equipShopItemView = null;
        equipShopButtons = null;
        equipShopBackground = null;

        characterUserInfo = null;
        characterInfo = null;
        characterButtons = null;

        packageShopUserInfo = null;
        packageShopTicket = null;
        packageShopGold = null;
        packageShopCash = null;
        packageShopButtons = null;
        packageShopBackground = null;

        raidUserInfo = null;
        raidWorldList = null;
        raidStageList = null;
        raidButtons = null;
    }

    /// <summary>
    /// Builds the lobby, character, package shop and raid panels first, because the SetActive calls
    /// that follow skip panels that do not exist yet. It then leaves only the main lobby visible.
    /// SetActiveEquip(false) also hides EquipItemWindow and creates the equip user info panel
    /// hidden if its prefab is loaded.
    /// </summary>
    public void StartLobby()
    {
        SetLobbyUI();
        SetCharacterUI();
        SetPackageShopUI();
        SetRaidUI();
        SetActiveLobby(true);
        SetActiveEquip(false);
        SetActiveCharacter(false);
        SetActivePackageShop(false);
        SetActiveRaid(false);
    }


    public void RareSortToItemList()
    {

    }


    public void ShopFilterToItemList()
    {

    }


    public void HaveFilterToItemList()
    {

    }


    public void AllFilterToItemList()
    {

    }

    public void SetEquipItem()
    {

    }


    /// <summary>
    /// No-op while equipRevertBtn is unset.
    /// </summary>
    public void SetActiveRevertBtn(bool isActive)
    {
        if (equipRevertBtn == null)
        {
            return;
        }

        equipRevertBtn.SetActive(isActive);
    }


    public void SetItemTypeAndIndex(ItemType type, int index)
    {
        if (equipViewController == null)
        {
            return;
        }
    }

    /// <summary>
    /// Requires the equip item list panel. Weapon, Helmet, Armor and Mount map to their equip
    /// buttons; any other type leaves no target, and nothing changes. The badge is that button's
    /// child named "badge".
    /// </summary>
    public void SetEquipBadge(ItemType type, bool active)
    {
        if (equipShopItemList == null)
        {
            return;
        }

        GameObject targetBtn = null;
        switch (type)
        {
            case ItemType.Weapon:
                targetBtn = equipWeaponBtn;
                break;
            case ItemType.Helmet:
                targetBtn = equipHelmetBtn;
                break;
            case ItemType.Armor:
                targetBtn = equipArmorBtn;
                break;
            case ItemType.Mount:
                targetBtn = equipMountBtn;
                break;
        }

        if (targetBtn != null)
        {
            GameObject badge = ObjectUtil.FindChildObject(targetBtn, "badge");
            if (badge != null)
            {
                badge.SetActive(active);
            }
        }
    }

    /// <summary>
    /// Asks the CharSpecController on the character info panel to close its level-up window;
    /// characterInfo must already have been created by SetCharacterUI.
    /// </summary>
    public void HideLevelUpWindow()
    {
        CharSpecController charSpecController = characterInfo.GetComponent<CharSpecController>();
        if (charSpecController != null)
        {
            charSpecController.SendMessage("OnDestroyLevelUpWindow");
        }
    }

    #region 모드/배틀 정보창 제거

    /// <summary>
    /// Destroys and clears the mode select window, so the next challenge click creates a fresh one.
    /// </summary>
    public void DestroyModeSelectWindow()
    {
        if (lobbyModeSelect != null)
        {
            ObjectFactory.Instance.Destroy(lobbyModeSelect);
            lobbyModeSelect = null;
        }
    }

    /// <summary>
    /// Same for the player battle info window opened by OnAvatarClick.
    /// </summary>
    public void DestroyBattleInfoWindow()
    {
        if (lobbyBattleInfo != null)
        {
            ObjectFactory.Instance.Destroy(lobbyBattleInfo);
            lobbyBattleInfo = null;
        }
    }

    #endregion

    /// <summary>
    /// Switches the raid screen from the world list to the stage list and passes the area index
    /// through SendMessage("SetStage"). Both lists must exist, as nothing here checks for null.
    /// </summary>
    public void ShowSelectedArea(int areaIndex)
    {
        raidWorldList.SetActive(false);
        raidStageList.SetActive(true);
        raidStageList.SendMessage("SetStage", areaIndex);
    }

    /// <summary>
    /// Loads the battle info prefab on each click and adds a new window under rootObject;
    /// DestroyBattleInfoWindow removes it.
    /// </summary>
    public void OnAvatarClick()
    {
        uiLobbyPlayerBattleInfoPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_lobby_player_battle_info_center_prefab");
        lobbyBattleInfo = NGUITools.AddChild(rootObject, uiLobbyPlayerBattleInfoPrefab);
    }
    /// <summary>
    /// Marks the selected tab by disabling its button and enabling the rest. For index 1, gold is
    /// disabled while ticket and cash are enabled; an index outside 0–2 enables all three. All
    /// entries must have been filled by SetPackageShopUI.
    /// </summary>
    private void SetFocusPackageBtn(int index)
    {
        for (int i = 0; i < packageBtnArray.Length; i++)
        {
            if (i.Equals(index))
            {
                packageBtnArray[i].isEnabled = false;
            }
            else
            {
                packageBtnArray[i].isEnabled = true;
            }
        }
    }


    /// <summary>
    /// Same scheme for the raid tabs in raidBtnArray.
    /// </summary>
    private void SetFocusRaidBtn(int index)
    {
        for (int i = 0; i < raidBtnArray.Length; i++)
        {
            if (i.Equals(index))
            {
                raidBtnArray[i].isEnabled = false;
            }
            else
            {
                raidBtnArray[i].isEnabled = true;
            }
        }
    }

    /// <summary>
    /// Hides the character info and the buttons but keeps the user info bar, then shows the rank
    /// window.
    /// </summary>
    private void OnLeagueBtnClickInLobby(GameObject go)
    {
        ShowSceneChageEffect(Color.black, 0.5f);
        lobbyCharInfo.SetActive(false);
        if (lobbyButtons != null)
        {
            lobbyButtons.SetActive(false);
        }
        SetActiveLeague(true);
    }

    /// <summary>
    /// Hides the lobby, fades, opens the equip screen and plays a 2D sound through AudioManager.
    /// </summary>
    private void OnEquipShopBtnClickInLobby(GameObject go)
    {
        SetActiveLobby(false);
        ShowSceneChageEffect(Color.black, 0.5f);
        SetActiveEquip(true);
        CyvaNor.Pattern.Manager<AudioManager>.instance.Play2DAudio(200, 0f);
    }

    private void OnPackgeShopBtnClickInLobby(GameObject go)
    {
        SetActiveLobby(false);
        ShowSceneChageEffect(Color.black, 0.5f);
        SetActivePackageShop(true);
    }

    private void OnFriendBtnClickInLobby(GameObject go)
    {

    }

    /// <summary>
    /// Loads the mode select prefab on each click and adds a new window; DestroyModeSelectWindow
    /// removes it.
    /// </summary>
    private void OnChallengeBtnClickInLobby(GameObject go)
    {
        uiLobbyModeSelectPrefab = AssetManager.Instance.GetAssetInCache<GameObject>(lobbyPrefabPath + "ui_lobby_modeselect_center_prefab");
        lobbyModeSelect = NGUITools.AddChild(rootObject, uiLobbyModeSelectPrefab);
        CyvaNor.Pattern.Manager<AudioManager>.instance.Play2DAudio(200, 0f);
    }
    /// <summary>
    /// Moves from the lobby to the character screen with a fade and the same sound call as the
    /// equip shop button.
    /// </summary>
    private void OnCharacterBtnClickInLobby(GameObject go)
    {
        SetActiveLobby(false);
        ShowSceneChageEffect(Color.black, 0.5f);
        SetActiveCharacter(true);
        CyvaNor.Pattern.Manager<AudioManager>.instance.Play2DAudio(200, 0f);
    }


    /// <summary>
    /// Public exit from the equip screen; it also reactivates any result screen kept from the last
    /// battle.
    /// </summary>
    public void OnEquipExitBtnClick()
    {
        SetActiveEquip(false);
        ShowSceneChageEffect(Color.black, 0.5f);
        SetActiveLobby(true);
        SetActiveResult(true);
    }

    private void OnEquipRevertBtnClick(GameObject go)
    {

    }

    private void OnEquipAvatarClick(GameObject go)
    {

    }

    private void OnEquipArmorClick(GameObject go)
    {

    }

    private void OnEquipHelmClick(GameObject go)
    {

    }

    private void OnEquipWeaponClick(GameObject go)
    {

    }

    private void OnEquipMountClick(GameObject go)
    {

    }

    /// <summary>
    /// Leaves the character screen for the lobby with a fade.
    /// </summary>
    private void OnExitBtnClickInCharacter(GameObject go)
    {
        SetActiveCharacter(false);
        ShowSceneChageEffect(Color.black, 0.5f);
        SetActiveLobby(true);
    }

    /// <summary>
    /// Goes straight from the character screen to the equip screen.
    /// </summary>
    private void OnEquipBtnClickInCharacter(GameObject go)
    {
        SetActiveCharacter(false);
        ShowSceneChageEffect(Color.black, 0.5f);
        SetActiveEquip(true);
    }

    private void OnRecordBtnClickInCharacter(GameObject go)
    {

    }

    private void OnSkillBtnClickInCharacter(GameObject go)
    {

    }

    /// <summary>
    /// Hiding the package shop also resets tab focus to ticket before the fade back to the lobby.
    /// </summary>
    private void OnExitBtnClickInPackageShop(GameObject go)
    {
        SetActivePackageShop(false);
        ShowSceneChageEffect(Color.black, 0.5f);
        SetActiveLobby(true);
    }

    /// <summary>
    /// Each package tab handler shows its own page, hides the other two and focuses its index: cash
    /// 2, gold 1, ticket 0.
    /// </summary>
    private void OnCashBtnClickInPackageShop(GameObject go)
    {
        if (packageShopTicket != null)
        {
            packageShopTicket.SetActive(false);
        }

        if (packageShopGold != null)
        {
            packageShopGold.SetActive(false);
        }

        if (packageShopCash != null)
        {
            packageShopCash.SetActive(true);
        }

        SetFocusPackageBtn(2);
    }

    private void OnGoldBtnClickInPackageShop(GameObject go)
    {
        if (packageShopTicket != null)
        {
            packageShopTicket.SetActive(false);
        }

        if (packageShopGold != null)
        {
            packageShopGold.SetActive(true);
        }

        if (packageShopCash != null)
        {
            packageShopCash.SetActive(false);
        }

        SetFocusPackageBtn(1);
    }

    private void OnTicketBtnClickInPackageShop(GameObject go)
    {
        if (packageShopTicket != null)
        {
            packageShopTicket.SetActive(true);
        }

        if (packageShopGold != null)
        {
            packageShopGold.SetActive(false);
        }

        if (packageShopCash != null)
        {
            packageShopCash.SetActive(false);
        }

        SetFocusPackageBtn(0);
    }

    /// <summary>
    /// Closes the raid screen and returns to the lobby with a fade.
    /// </summary>
    private void OnExitBtnClickInRaid(GameObject go)
    {
        SetActiveRaid(false);
        ShowSceneChageEffect(Color.black, 0.5f);
        SetActiveLobby(true);
    }

    /// <summary>
    /// Raid tabs switch pages the same way: world stage shows the world list (index 0), battle
    /// situation shows the stage list (1), and boss equip hides both (2).
    /// </summary>
    private void OnWorldStageBtnClickInRaid(GameObject go)
    {
        if (raidWorldList != null)
        {
            raidWorldList.SetActive(true);
        }

        if (raidStageList != null)
        {
            raidStageList.SetActive(false);
        }

        SetFocusRaidBtn(0);
    }

    private void OnBattleSituationBtnClickInRaid(GameObject go)
    {
        if (raidWorldList != null)
        {
            raidWorldList.SetActive(false);
        }

        if (raidStageList != null)
        {
            raidStageList.SetActive(true);
        }

        SetFocusRaidBtn(1);
    }

    private void OnBossEquipBtnClickInRaid(GameObject go)
    {
        if (raidWorldList != null)
        {
            raidWorldList.SetActive(false);
        }

        if (raidStageList != null)
        {
            raidStageList.SetActive(false);
        }
        SetFocusRaidBtn(2);
    }

    // Message Box    
    public void MessageBox(MsgType btType, string title, string message, Action<int> action)
    {
        // Only one box can exist at a time; while one is open, a new call is ignored completely
        // and its action is never stored or run.
        if (messageObject != null)
        {
            return;
        }

        // The prefab is looked up once and kept for later boxes.
        if (messagePrefab == null)
        {
            messagePrefab = AssetManager.Instance.GetAssetInCache<GameObject>("prefabs/ui/ui_messagebox_prefab");
        }
        // The box has no parent and survives scene loads, like the loading overlay.
        messageObject = NGUITools.AddChild(null, messagePrefab);
        UnityEngine.Object.DontDestroyOnLoad(messageObject);

        titleText = ObjectUtil.FindChildObject(messageObject, "title_label").GetComponent<UILabel>();
        messageText = ObjectUtil.FindChildObject(messageObject, "message_label").GetComponent<UILabel>();

        // Both buttons start hidden, and SetButton reveals the ones the type asks for.
        okBtn = ObjectUtil.FindChildObject(messageObject, "ok_button").GetComponent<UIButtonColor>();
        okBtn.gameObject.SetActive(false);

        cancelBtn = ObjectUtil.FindChildObject(messageObject, "cancel_button").GetComponent<UIButtonColor>();
        cancelBtn.gameObject.SetActive(false);

        SetButton(btType);

        SetMessageTitle(title);
        SetMessageContent(message);

        // The callback stays in clickAction until a button is clicked, and the next box replaces
        // it.
        clickAction = action;
        
        // Handlers attach to the buttons of this new instance, so they do not pile up across
        // boxes.
        UIEventListener.Get(okBtn.gameObject).onClick += OnOkClick;
        UIEventListener.Get(cancelBtn.gameObject).onClick += OnCancelClick;
    }

    /// <summary>
    /// Valid only while a box exists, because the label is found by MessageBox.
    /// </summary>
    public void SetMessageTitle(string st)
    {
        titleText.text = st;
    }

    public void SetMessageContent(string st)
    {
        messageText.text = st;
    }

    /// <summary>
    /// Uses Object.Destroy directly rather than ObjectFactory, like the other persistent overlays
    /// in Terminate.
    /// </summary>
    public void DestroyMessageBox()
    {
        if (messageObject != null)
        {
            UnityEngine.Object.Destroy(messageObject);
            messageObject = null;
        }
    }

    /// <summary>
    /// Ok centres the OK button at x 0; OkCancel places OK at x -40 and Cancel at x 40. The y
    /// position is kept, and z becomes 0 through the two-argument Vector3 constructor. Any other
    /// MsgType leaves both buttons hidden.
    /// </summary>
    private void SetButton(MsgType type)
    {
        switch (type)
        {
            case MsgType.Ok:
                okBtn.gameObject.SetActive(true);
                okBtn.transform.localPosition = new Vector3(0, okBtn.transform.localPosition.y);
                break;
            case MsgType.OkCancel:
                okBtn.gameObject.SetActive(true);
                cancelBtn.gameObject.SetActive(true);
                okBtn.transform.localPosition = new Vector3(-40, okBtn.transform.localPosition.y);
                cancelBtn.transform.localPosition = new Vector3(40, cancelBtn.transform.localPosition.y);
                break;
        }
    }


    /// <summary>
    /// The box is destroyed before the callback runs, so the callback may open another box straight
    /// away.
    /// </summary>
    private void OnOkClick(GameObject go)
    {
        DestroyMessageBox();
        if (clickAction != null)
        {
            clickAction(1);
        }
    }

    /// <summary>
    /// Cancel follows the same order as OK but reports -1.
    /// </summary>
    private void OnCancelClick(GameObject go)
    {
        DestroyMessageBox();
        if (clickAction != null)
        {
            clickAction(-1);
        }
    }
}
