/*
 * Drives an AI rider's aim-and-attack behaviour. On entry it targets the scene's player object and
 * starts the animator at aim fade-in; if an Equipment component is found up the hierarchy, it also
 * sets up the dodge path from the mount. Each Update first advances the aim state machine, using
 * the current base-layer animation and the distance to the target. It then moves the rider forward
 * along the heading captured at entry while weaving sideways along a curve. Once the attack clip
 * passes half its length, an AimResult message is sent. rivalObject is set in OnEnter and cleared
 * in OnExit, and Update and SetTranslate read it, so they rely on OnEnter having run first.
 */
using UnityEngine;

using CyvaNor.Message;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Pattern;
using CyvaNor.Helper;
using CyvaNor.Declarations.ClassDefine;

public class AIAction : ActionState
{
    private float atkDodgeInterval = 0f;
    private float atkDodgeMinDist = 0f;
    private float atkDodgeMaxDist = 0f;
    private float atkDodgeMoveTime = 0f;
    private float atkDodgeMoveSpeed = 0f;
    private float atkDodgeMoveInterval = 0f;
    /// <summary>
    /// Side offset produced on the previous frame. SetTranslate subtracts the new offset from it,
    /// so only the change since the last frame is applied to the position.
    /// </summary>
    private float prevDodgeMoveCurve = 0f;
    private float aimingFinshTime = 0.0f;
    private float fadeOutFinishTime = 0.0f;
    /// <summary>
    /// Incremented on every entry that finds Equipment. SetTranslate uses its parity (% 2) to pick
    /// one of two dodge curves, so consecutive entries alternate between them.
    /// </summary>
    private int atkDodgeMoveCurve = 0;

    // 공격하려는 스켈레톤의 트랜스폼.
    private Transform rivalObject = null;
    private Vector3 atkDodgeMoveVec = Vector3.zero;
    private Vector3 atkDodgeDirVec = Vector3.zero;
    private Vector3 atkDodgeSideVec = Vector3.zero;
    private float atkDodgeMoveDir = 1f;
    private float atkDodgeMoveSide = 1f;
    /// <summary>
    /// Replaced in OnEnter by the system table value minus 10.
    /// </summary>
    private float atkReadyTransitionDist = 60f;
    /// <summary>
    /// Distance to the target at entry. SetTranslate uses it as the full scale when turning the
    /// current distance into a 0..1 rate. It stays at 1 when no Equipment is found.
    /// </summary>
    private float maxDodgeDistace = 1f;

    /// <summary>
    /// Full-path hashes, compared against AnimatorStateInfo.nameHash to tell which aim state is
    /// playing.
    /// </summary>
    int aimingHash = Animator.StringToHash("Base Layer.anim_empire_knight_aim");
    int aimedHash = Animator.StringToHash("Base Layer.anim_empire_knight_aimed");
    int aimFadeInHash = Animator.StringToHash("Base Layer.anim_empire_knight_aim_fadein");
    int aimFadeOutHash = Animator.StringToHash("Base Layer.anim_empire_knight_aim_fadeout");
    int aimAttackHash = Animator.StringToHash("Base Layer.anim_empire_knight_attack1");
    int attackReadyHash = Animator.StringToHash("Base Layer.anim_empire_knight_attack_ready");

    /// <summary>
    /// Extra distance beyond 10 units at which attack-ready switches to attack. It is re-rolled on
    /// each entry.
    /// </summary>
    float aimAtttackRange = 2f;
    /// <summary>
    /// Multiplier on movement speed: 0.8 while waiting in attack-ready, 1 otherwise.
    /// </summary>
    float attackAimSpeed = 1f;

    public override bool OnEnter()
    {
        if (!base.OnEnter())
            return false;

        // Reset so that a 0.8 slowdown left over from a previous run does not carry into this one.
        attackAimSpeed = 1f;

        action.SetActionFloatParam("AimingControl", 0f);
        action.SetActionStateParam(ActionCode.AimFadeIn);

        rivalObject = Manager<SceneManager>.instance.PlayerObject.transform;
        // The switch happens 10 units closer than the table value; for example, a table value of
        // 60 switches at 50.
        atkReadyTransitionDist = CyvaNor.Pattern.Singleton<SystemTable>.instance.Data.atkReadyTransitionDist - 10f;

        Equipment equipment = GetComInParent<Equipment>();
        if (equipment != null)
        {
            // Distance at entry becomes the curve's full scale, so the dodge curve starts at rate
            // 0 wherever the rider begins.
            maxDodgeDistace = (rivalObject.position - transform.position).magnitude;
            prevDodgeMoveCurve = 0f;

            // Heading and side axis are frozen here. Movement follows these axes rather than the
            // current rotation, which only eases toward the path.
            atkDodgeDirVec = transform.forward;
            atkDodgeSideVec = transform.right;
            // GetMountData returns a default-constructed MountData when the index is not in the
            // table, so the dodge distances then come from its defaults.
            int itemIndex = equipment.EquipIndices[ItemType.Mount];
            CyvaNor.Declarations.ClassDefine.MountData data = CyvaNor.Pattern.Singleton<ItemTable>.instance.GetMountData(itemIndex);

            atkDodgeMoveTime = 0f;
            atkDodgeMoveSpeed = 0f;
            atkDodgeMoveInterval = 0f;
            atkDodgeInterval = 0.33f;
            atkDodgeMinDist = data.dodgeMinDist;
            atkDodgeMaxDist = data.dodgeMaxDist;

            // Each integer n returned by RandomInt gives 0.5·n; for example, 4 gives 5 × 0.4 = 2,
            // so the attack starts within 12 units.
            aimAtttackRange = 5.0f * (0.1f * MathUtil.RandomInt(1, 10));

            atkDodgeMoveCurve++;
        }

        return true;
    }

    public override bool OnExit()
    {
        if (!base.OnExit())
            return false;

        // Snaps the rider to face the entry heading, discarding any rotation gained while weaving.
        transform.rotation = Quaternion.LookRotation(atkDodgeDirVec);
        rivalObject = null;

        return true;
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        UpdateAimState();

        if (ability != null)
        {
            // For example, a translate speed of 10, animation speed of 1 and attackAimSpeed of 0.8
            // give 8 units per second during attack-ready.
            float moveSpeed = ability.TranslateSpeed * action.AnimSpeed * attackAimSpeed;
            SetTranslate(moveSpeed);
        }

        return true;
    }

    void UpdateAimState()
    {
        // The attack check reads the upper-body layer and runs before the distance checks. Its
        // early return skips those checks on the frame the hit fires.
        if (action.GetActionStateParam((int)LayerIndex.Base) == ActionCode.Attack)
        {
            AnimatorStateInfo animState = action.GetCurrentAnimatorStateInfo((int)LayerIndex.UpperBody);

            if (animState.nameHash == aimAttackHash && animState.normalizedTime >= 0.5f)
            {
                // Moving the parameter to Aimed once the attack clip reaches half its length marks
                // the moment the hit is reported.
                action.SetActionStateParam(ActionCode.Aimed);

                //실제 공격이 일어나는 타이밍.
                MessageHandler.SendMessage(new AimResult()
                    {
                        id = common.objectID,
                        zoom = AimZoomState.Idle,
                        range = AimRangeType.Perfect,
                    });
                return;
            }
        }

        // Distance-based changes are evaluated only while the base layer has settled in one state,
        // not during a blend.
        if (!action.IsInTransition((int)LayerIndex.Base))
        {
            AnimatorStateInfo currAnimState = action.GetCurrentAnimatorStateInfo((int)LayerIndex.Base);
            AnimatorStateInfo nextAnimState = action.GetNextAnimatorStateInfo((int)LayerIndex.Base);

            Vector3 dist = rivalObject.position - transform.position;

            if (currAnimState.nameHash == aimingHash)
            {
                // Switching to attack-ready also slows movement to 0.8 until the attack starts.
                if (dist.magnitude <= atkReadyTransitionDist)
                {
                    attackAimSpeed = 0.8f;
                    action.SetActionStateParam(ActionCode.AttackReady);
                }
            }
            else if (currAnimState.nameHash == attackReadyHash)
            {
                if (dist.magnitude <= 10f + aimAtttackRange)
                {
                    attackAimSpeed = 1f;
                    action.SetActionStateParam(ActionCode.Attack);
                }

            }
            else if (currAnimState.nameHash == aimFadeOutHash)
            {
                // OnAnimatorStateBegin stores the current time here, so this check passes on the
                // first settled frame of fade-out and hands control to Battle.
                if (Time.time >= fadeOutFinishTime)
                    NextState(ActionCode.Battle);
            }
        }
    }

    protected override void OnAnimatorStateTransition(AnimatorTransitionInfo transState)
    {
        // Transition callbacks are not acted on in this state.
        return;
    }

    protected override void OnAnimatorStateBegin(AnimatorStateInfo animState)
    {
        if (animState.nameHash == aimingHash)
        {
            // Entering the aiming clip moves the action parameter on from fade-in to Aiming.
            action.SetActionStateParam(ActionCode.Aiming);
        }
        else if (animState.nameHash == aimFadeOutHash)
        {
            fadeOutFinishTime = Time.time;
        }
    }

    protected override void SetTranslate(float speed)
    {
        // No movement happens without an ability or with a translate speed at or near zero.
        if (ability == null || ability.TranslateSpeed <= float.Epsilon)
            return;

        Vector3 pos = transform.position;
        pos += atkDodgeDirVec * (speed * Time.deltaTime);

        Vector3 distVec = rivalObject.position - transform.position;
        float distance = distVec.magnitude;
        float maxDist = maxDodgeDistace;
        // The rate is 0 at the entry distance and rises toward 1 as the target gets closer; for
        // example, maxDist 50 and distance 20 give 1 − 20/50 = 0.6. Distances beyond maxDist clamp
        // to a rate of 0.
        float distRate = 1f - Mathf.Clamp(distance, 0.01f, maxDist) / maxDist;

        float maxMoveDist = CyvaNor.Pattern.Singleton<SystemTable>.instance.Data.atkDodgeMaxLimitDist;
        // The curve value for this rate, scaled by the table limit, is the absolute side offset
        // for the current distance.
        float currMoveDist = CurveManager.instance.GetDodgeMoveEvaluate(atkDodgeMoveCurve % 2, distRate) * maxMoveDist;
        // For example, a previous offset of 3 and a current offset of 4 give −1, so the rider
        // moves one unit against the side axis.
        float moveDist = prevDodgeMoveCurve - currMoveDist;
        prevDodgeMoveCurve = currMoveDist;

        pos += atkDodgeSideVec * moveDist;

        // The facing direction combines the forward step and the side step. The rotation eases
        // toward it by clamp(10·dt); for example, dt 0.02 gives 0.2 per frame.
        Vector3 dir = pos - transform.position;
        transform.position = pos;

        if (dir.magnitude > 0.001f)
        {
            float rotSpeed = 10.0f;
            Quaternion quatDir = Quaternion.LookRotation(dir);
            transform.rotation = Quaternion.Slerp(transform.rotation, quatDir, Mathf.Clamp01(rotSpeed * Time.deltaTime));
        }
    }

    /// <summary>
    /// 새로운 상태로 전이 가능 여부 판단 하는 메서드.
    /// 필요한 경우 재정의해서 사용하세요.
    /// </summary>
    /// <param name="action"></param>
    /// <returns></returns>
    public override bool Changeable(IAction action)
    {
        if (!base.Changeable(action))
            return false;

        // Refuses any candidate that is itself an AIAction, so this action never hands over to
        // another instance of its own type.
        if (action is AIAction)
            return false;

        return true;
    }
}
