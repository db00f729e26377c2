/*
 * Idle animation state that sets the Idle parameter at normal speed on entry. Once the round-ready
 * clip is past 58 percent, it moves the object forward at half the ability's translate speed each
 * update, and it refuses a change to another IdleAction.
 */
using UnityEngine;

using CyvaNor.Declarations;
using Enumeration = CyvaNor.Declarations.Enumeration;
/// <summary>
/// 대기 애니메이션
/// </summary>
public class IdleAction : ActionState
{
	public IdleAction()
	{
	}

	public override bool OnEnter()
	{
		if (base.OnEnter() == false) return false;
		
		if (action != null) action.AnimSpeed = 1f;
		action.SetActionStateParam(Enumeration.ActionCode.Idle);
		return true;
	}

	public override bool OnExit()
	{
		if (base.OnExit() == false) return false;

		return true;
	}

	// Update
	public override bool Update()
	{
		if (base.Update() == false) return false;
		AnimatorStateInfo animState = action.GetCurrentAnimatorStateInfo((int)Enumeration.LayerIndex.Base);
		// At TranslateSpeed 4, the forward drift runs at 2 in the late part of the ready clip
		// only.
		if (animState.IsName("Base Layer.anim_empire_knight_round_ready") && animState.normalizedTime >= 0.58f) SetTranslate(ability.TranslateSpeed * 0.5f);
		return true;
	}

	public override bool Changeable(IAction action)
	{
		if (base.Changeable(action) == false) return false;

		return (action is IdleAction) == false;
	}
}
