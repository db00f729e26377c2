/*
 * Drives a character's action state machine and its two Animators. Awake registers one ActionState
 * per ActionCode, and Start binds the lower and upper body Animators. Each Update applies any
 * queued NextAction through the CurAction setter, then ticks the current state. States ask for a
 * change by writing NextAction, and they steer the animators mainly through the integer
 * "ActionState" parameter, which SetActionStateParam writes to both layers at once. The remaining
 * methods are SendMessage handlers and Animator wrappers that fall back to neutral defaults when
 * no animators are bound.
 */
using System.Collections.Generic;
using UnityEngine;

using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.AssetManage;
using CyvaNor.Pattern;

public class ActionControl : MonoBehaviour {
    #region Action Members

    /// <summary>
    /// Index 0 is the lower (Base) body Animator and index 1 the upper body one. It stays null
    /// until SetAnimators finds a LayerControl, and every accessor below checks for that.
    /// </summary>
    private Animator[] animators;

    public string curActionStr;
    /// <summary>
    /// Copy of the lower Animator's ActionState parameter, refreshed at the start of each Update.
    /// It can differ from curAction because states set the parameter to sub-steps such as AimFadeIn
    /// or Attack.
    /// </summary>
    public ActionCode curActionCode;

    private Dictionary<ActionCode, ActionState> actionStates;
    /// <summary>
    /// Null means no state has been entered yet.
    /// </summary>
    private ActionCode curAction = ActionCode.Null;
    /// <summary>
    /// Pending request consumed by the next Update; Null means nothing is queued.
    /// </summary>
    private ActionCode nextAction = ActionCode.Null;

    #endregion Action Members

    #region Action Property

    /// <summary>
    /// アニメーションスピード
    /// </summary>
    public float AnimSpeed {
        // Reads only the first Animator and assumes both layers share a speed; returns 1 when none
        // are bound.
        get {
            if (animators == null || animators.Length == 0) {
                return 1.0f;
            }

            return animators[0].speed;
        }
        set {
            if (animators == null || animators.Length == 0) {
                return;
            }

            // Applies the speed to every bound Animator so both halves of the body stay in sync.
            for (uint i = 0; i < animators.Length; ++i) {
                animators[i].speed = value;
            }
        }
    }

    /// <summary>
    /// アニメーター
    /// </summary>
    public Animator animator {
        get {
            // Exposes only the lower body Animator.
            if (animators == null || animators.Length == 0) {
                return null;
            }

            return animators[0];
        }
    }

    /// <summary>
    /// 現在アクション
    /// </summary>
    public ActionCode CurAction {
        get {
            return curAction;
        }
        // With a current state, the switch is refused silently when its Changeable rejects the
        // target, and the old state keeps running. With no current state, the target is entered
        // unconditionally. The target must be registered in Awake, or the dictionary lookup throws
        // KeyNotFoundException. Parent is assigned before OnEnter because ActionState resolves its
        // components from it.
        set {
            if (value == ActionCode.Null) {
                return;
            }

            if (curAction != ActionCode.Null) {
                if (!actionStates[curAction].Changeable(actionStates[value])) {
                    return;
                }

                actionStates[curAction].OnExit();
            }

            curAction = value;
            actionStates[curAction].Parent = gameObject;
            actionStates[curAction].OnEnter();
            curActionStr = curAction.ToString();
        }
    }
    /// <summary>
    /// 次アクション
    /// </summary>
    public ActionCode NextAction {
        get {
            return nextAction;
        }
        set {
            if (value == ActionCode.Null) {
                return;
            }
            
            nextAction = value;
        }
    }
    /// <summary>
    /// アクションリスト
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public ActionState this[ActionCode code] {
        // Returns null for unregistered codes instead of throwing.
        get {
            if (!actionStates.ContainsKey(code)) {
                return null;
            }

            return actionStates[code];
        }
    }

    #endregion Action Property

    #region MonoBehaviour Messages

    /// <summary>
    /// Each code maps to a single reusable instance, so a state's fields persist across entries.
    /// BattleAction and BoosterAction rely on this because their public fields are written before
    /// they are entered.
    /// </summary>
    public void Awake() {
        actionStates = new Dictionary<ActionCode, ActionState>();
        actionStates.Add(ActionCode.Idle,        new IdleAction());
        actionStates.Add(ActionCode.Intro,       new IntroAction());
        actionStates.Add(ActionCode.Booster,     new BoosterAction());
        actionStates.Add(ActionCode.Sprint,      new SprintAction());
        actionStates.Add(ActionCode.Aiming,      new AimAction());
        actionStates.Add(ActionCode.AIAiming,    new AIAction());
        actionStates.Add(ActionCode.Battle,      new BattleAction());
        actionStates.Add(ActionCode.Emotion,     new EmotionAction());
    }

    public void Start() {
        SetAnimators();
    }

    /// <summary>
    /// Both branches behave alike. A queued action is applied and the queue is cleared even when
    /// the CurAction setter refused it, so a rejected request is dropped, not retried. Example:
    /// while in Aiming, NextState(Battle) is applied here on the next call, and BattleAction.Update
    /// then runs in that same call.
    /// </summary>
    public void Update() {
        curActionCode = GetActionStateParam();
        if (curAction == ActionCode.Null) {
            if (nextAction == ActionCode.Null) {
                // Nothing has been entered, so there is no state to tick.
                return;
            }
            CurAction = nextAction;
            nextAction = ActionCode.Null;
        }
        else {
            if (nextAction != ActionCode.Null) {
                CurAction = nextAction;
                nextAction = ActionCode.Null;
            }
        }

        actionStates[curAction].Update();
    }

    #endregion MonoBehaviour Messages

    #region Public Methodss

    /// <summary>
    /// Does nothing without a LayerControl, leaving animators null. The array is allocated once and
    /// both slots are overwritten on each call, so calling again rebinds to the current layers.
    /// </summary>
    public void SetAnimators() {
        LayerControl layerControl = gameObject.GetComponent<LayerControl>();
        if (layerControl != null) {
            if (animators == null) {
                animators = new Animator[2];
            }
            animators[0] = layerControl.LowerLayer.GetComponent<Animator>();
            animators[1] = layerControl.UpperLayer.GetComponent<Animator>();
            // An ActionEvent is added only when missing, so repeated calls never stack components.
            // Each one is tagged with the layer it serves.
            if (animators[0].gameObject.GetComponent<ActionEvent>() == null) {
                ActionEvent actionEvent = animators[0].gameObject.AddComponent<ActionEvent>();
                actionEvent.layerIndex = (int)LayerIndex.Base;
            }
            if (animators[1].gameObject.GetComponent<ActionEvent>() == null) {
                ActionEvent actionEvent = animators[1].gameObject.AddComponent<ActionEvent>();
                actionEvent.layerIndex = (int)LayerIndex.UpperBody;
            }
            Common common = gameObject.GetComponent<Common>();
            // Player and non-player characters get different controller pairs, each pair holding
            // one lower and one upper body controller.
            if (common != null && common.isPlayer == true) {
                animators[0].runtimeAnimatorController = Singleton<AssetManager>.instance.GetAsset<RuntimeAnimatorController>("anim/char/empire_horse01_2");
                animators[1].runtimeAnimatorController = Singleton<AssetManager>.instance.GetAsset<RuntimeAnimatorController>("anim/char/empire_knight01_2");
            } else {
                animators[0].runtimeAnimatorController = Singleton<AssetManager>.instance.GetAsset<RuntimeAnimatorController>("anim/char/empire_horse02_2");
                animators[1].runtimeAnimatorController = Singleton<AssetManager>.instance.GetAsset<RuntimeAnimatorController>("anim/char/empire_knight02_2");
            }
        }
    }

    #endregion Public Methodss

    #region SendMessage

    /// <summary>
    /// 0 freezes both layers.
    /// </summary>
    private void OnPause(float value) {
        AnimSpeed = value;
    }

    private void OnResume(float value) {
        // The argument is ignored, and the speed always returns to 1.
        AnimSpeed = 1f;
    }

    public void OnCurAction(ActionCode code) {
        if (code == ActionCode.Null) {
            return;
        }

        // Goes through the CurAction setter, so the change obeys Changeable.
        CurAction = code;
    }

    /// <summary>
    /// Unlike OnCurAction, skips Changeable, exits any current state and drops the queued
    /// NextAction. It enters code even when that is already current, which restarts the state.
    /// </summary>
    private void OnForceCurAction(ActionCode code) {
        if (code == ActionCode.Null) {
            return;
        }

        if (curAction != ActionCode.Null) {
            actionStates[curAction].OnExit();
            curAction = ActionCode.Null;
        }
        nextAction = ActionCode.Null;

        curAction = code;
        actionStates[curAction].Parent = gameObject;
        actionStates[curAction].OnEnter();
        curActionStr = curAction.ToString();
    }

    private void OnActionSpeed(float speed) {
        // Ignored until a state has been entered.
        if (curAction == ActionCode.Null) {
            return;
        }

        if (animators == null || animators.Length == 0) {
            return;
        }
        
        AnimSpeed = speed;
    }

    private void OnStartBooster(BoosterType type) {
        // startBoost is written before the switch so that BoosterAction.OnEnter reads it. If
        // Booster is already current, the switch is refused, and the new value is stored but not
        // applied until the next entry.
        BoosterAction boostAction = actionStates[ActionCode.Booster] as BoosterAction;
        boostAction.startBoost = type;
        
        CurAction = ActionCode.Booster;
    }
    
    /// <summary>
    /// Does not switch state directly. It stores the score on the Battle state and pushes the
    /// animators to AimFadeOut. AimAction then sees the fade-out clip, records its start time and
    /// calls NextState(Battle), and BattleAction.OnEnter reads critical and battleState.
    /// </summary>
    private void OnBattleResult(BattleScore score) {
        BattleAction battleAction   = actionStates[ActionCode.Battle] as BattleAction;
        battleAction.critical       = score.critical;
        battleAction.battleState    = score.state;

        SetActionStateParam(ActionCode.AimFadeOut);
    }

    #endregion SendMessage

    #region Animation Methods

    /// <summary>
    /// ステート切り替え中か
    /// </summary>
    /// <param name="layerIndex">レイヤーインデックス</param>
    /// <returns></returns>
    public bool IsInTransition(int layerIndex = 0) {
        // layerIndex picks an entry in animators (0 lower, 1 upper), not an animator layer; layer
        // 0 of that Animator is queried. An index past the array throws.
        if (animators == null || animators.Length == 0) {
            return false;
        }

        return animators[layerIndex].IsInTransition(0);
    }

    /// <summary>
    /// 現在のステート情報を取得
    /// </summary>
    /// <param name="layerIndex">レイヤーインデックス</param>
    /// <returns></returns>
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
        if (animators == null || animators.Length == 0) {
            // A default struct has nameHash 0, so it matches none of the clip hashes that the
            // states compare against.
            return new AnimatorStateInfo();
        }

        return animators[layerIndex].GetCurrentAnimatorStateInfo(0);
    }

    /// <summary>
    /// 次のステート情報を取得
    /// </summary>
    /// <param name="layerIndex">レイヤーインデックス</param>
    /// <returns></returns>
    public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) {
        if (animators == null || animators.Length == 0) {
            return new AnimatorStateInfo();
        }

        return animators[layerIndex].GetNextAnimatorStateInfo(0);
    }

    /// <summary>
    /// ステート遷移情報を取得
    /// </summary>
    /// <param name="layerIndex">レイヤーインデックス</param>
    /// <returns></returns>
    public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) {
        if (animators == null || animators.Length == 0) {
            return new AnimatorTransitionInfo();
        }

        return animators[layerIndex].GetAnimatorTransitionInfo(0);
    }
    
    /// <summary>
    /// Setup bool parameter.
    /// </summary>
    /// <param name="name">bool parameter name</param>
    /// <param name="value">true or false</param>
    public void SetActionBoolParam(string name, bool value) {
        if (animators == null || animators.Length == 0) {
            return;
        }

        for (int i = 0; i < animators.Length; ++i) {
            animators[i].SetBool(name, value);
        }
    }

    /// <summary>
    /// Setup float parameter.
    /// </summary>
    /// <param name="name">float parameter name</param>
    /// <param name="value">float value</param>
    public void SetActionFloatParam(string name, float value) {
        if (animators == null || animators.Length == 0) {
            return;
        }

        for (int i = 0; i < animators.Length; ++i) {
            animators[i].SetFloat(name, value);
        }
    }

    /// <summary>
    /// Setup action state parameter.
    /// </summary>
    /// <param name="code">action code</param>
    public void SetActionStateParam(ActionCode code) {
        if (animators == null || animators.Length == 0) {
            return;
        }

        // Writes only to layers whose current value differs, so states can call this every frame
        // without rewriting an unchanged value.
        int value = (int)code;
        for (int i = 0; i < animators.Length; ++i) {
            if (animators[i].GetInteger("ActionState") != value) {
                animators[i].SetInteger("ActionState", (int)code);
            }
        }
    }

    /// <summary>
    /// Get action state parameter.
    /// </summary>
    /// <returns>action code</returns>
    public ActionCode GetActionStateParam(int layerIndex = 0) {
        if (animators == null || animators.Length == 0) {
            return ActionCode.Null;
        }

        // The raw integer is cast without a range check, so a value with no ActionCode member
        // comes back unnamed.
        return (ActionCode)animators[layerIndex].GetInteger("ActionState");
    }

    /// <summary>
    /// Get animator integer parameter.
    /// </summary>
    /// <param name="layerIndex">layer index</param>
    /// <param name="name">integer parameter name</param>
    /// <param name="defaultValue">defalt value</param>
    /// <returns>integer value</returns>
    public int GetActionIntegerParam (int layerIndex, string name, int defaultValue = 0) {
        // defaultValue is used only when no animators are bound; otherwise the Animator's own
        // value is returned.
        if (animators == null || animators.Length == 0) {
            return defaultValue;
        }

        return animators[layerIndex].GetInteger(name);
    }

    /// <summary>
    /// Get animator float parameter.
    /// </summary>
    /// <param name="layerIndex">layer index</param>
    /// <param name="name">float parameter name</param>
    /// <param name="defaultValue">default value</param>
    /// <returns>float value</returns>
    public float GetActionFloatParam (int layerIndex, string name, float defaultValue = 0.0f) {
        if (animators == null || animators.Length == 0) {
            return defaultValue;
        }

        return animators[layerIndex].GetFloat(name);
    }

    #endregion Animation Methods
}
