/*
 * Runs the pre-match intro. Start schedules entry tweens for the explanation panel, swords and
 * shield, and Update drives a state machine from None through Three, Two, One and Go to End.
 * SetReadyEffect advances at most one state per frame, and Update resets the timer whenever the
 * state changed, so each step measures its own wait. Count text comes from the string table, with
 * plain digits as a fallback, and a sound plays with each count. At Go the intro graphics are
 * removed and the go label is shown, while SetPerfect and SetBoost set the judgement label from
 * outside.
 */
using UnityEngine;

public class ReadyController : MonoBehaviour
{
	public UISprite        explain_bg;
	public UILabel         explain_text;
	public UISprite        leftSword;
	public UISprite        rightSword;
	public UISprite        shield;
	public UILabel         countLabel;
	public UILabel         goLabel;
	public UILabel         judgeLabel;
	/// <summary>
	/// Seconds before the entry tweens begin. The countdown also waits this long in the None state,
	/// and the right sword and shield tweens start one and two seconds after it.
	/// </summary>
	public float           tweenStartDelay;

	private ReadyState     prevState = ReadyState.None;
	private ReadyState     curState = ReadyState.None;
	/// <summary>
	/// Seconds spent in the current state. Update adds each frame's delta and zeroes it on the
	/// frame after a state change, so each one-second wait counts from the start of its own step.
	/// </summary>
	private float          dTime;
	
	void Awake()
	{
		curState = prevState = ReadyState.None;
		dTime = 0;
	}
	
	void Start()
	{
		//	Setting Tween Animation.
		iTween.MoveFrom(explain_bg.gameObject, iTween.Hash("y",-150f, "time",0.2f, "islocal",true, "delay",tweenStartDelay, "easetype",iTween.EaseType.linear));
		iTween.MoveFrom(explain_text.gameObject, iTween.Hash("y",-150f, "time",0.2f, "islocal",true, "delay",tweenStartDelay, "easetype",iTween.EaseType.linear));
		
		iTween.MoveFrom(leftSword.gameObject, iTween.Hash("x",-130f, "y",240f, "time",0.5f, "islocal",true, "delay",tweenStartDelay, "easetype",iTween.EaseType.easeInOutElastic));
		iTween.MoveFrom(rightSword.gameObject, iTween.Hash("x",130f, "y",240f, "time",0.5f, "islocal",true, "delay",tweenStartDelay+1, "easetype",iTween.EaseType.easeInOutElastic));

		iTween.ScaleFrom(shield.gameObject, iTween.Hash("x",4f, "y",4f, "time",0.5f, "delay",tweenStartDelay+2, "easetype",iTween.EaseType.easeInOutQuint));
		TweenAlpha.Begin (shield.gameObject, 0.5f, 1.0f).delay = tweenStartDelay+2;
	}
	
	void Update()
	{
		dTime += Time.deltaTime;
		SetReadyEffect(curState);
		// Checked after SetReadyEffect so that a transition made this frame resets the timer.
		// Without the reset, every later state would see time already elapsed and fire at once.
		if(prevState.Equals(curState) == false)
		{
			dTime = 0;
			prevState = curState;
		}
	}

	//	Set effect judgment label.
	public void SetPerfect (CyvaNor.Declarations.Enumeration.BoosterType type)
	{
		judgeLabel.alpha = 1.0f;
		// Any type other than Perfect, not only a good result, gets the second string.
		if(type == CyvaNor.Declarations.Enumeration.BoosterType.Perfect)
		{
            judgeLabel.text = CyvaNor.Pattern.Singleton<StringTable>.Instance.GetString(CyvaNor.Declarations.Enumeration.StringType.UI, 905);
		}
		else
		{
            judgeLabel.text = CyvaNor.Pattern.Singleton<StringTable>.Instance.GetString(CyvaNor.Declarations.Enumeration.StringType.UI, 906);
		}
	}

	//	현재 부스터 타입에 따른 메시지를 적용시켜준다.
	public void SetBoost(CyvaNor.Declarations.Enumeration.SpurType type)
	{
		// Values not listed leave the label as it is. Bad only hides the label and keeps its old
		// text.
		switch(type)
		{
			//	최상
			case CyvaNor.Declarations.Enumeration.SpurType.Perfect:
				judgeLabel.alpha = 1.0f;
                judgeLabel.text = CyvaNor.Pattern.Singleton<StringTable>.Instance.GetString(CyvaNor.Declarations.Enumeration.StringType.UI, 905);
				break;
			//	좋아요
			case CyvaNor.Declarations.Enumeration.SpurType.Good:
				judgeLabel.alpha = 1.0f;
                judgeLabel.text = CyvaNor.Pattern.Singleton<StringTable>.Instance.GetString(CyvaNor.Declarations.Enumeration.StringType.UI, 906);
				break;
			//	부스터 없음
			case CyvaNor.Declarations.Enumeration.SpurType.Bad:
				judgeLabel.alpha = 0.0f;
				break;
		}
	}

	private void SetReadyEffect(ReadyState state)
	{
		switch(state)
		{
		case ReadyState.None:
			// With tweenStartDelay 2, the count appears near 2 s, changes to the next count at
			// about 3 s and the last at about 4 s, switches to the go label near 5 s, and the go
			// label is hidden near 6 s.
			if(dTime >= tweenStartDelay)
			{
				curState = ReadyState.Three;
				countLabel.alpha = 1.0f;
			}
			break;
		case ReadyState.Three:	
            // Three lasts one frame only. It writes the first count, falling back to a digit when
            // the table lacks the key, and moves straight on, so its sound plays as the label
            // appears.
            if(CyvaNor.Pattern.Singleton<StringTable>.Instance.ContainsKey(CyvaNor.Declarations.Enumeration.StringType.UI, 901))
            {
                countLabel.text = CyvaNor.Pattern.Singleton<StringTable>.Instance.GetString(CyvaNor.Declarations.Enumeration.StringType.UI, 901);
            }
            else
            {
				countLabel.text = "3";
            }
			curState = ReadyState.Two;
			AudioManager.instance.Play2DAudio(204, 0f);
			break;
		case ReadyState.Two:
			if(dTime >= 1.0f)
			{
                if(CyvaNor.Pattern.Singleton<StringTable>.Instance.ContainsKey(CyvaNor.Declarations.Enumeration.StringType.UI, 902))
                {
                    countLabel.text = CyvaNor.Pattern.Singleton<StringTable>.Instance.GetString(CyvaNor.Declarations.Enumeration.StringType.UI, 902);
                }
                else
                {
					countLabel.text = "2";
                }
				curState = ReadyState.One;
				AudioManager.instance.Play2DAudio(204, 0f);
			}
			break;
		case ReadyState.One:
			if(dTime >= 1.0f)
			{
                if(CyvaNor.Pattern.Singleton<StringTable>.Instance.ContainsKey(CyvaNor.Declarations.Enumeration.StringType.UI, 903))
                {
                    countLabel.text = CyvaNor.Pattern.Singleton<StringTable>.Instance.GetString(CyvaNor.Declarations.Enumeration.StringType.UI, 903);
                }
                else
                {
					countLabel.text = "1";
                }
				curState = ReadyState.Go;
				AudioManager.instance.Play2DAudio(204, 0f);
			}	
			break;
		case ReadyState.Go:
			if(dTime >= 1.0f)
			{

				// The count label fades out in 0.05 s while the go label fades in and scales to
				// full size.
				if(countLabel != null)
					TweenAlpha.Begin(countLabel.gameObject, 0.05f, 0.0f);

				if(goLabel != null)
				{
					TweenAlpha.Begin(goLabel.gameObject, 0.05f, 1.0f);
					TweenScale.Begin(goLabel.gameObject, 0.02f, Vector3.one).method = UITweener.Method.EaseIn;
				}

				//	Hide Explain label
				iTween.MoveTo(explain_bg.gameObject, iTween.Hash("y",-150f, "time",0.2f, "islocal",true, "easetype",iTween.EaseType.linear));
				TweenAlpha.Begin(explain_bg.gameObject, 0.2f, 0.0f);
				iTween.MoveTo(explain_text.gameObject, iTween.Hash("y",-150f, "time",0.2f, "islocal",true, "easetype",iTween.EaseType.linear));
				TweenAlpha.Begin(explain_text.gameObject, 0.2f, 0.0f);

				if(leftSword != null)
					leftSword.gameObject.SetActive(false);

				if(rightSword != null)
					rightSword.gameObject.SetActive(false);

				if(shield != null)
					shield.gameObject.SetActive(false);

				curState = ReadyState.End;
			}
			break;
		case ReadyState.End:
			// End is the final state and stays active. Once a second has passed, it deactivates
			// the go label on every frame.
			if(dTime >= 1.0f && goLabel != null)
				goLabel.gameObject.SetActive(false);
			break;
		}
	}
	
	public enum ReadyState {
		None,
		Three,
		Two,
		One,
		Go,
		End
	}
}
