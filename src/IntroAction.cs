/*
 * Intro animation state whose end hands control on: when the intro clip exits, the object goes to
 * Idle and a message is posted. For the player, this waits until the boost tutorial popup calls
 * back and then posts BattleCountdown. For any other object, it happens at once and posts
 * IntroBegine, which BattleGameState uses to start the player's intro.
 */
using UnityEngine;

using CyvaNor.Declarations;
using Enumeration = CyvaNor.Declarations.Enumeration;
using CyvaNor.Helper;
using CyvaNor.Message;
/// <summary>
/// 인트로 애니메이션
/// </summary>
public class IntroAction : ActionState
{
	private float animTime = 0.0f;
	public IntroAction()
	{
	}

	public override bool OnEnter()
	{
		if (base.OnEnter() == false) return false;

		action.SetActionStateParam(Enumeration.ActionCode.Intro);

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

		return true;
	}

	protected override void OnAnimatorStateExit(AnimatorStateInfo animState)
	{
		if (animState.IsName("Base Layer.anim_empire_knight_intro"))
		{
			if (common.isPlayer)
			{
				// Idle and the countdown wait for the tutorial callback, so the countdown cannot
				// begin while the popup is open.
				TutorialBoost.OnShow(() =>
				{
					NextState(Enumeration.ActionCode.Idle);
					MessageHandler.PostMessage(new BattleCountdown() { startTime = Time.time });
				});
			}
			else
			{
                NextState(Enumeration.ActionCode.Idle);
				MessageHandler.PostMessage(new IntroBegine() { startTime = Time.time });
			}
		}
	}

	protected override void OnAnimatorStateTransition(AnimatorTransitionInfo transState)
	{
	}

	public override bool Changeable(IAction action)
	{
		if (base.Changeable(action) == false) return false;

		// A change into another IntroAction is refused, so a repeated Intro request does not
		// restart the clip.
		return (action is IntroAction) == false;
	}
}
