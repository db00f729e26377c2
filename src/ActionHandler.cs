/*
 * Concrete action states for the aim, battle, booster and emotion phases of a character. Each
 * subclass builds on ActionState's per-frame tick, which reports clip begin, transition and end
 * through the Animator Listener overrides. The states react by writing the ActionState animator
 * parameter through ActionControl and by queueing the next state with NextState. Booster hands
 * over to Sprint, Aim's fade-out hands over to Battle, and Battle and Emotion hand back to Idle.
 * Each Changeable override refuses a target of its own type, so a state cannot be re-entered
 * through ActionControl.CurAction.
 */
using UnityEngine;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Helper;
using CyvaNor.Pattern;
using CyvaNor.Message;

public class AimAction : ActionState 
{
    #region Private Member

    /// <summary>
    /// Full-path hashes compared against AnimatorStateInfo.nameHash. The aim, fade-in, fade-out and
    /// attack-ready clips are matched on the Base layer, and aimAttackHash on the upper body layer.
    /// </summary>
    private int             aimingHash          = Animator.StringToHash("Base Layer.anim_empire_knight_aim");
    private int             aimFadeInHash       = Animator.StringToHash("Base Layer.anim_empire_knight_aim_fadein");
    private int             aimFadeOutHash      = Animator.StringToHash("Base Layer.anim_empire_knight_aim_fadeout");
    private int             aimAttackHash       = Animator.StringToHash("Base Layer.anim_empire_knight_attack1");
    private int             attackFadeInHash    = Animator.StringToHash("Base Layer.anim_empire_knight_attack_fadein");
    private int             attackReadyHash     = Animator.StringToHash("Base Layer.anim_empire_knight_attack_ready");
    
    /// <summary>
    /// Distance to the rival at which aiming moves to AttackReady. The 60 default is replaced from
    /// SystemTable on every entry.
    /// </summary>
    private float           atkReadyTransitionDist    = 60f;
    /// <summary>
    /// Set when the fade-out clip begins. Begin runs inside base.Update just before UpdateAimState,
    /// so the Time.time check passes in that same Update unless the Base layer is still blending.
    /// </summary>
    private float           fadeOutFinishTime;
    private AimControl      aimControl;
    private Transform       rivalObject;
    /// <summary>
    /// True while a tutorial prompt is open; the prompt's callback clears it.
    /// </summary>
    private bool            isTutorialMode;
    #endregion Private Member

    #region FsmState Members

    public override bool OnEnter()
    {
        if (!base.OnEnter()) {
            return false;
        }

        // Adds an AimControl when none exists. The component stays on the character after exit and
        // is only deactivated.
        aimControl = GetComInParent<AimControl>();
        if (aimControl == null) {
            aimControl = parent.AddComponent<AimControl>();
        }
        aimControl.SetActive(true);
        aimControl.OnAimState(AimState.FadeIn);

        // AimingControl is set to 1 on both layers before the animators move into AimFadeIn.
        action.SetActionFloatParam("AimingControl", 1);
        action.SetActionStateParam(ActionCode.AimFadeIn);

        // The rival's transform is cached for the distance checks made every frame.
        rivalObject = Manager<SceneManager>.instance.RivalObject.transform;

        atkReadyTransitionDist = Singleton<SystemTable>.instance.Data.atkReadyTransitionDist;

        isTutorialMode = false;

        return true;
    }

    public override bool OnExit()
    {
        if (!base.OnExit()) {
            return false;
        }

        if (aimControl != null) {
            aimControl.SetActive(false);
            aimControl = null;
        }

        rivalObject = null;

        return true;
    }

    public override bool Update()
    {
        if (!base.Update()) {
            return false;
        }

        UpdateAimState();

        if (ability != null) {
            // Motion is scaled by animation speed, so freezing the animators with OnPause also
            // stops the character.
            float speed = ability.TranslateSpeed * action.AnimSpeed;
            SetTranslate(speed);
        }

        return true;
    }

    #endregion FsmState Members

    #region Private Methods

    private void SetAttachState() {
        aimControl.OnAimState(AimState.Aimed);
        action.SetActionStateParam(ActionCode.Attack);
        InputManager.OnVibrate();
    }

    private void UpdateAimState() {
        // The Attack check runs first and ignores transitions. Once the upper body attack clip
        // passes half its length, the animators go to Aimed and an AimResult carrying the current
        // aiming range is sent.
        ActionCode curAction = action.GetActionStateParam();
        if (curAction == ActionCode.Attack) {
            AnimatorStateInfo curState = action.GetCurrentAnimatorStateInfo((int)LayerIndex.UpperBody);
            if (curState.nameHash == aimAttackHash && curState.normalizedTime >= 0.5f) {
                action.SetActionStateParam(ActionCode.Aimed);

                MessageHandler.SendMessage(new AimResult() {
                    id      = common.objectID,
                    zoom    = AimZoomState.Idle,
                    range   = aimControl.AimingRange
                });
                return;
            }
        }
        // The Base layer checks below run only while that layer is not blending between clips.
        if (action.IsInTransition((int)LayerIndex.Base)) {
            return;
        }

        AnimatorStateInfo curInfo = action.GetCurrentAnimatorStateInfo((int)LayerIndex.Base);
        AnimatorStateInfo nextInfo = action.GetNextAnimatorStateInfo((int)LayerIndex.Base);
        // Example: with the threshold at 60 and the rival 45 units away, the parameter becomes
        // AttackReady. At 70 units nothing changes, and the check repeats every frame.
        if (curInfo.nameHash == aimingHash || curInfo.nameHash == aimFadeInHash) {
            if (action.GetActionStateParam() != ActionCode.AttackReady) {
                Vector3 dist = rivalObject.position - transform.position;
                if (dist.magnitude <= atkReadyTransitionDist) {
                    action.SetActionStateParam(ActionCode.AttackReady);
                }
            }
        } else if (curInfo.nameHash == aimFadeOutHash) {            
            if (Time.time >= fadeOutFinishTime) {
                NextState(ActionCode.Battle);
            }
        } else if (curInfo.nameHash == attackReadyHash) {
            // Once the attack has landed, nothing more is checked here.
            if (aimControl.CurAimState == AimState.Aimed) {
                return;
            }
            
            // During the attack tutorial, the scene is sent OnPause with 0 once the rival is
            // within 10 units.
            if (isTutorialMode) {
                Vector3 vDist = rivalObject.position - transform.position;
                float attackDist = 10f;
                if (vDist.magnitude <= attackDist) {
                    Manager<SceneManager>.instance.SendMessageToScene("OnPause", 0f);
                }
            } else if (InputManager.InputControl == ControlType.Sensor && InputManager.GetTouchStatus(0) == TouchState.Tap || 
                  InputManager.InputControl == ControlType.OnScreen && InputManager.GetHalfScreenTouchStatus(0) == TouchPadTouchState.Tapped) {
                aimControl.OnAimState(AimState.Aimed);
                action.SetActionStateParam(ActionCode.Attack);
                InputManager.OnVibrate();

            } else {
                // With no tap, the attack is missed once the rival is behind, where the dot
                // product of forward and the offset turns negative. Example: forward (0,0,1) and
                // rival offset (0,0,-5) give -5, which reports Miss.
                Vector3 vDist = rivalObject.position - transform.position;
                float vDot = Vector3.Dot(transform.forward, vDist);
                if (vDot < 0) {
                    action.SetActionStateParam(ActionCode.Aiming);
                    aimControl.OnAimState(AimState.Aimed);
                    MessageHandler.SendMessage(new AimResult() {
                        id      = common.objectID,
                        zoom    = AimZoomState.Idle,
                        range   = AimRangeType.Miss,
                    });
                }
            }
        }
    }
    #endregion Private Methods

    #region Animator Listener

    protected override void OnAnimatorStateTransition(AnimatorTransitionInfo transState)
    {
        
    }

    protected override void OnAnimatorStateBegin(AnimatorStateInfo animState)
    {
        // Entering the aim clip opens the input tutorial. Its callback moves both AimControl and
        // the animators to Aiming.
        if (animState.nameHash == aimingHash) {
            isTutorialMode = true;
            TutorialManager.ShowInputTutorial(() => {
                isTutorialMode = false;
                aimControl.OnAimState(AimState.Aiming);
                action.SetActionStateParam(ActionCode.Aiming);
            });
        } else if (animState.nameHash == attackReadyHash) {
            // Entering the attack-ready clip opens the attack tutorial. It also spawns a charging
            // effect on the upper body's spine child, or on the character's own transform when
            // that child is not found.
            isTutorialMode = true;
            TutorialManager.ShowAttackTutorial(() => {
                isTutorialMode = false;
            });

            LayerControl control = GetComInParent<LayerControl>();
            if (control != null && control.UpperLayer != null) {
                Transform effParent = ObjectUtil.FindChildObject(control.UpperLayer, "Bip001 Spine1");
                Manager<EffectManager>.instance.CreateEffect("vfx_Charging_001_Yellow", effParent != null ? effParent : transform, 0f);
            }
        } else if (animState.nameHash == aimFadeOutHash) {
            aimControl.OnAimState(AimState.FadeOut);

            fadeOutFinishTime = Time.time;
        }
    }

    #endregion Animator Listener

    #region Public Methodss

    public override bool Changeable(IAction action)
    {
        if (!base.Changeable(action)) {
            return false;
        }

        // Refuses only a target of the same type; the base check rejects null.
        return action is AimAction ? false : true;
    }

    #endregion Public Methodss
}

public class BattleAction : ActionState 
{
    #region Public Member

    /// <summary>
    /// Written by ActionControl.OnBattleResult before entry; battleState stays Victory until it is
    /// written.
    /// </summary>
    public bool                 critical;
    public BattleState          battleState = BattleState.Victory;

    #endregion Public Member

    #region Private Member

    private int                 attackAnimHash      = Animator.StringToHash("Base Layer.anim_empire_knight_attack");
    private int                 roundAnimHash       = Animator.StringToHash("Base Layer.anim_empire_knight_round");
    private int                 defeatAnimHash      = Animator.StringToHash("Base Layer.anim_empire_knight_defeat");
    private int                 knockDownAnimHash   = Animator.StringToHash("Base Layer.anim_empire_knight_knockdown");
    private int                 victoryAnimHash     = Animator.StringToHash("Base Layer.anim_empire_knight_victory");

    /// <summary>
    /// True from the start of a defeat or knockdown clip until that clip's end restores normal
    /// speed. While it is set, Update drives this character's speed from a curve and keeps the
    /// rival frozen.
    /// </summary>
    private bool                isSlowAnimTime      = false;
    /// <summary>
    /// Ensures BattleFinished is posted at most once per entry.
    /// </summary>
    private bool                isSendBattleFinish  = false;
    private ActionControl       rivalAction         = null;
    #endregion Private Member

    #region FsmState Members

    public override bool OnEnter()
    {
        if (!base.OnEnter()) {
            return false;
        }

        isSlowAnimTime      = false;
        isSendBattleFinish  = false;

        // The opponent is the scene's rival for the player, and the player for anyone else.
        GameObject rival = Manager<SceneManager>.instance.RivalObject;
        if (!common.isPlayer) {
            rival = Manager<SceneManager>.instance.PlayerObject;
        }

        rivalAction = rival.GetComponent<ActionControl>();
        // CriticalDamage is set on both layers before the outcome picks the animator state.
        action.SetActionBoolParam("CriticalDamage", critical);
        switch(battleState) {
        case BattleState.Draw:
            action.SetActionStateParam(ActionCode.Draw);
            break;
        // Both losing outcomes make the camera follow this character, start a red screen effect
        // and freeze the rival's animators until the defeat or knockdown clip ends. They differ
        // only in the animator state and the effect's second argument.
        case BattleState.DrawDefeat:
            action.SetActionStateParam(ActionCode.Defeat);
            SetCamera(parent.transform, new Vector3(0, 0, 1));
            MonoSingleton<UIManager>.Instance.ShowSceneChageEffect(Color.red * 0.65f, 0.3f);
            rivalAction.AnimSpeed = 0f;
            break;
        case BattleState.Defeat:
            action.SetActionStateParam(ActionCode.KnockDown);
            SetCamera(parent.transform, new Vector3(0, 0, 1));
            MonoSingleton<UIManager>.Instance.ShowSceneChageEffect(Color.red * 0.65f, 0.8f);
            rivalAction.AnimSpeed = 0f;
            break;
        case BattleState.Victory:
            action.SetActionStateParam(ActionCode.Victory);
            break;
        }

        return true;
    }

    public override bool OnExit()
    {
        if (!base.OnExit()) {
            return false;
        }

        rivalAction = null;
        // Restores this character's speed in case the state is left during slow motion.
        action.AnimSpeed = 1;

        return true;
    }

    public override bool Update()
    {
        if (!base.Update()) {
            return false;
        }

        AnimatorStateInfo curState = action.GetCurrentAnimatorStateInfo((int)LayerIndex.Base);
        if (isSlowAnimTime) {
            // The curve is sampled at the clip's normalized time, so the slow-down follows the
            // clip's progress.
            action.AnimSpeed = CurveManager.instance.GetDefeatAnimSpeedCurveEvaluate(curState.normalizedTime);
            if (rivalAction != null) {
                rivalAction.AnimSpeed = 0f;
            }
        }

        // Round and victory clips move the character forward only during their first quarter. For
        // example, it moves at normalizedTime 0.2 and stands at 0.3.
        if (curState.nameHash == roundAnimHash || curState.nameHash == victoryAnimHash) {
            if (curState.normalizedTime < 0.25f) {
                SetTranslate(ability.TranslateSpeed);
            }
        }
        
        return true;
    }

    #endregion FsmState Members

    #region Animator Listener

    protected override void OnAnimatorStateBegin(AnimatorStateInfo animState)
    {
        if (animState.nameHash == defeatAnimHash || animState.nameHash == knockDownAnimHash) {
            isSlowAnimTime = true;
            if (animState.nameHash == knockDownAnimHash) {
                MonoSingleton<UIManager>.Instance.ShowBattleResultLabel(common.isPlayer ? false : true);
            }
        }
    }

    protected override void OnAnimatorStateExit(AnimatorStateInfo animState)
    {
        // Runs every frame from 95% of a clip. Round and victory queue Idle, so the switch lands
        // on the next frame and the rival's victory camera and effect run once. isSlowAnimTime
        // makes the speed and camera restore run once, and SendBattleFinish guards itself.
        if (animState.nameHash == roundAnimHash) {
            if (common.isPlayer) {
                MessageHandler.PostMessage(new RoundFinished());
                NextState(ActionCode.Idle);
            }
        } else if (animState.nameHash == victoryAnimHash) {
            if (common.isPlayer) {
                if (Camera.main != null) {
                    Camera.main.transform.parent = null;
                }
                SendBattleFinish();
                NextState(ActionCode.Idle);

            } else {
                SetCamera(rivalAction.transform, Vector3.zero);
                MonoSingleton<UIManager>.Instance.ShowSceneChageEffect(Color.red * 0.5f, 0.5f);
                NextState(ActionCode.Idle);
            }
        } else if (animState.nameHash == defeatAnimHash) {
            // The flag makes the speed restore, camera switch and effect run once, although this
            // handler fires on every frame past 95%. RoundIdle is requested each frame, but
            // SetActionStateParam writes only a changed value.
            if (isSlowAnimTime) {
                action.AnimSpeed = 1;
                rivalAction.AnimSpeed = 1f;
                isSlowAnimTime = false;
                SetCamera(rivalAction.transform, Vector3.zero);
                MonoSingleton<UIManager>.Instance.ShowSceneChageEffect(Color.black * 0.8f, 0.5f);
            }

            action.SetActionStateParam(ActionCode.RoundIdle);
        } else if (animState.nameHash == knockDownAnimHash) {
            if (isSlowAnimTime) {
                SetCamera(rivalAction.transform, Vector3.zero);
                MonoSingleton<UIManager>.Instance.ShowSceneChageEffect(Color.black * 0.8f, 0.5f);

                action.AnimSpeed = 1;
                rivalAction.AnimSpeed = 1f;
                isSlowAnimTime = false;
            }
            // Only the player posts BattleFinished here.
            if (common.isPlayer) {
                SendBattleFinish();
            }
        }
    }

    #endregion Animator Listener

    #region Private Methods

    private void SendBattleFinish() {
        // isSendBattleFinish is cleared in OnEnter, so each battle entry posts at most one
        // message.
        if (isSendBattleFinish) {
            return;
        }

        MessageHandler.PostMessage(new BattleFinished() {
            startTime = Time.time,
            state = battleState
        });
        isSendBattleFinish = true;
    }
    #endregion Private Methods

    #region Public Methodss

    public override bool Changeable(IAction action)
    {
        if (!base.Changeable(action)) {
            return false;
        }

        return action is BattleAction ? false : true;
    }

    #endregion Public Methodss
}

public class BoosterAction : ActionState 
{
    #region Public Member

    /// <summary>
    /// Set by ActionControl.OnStartBooster just before entry.
    /// </summary>
    [HideInInspector]
    public BoosterType startBoost;

    #endregion Public Member

    #region FsmState Members

    public override bool OnEnter()
    {
        if (!base.OnEnter()) {
            return false;
        }

        bool perfectStart = false;
        // Perfect and Good starts both count as a perfect start; every other type plays the normal
        // start.
        if (startBoost == BoosterType.Perfect || startBoost == BoosterType.Good) {
            perfectStart = true;
        }
        action.SetActionBoolParam("PerfectStart", perfectStart);
        action.SetActionStateParam(ActionCode.Booster);

        return true;
    }

    public override bool OnExit()
    {
        if (!base.OnExit()) {
            return false;
        }

        return true;
    }

    public override bool Update()
    {
        if (!base.Update()) {
            return false;
        }

        return true;
    }

    #endregion FsmState Members

    #region Animator Listener

    protected override void OnAnimatorStateTransition(AnimatorTransitionInfo transState)
    {
        // Fires on every frame of a Base layer transition. When the target is either sprint clip,
        // Sprint is queued, and repeating the request only rewrites the same NextAction.
        AnimatorStateInfo nextInfo = action.GetNextAnimatorStateInfo((int)LayerIndex.Base);

        if (nextInfo.IsName("Base Layer.anim_empire_knight_sprint") ||
            nextInfo.IsName("Base Layer.anim_empire_knight_sprint02")) {
            NextState(ActionCode.Sprint);
        }
    }

    #endregion Animator Listener

    #region Public Methodss

    public override bool Changeable(IAction action)
    {
        if (!base.Changeable(action)) {
            return false;
        }

        return action is BoosterAction ? false : true;
    }

    #endregion Public Methodss
}

public class EmotionAction : ActionState 
{
    #region FsmState Members

    public override bool OnEnter()
    {
        if (!base.OnEnter()) {
            return false;
        }

        action.SetActionStateParam(ActionCode.Emotion);

        return true;
    }

    public override bool OnExit()
    {
        if (!base.OnExit()) {
            return false;
        }

        return true;
    }

    public override bool Update()
    {
        if (!base.Update()) {
            return false;
        }

        return true;
    }

    #endregion FsmState Members

    #region Animator Listener

    protected override void OnAnimatorStateTransition(AnimatorTransitionInfo transState)
    {
        // Hands back to Idle only while blending from the emotion clip into idle; other
        // transitions are ignored.
        AnimatorStateInfo curInfo = action.GetCurrentAnimatorStateInfo((int)LayerIndex.Base);
        AnimatorStateInfo nextInfo = action.GetNextAnimatorStateInfo((int)LayerIndex.Base);

        if (curInfo.IsName("Base Layer.anim_empire_knight_emotion") &&
            nextInfo.IsName("Base Layer.anim_empire_knight_idle")) {
            NextState(ActionCode.Idle);
        }
    }

    #endregion Animator Listener

    #region Public Methodss

    public override bool Changeable(IAction action)
    {
        if (!base.Changeable(action)) {
            return false;
        }

        return action is EmotionAction ? false : true;
    }

    #endregion Public Methodss
}
