/*
 * Sprint animation state that sets the Sprint parameter, reloads aimTransitionDist from the system
 * table and zeroes the speed-offset parameter on entry. Each update moves the object by
 * TranslateSpeed times the animator speed. When either sprint clip begins, the player's spur bar
 * is shown and a dust effect is spawned. The bar is hidden once the clip passes 90 percent, and
 * the clip's exit moves the player to Aiming or any other object to AIAiming.
 */
using UnityEngine;


using CyvaNor.Declarations;
using Enumeration = CyvaNor.Declarations.Enumeration;
using CyvaNor.Pattern;
using CyvaNor.Message;

/// <summary>
/// 스프린트 애니메이션
/// </summary>
public class SprintAction : ActionState
{
	bool showSpurBar = false;
	float sprintSpeedOffset = 0.0f;
	float aimTransitionDist = 85f;

	public SprintAction()
	{
	}

	public override bool OnEnter()
	{
		if (base.OnEnter() == false) return false;
		
		action.SetActionStateParam(Enumeration.ActionCode.Sprint);
		// The table value replaces the 85 default on every entry.
		aimTransitionDist = SystemTable.instance.Data.aimTransitionDist;
		showSpurBar = false;
		sprintSpeedOffset = 0f;
		action.SetActionFloatParam("SprintSpeedOffset", 0f);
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

		// The flag ensures HideSpur runs once for each ShowSpur, even though normalizedTime stays
		// above 0.9.
		if (showSpurBar)
		{
			if (action.GetCurrentAnimatorStateInfo((int)Enumeration.LayerIndex.Base).normalizedTime > 0.9f)
			{
				showSpurBar = false;
				CyvaNor.Pattern.MonoSingleton<UIManager>.Instance.HideSpur();
			}
		}

		// With TranslateSpeed 4 and AnimSpeed 1.5, the step is 6.
		SetTranslate(ability.TranslateSpeed * action.AnimSpeed);
		return true;
	}

	protected override void OnAnimatorStateBegin(AnimatorStateInfo animState)
	{
		if (animState.IsName("Base Layer.anim_empire_knight_sprint") || animState.IsName("Base Layer.anim_empire_knight_sprint02"))
		{
			if (common.isPlayer)
			{
				showSpurBar = true;
				CyvaNor.Pattern.MonoSingleton<UIManager>.Instance.ShowSpur();
			}

			// The dust outlives the clip by 5 seconds, so a 2-second clip keeps it for 7 seconds.
			CyvaNor.Pattern.Manager<EffectManager>.instance.CreateEffect("vfx_Dust_002", transform, animState.length + 5f);
		}
	}

	protected override void OnAnimatorStateExit(AnimatorStateInfo animState)
	{

		if (animState.IsName("Base Layer.anim_empire_knight_sprint") || animState.IsName("Base Layer.anim_empire_knight_sprint02"))
		{
			Enumeration.ActionCode next = Enumeration.ActionCode.Aiming;
			// Objects that are not the player go to the AI aiming action.
			if (common.isPlayer == false) next = Enumeration.ActionCode.AIAiming;
			NextState(next);
		}
	}

	public override bool Changeable(IAction action)
	{
		if (base.Changeable(action) == false) return false;

		return (action is SprintAction) == false;
	}
}
