/*
 * Base for the character's action states. It caches the owner's Common, ActionControl, Ability and
 * Transform on entry, and on every Update it turns Base layer animator progress into three hooks.
 * A new clip hash calls OnAnimatorStateBegin. An unchanged hash calls OnAnimatorStateTransition
 * while the layer blends, and OnAnimatorStateExit while a non-looping clip is at 95% or more.
 * Subclasses call the base OnEnter, OnExit and Update first and stop when it returns false.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;

public abstract class ActionState : FsmState, IAction
{
    /// <summary>
    /// Reset to 0 on entry, so the first Update reports whatever clip is playing as a beginning.
    /// </summary>
    private int         curAnimHash;

    protected Common        common;
    protected ActionControl action;
    protected Ability       ability;
    protected Transform     transform;
    protected GameObject    parent;

    #region Public Properties
    public GameObject Parent { 
        get {
            return parent;
        }
        set {
            parent = value;
        }
    }

    #endregion Public Properties

    #region FsmState Members

    public override bool OnEnter()
    {
        if (!base.OnEnter()) {
            return false;
        }

        // References are looked up only while null, so they are resolved on the first entry and
        // kept after that.
        if (common == null) {
            common = GetComInParent<Common>();
        }

        if (action == null) {
            action = GetComInParent<ActionControl>();
        }

        if (ability == null) {
            ability = GetComInParent<Ability>();
        }

        if (transform == null) {
            transform = GetComInParent<Transform>();
        }

        curAnimHash = 0;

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
        // Returning false without a parent makes subclasses skip their own Update. Without an
        // ActionControl the method returns true and skips only the hooks.
        if (parent == null) {
            return false;
        }
        if (action == null) {
            return true;
        }

        AnimatorStateInfo animState = action.GetCurrentAnimatorStateInfo((int)LayerIndex.Base);
        if (animState.nameHash != curAnimHash) {
            OnAnimatorStateBegin(animState);

            curAnimHash = animState.nameHash;
        } else {
            if (action.IsInTransition((int)LayerIndex.Base)) {
                OnAnimatorStateTransition(action.GetAnimatorTransitionInfo((int)LayerIndex.Base));
            }

            if (animState.normalizedTime >= 0.95f && animState.loop == false) {
                OnAnimatorStateExit(animState);
            }
        }

        return true;
    }

    #endregion FsmState Members

    #region Public Methodss
    
    /// <summary>
    /// ゲームオブジェクトからコンポーネントを取得
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetComInParent<T>() where T : Component {
        // Looks only on Parent itself, not on its ancestors.
        if (parent == null) {
            return null;
        }

        return parent.GetComponent<T>();
    }

    /// <summary>
    /// ゲームオブジェクトからコンポーネントを取得
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T[] GetComsInParent<T>() where T : Component {
        if (parent == null) {
            return null;
        }
        
        return parent.GetComponents<T>();
    }

    /// <summary>
    /// 次のステートへ移行する
    /// </summary>
    /// <param name="code"></param>
    public virtual void NextState(ActionCode code) {
        // The request is only queued; ActionControl.Update applies it on its next call.
        ActionControl actionControl = GetComInParent<ActionControl>();
        if (actionControl == null) {
            return;
        }

        actionControl.NextAction = code;
    }

    /// <summary>
    /// 切り替え可能判定
    /// </summary>
    /// <param name="action"></param>
    /// <returns></returns>
    public virtual bool Changeable(IAction action) {
        if (action == null) {
            return false;
        }

        return true;
    }

    #endregion Public Methodss

    #region Protected Methods

    /// <summary>
    /// 移動設定
    /// </summary>
    protected virtual void SetTranslate(float speed) {
        // Skipped when the character's own TranslateSpeed is near zero, whatever speed is passed.
        // Example: speed 20 over a 0.02 s frame moves 0.4 units along forward.
        if (ability == null || ability.TranslateSpeed <= float.Epsilon) {
            return;
        }
        
        Vector3 pos  = transform.position;
        pos += transform.forward * (speed * Time.deltaTime);
        transform.position = pos;
    }

    /// <summary>
    /// カメラがキャラクターを追いかける
    /// </summary>
    /// <param name="obj">対象オブジェクト</param>
    /// <param name="pos">補正座標</param>
	protected virtual void SetCamera(Transform obj, Vector3 pos) {
        if (obj == null) {
            return;
        }

        if (Camera.main) {
            // DontRequireReceiver stops Unity from logging an error when the camera has no
            // OnAttachParent handler.
            Camera.main.SendMessage("OnAttachParent", new CameraData(obj, pos), SendMessageOptions.DontRequireReceiver);
        }
    }

    #endregion Protected Methods

    #region Animator Listener

    protected virtual void OnAnimatorStateBegin(AnimatorStateInfo animState)
    {

    }

    protected virtual void OnAnimatorStateExit(AnimatorStateInfo animState)
    {

    }

    protected virtual void OnAnimatorStateTransition(AnimatorTransitionInfo transState)
    {

    }

    #endregion Animator Listener
}
