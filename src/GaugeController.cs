/*
 * Runs a timing gauge: an arrow sweeps from -45 to +45 degrees, and the player taps to score Bad,
 * Good or Perfect by the arrow's angle. OnFadeinFinished starts the sweep once TutorialSpur.OnShow
 * calls back. Update then reads touches, judges the angle, spawns a result sprite, flashes a spark
 * and sends the arrow back toward its start. Each time the arrow returns to its start, the sweep
 * restarts with its duration divided by accelRatio. OnFadeout sets fadeOutBegine, which stops all
 * input handling in Update.
 */
using UnityEngine;
using CyvaNor.Declarations;
using CyvaNor.Message;
using CyvaNor.Pattern;
using SpurType = CyvaNor.Declarations.Enumeration.SpurType;

public class GaugeController : MonoBehaviour 
{
	public UISprite gaugeBar;
	public UISprite gaugeArrow;
	public UISprite gaugeGoodSpark;
	public UISprite gaugePerfectSpark;
	public float startSpeed;
	public float accelRatio;
	public float accelDownRatio;
	public AnimationCurve gaugeCurve;
	
	private float curSpurSec;
	private TweenRotation gaugeTr = null;
	private SpurType judge;
	private Vector2 perfectSection;
	private Vector2 goodSection;
	private float perfectSpeed;
	private float goodSpeed;
	private Vector2 spurSection;
	private bool fadeOutBegine = false;

	void Awake()
	{
		gaugeTr = null;
		// Seconds for one full sweep; startSpeed 100 gives 200 / 100 = 2 s.
		curSpurSec = 200f / startSpeed;
		judge = SpurType.None;
		// Start and end angles of the sweep, in degrees around z.
		spurSection = new Vector2(-45f, 45f);
		// Scoring windows in degrees. The Perfect window 17..25 lies inside the Good window 8..34,
		// so Perfect is tested inside the Good branch.
		perfectSection = new Vector2(17f, 25f);
		goodSection = new Vector2(8f, 34f);
		
		gaugeGoodSpark.alpha = 0f;
		gaugePerfectSpark.alpha = 0f;
		
		fadeOutBegine = false;
	}

	private GameObject spurPrefab = null;
	
	public void OnFadeout()
	{
		fadeOutBegine = true;
		Transform spur = transform.Find("spur_gauge");
		if (spur != null)
		{
			spur.GetComponent<TweenPosition>().Toggle();
		}

		// Clearing gaugeTr stops Update from reading or toggling the tween.
		gaugeTr = null;
		gameObject.Destroy(1f);
	}

	public void OnFadeOutFinished()
	{

	}
	
	public void OnFadeinFinished()
	{
		// The sweep waits for the tutorial's callback; until then gaugeTr is null and Update
		// ignores touches.
		TutorialSpur.OnShow(() =>
		{
			if(gaugeArrow != null)
			{
				// The arrow turns through its parent, which acts as the pivot. It is snapped to
				// -45 degrees before tweening to +45.
				gaugeArrow.transform.parent.rotation = Quaternion.Euler(new Vector3(
					0f,
					0f,
					spurSection.x));
				gaugeTr = TweenRotation.Begin(gaugeArrow.transform.parent.gameObject, 
				                              curSpurSec,
				                              Quaternion.Euler(new Vector3(0, 0, spurSection.y)));
				if(gaugeTr != null)
				{
					if(gaugeCurve != null)
					{
						gaugeTr.animationCurve = gaugeCurve;
					}
				}
			}
		});
	}

	// Use this for initialization
	void Start() 
	{
		perfectSpeed = 200f;
		goodSpeed = 100f;
	}

	void OnEnable()
	{
		// Loaded once per enable; SetGaugeInfo uses it as the template for the result sprite.
		if(spurPrefab == null)
			spurPrefab = AssetManager.instance.GetAsset<GameObject>("prefabs/ui/battle/controller/ui_battle_spur_image");
	}
	
	void OnDisable()
	{
		if(spurPrefab != null)
		{
			spurPrefab = null;
		}
	}
	
	// Update is called once per frame
	void Update() 
	{
		if(fadeOutBegine)
			return;
		
		if(gaugeTr != null)
		{
			if(InputManager.GetTouchStatus(0) == TouchState.TOUCH_STATE_BEGAN)
			{
				// eulerAngles.z lies in [0, 360), so negative angles read as 315..360 and always
				// fall outside 8..34, scoring Bad. A tap at 20 degrees scores Perfect and one at
				// 30 scores Good.
				judge = GetSpurJudge(gaugeTr.value.eulerAngles.z);
				SetGaugeInfo(judge);
				HitSpark(gaugeTr.value.eulerAngles.z);
				//toggle
				gaugeTr.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
				gaugeTr.duration = curSpurSec * (gaugeTr.tweenFactor * (1/accelDownRatio));
				gaugeTr.delay = 0f;
				gaugeTr.Toggle();

				AudioManager.instance.Play2DAudio((int)AudioEffect.CLICK, 0f);
			}

			//loop
			if(gaugeTr.tweenFactor <= 0f)
			{
				// tweenFactor reaches 0 once the arrow is back at -45. Each lap divides curSpurSec
				// by accelRatio, so 1.25 turns 2 s into 1.6 s, and the original curve is restored
				// before sweeping forward again.
				curSpurSec *= (1/accelRatio);
				gaugeTr.animationCurve = gaugeCurve;
				gaugeTr.duration = curSpurSec;
				gaugeTr.delay = 0f;
				gaugeTr.Toggle();
			}
		}
	}
	
	/// <summary>
	/// Bounds are inclusive, so 8 and 34 score Good and 17 and 25 score Perfect. None is only the
	/// starting value and is never returned.
	/// </summary>
	SpurType GetSpurJudge(float angle)
	{
		SpurType judge = SpurType.None;
		if(angle >= goodSection.x && angle <= goodSection.y)
		{
			//good
			if(angle >= perfectSection.x && angle <= perfectSection.y)
			{
				//perfect
				judge = SpurType.Perfect;
			}
			else
			{
				//good
				judge = SpurType.Good;
			}
		}
		else
		{
			//bad
			judge = SpurType.Bad;
		}
		
		return judge;
	}
	
	void SetGaugeInfo(SpurType judge)
	{
		// The result sprite is created at the prefab's own local position and rotation; its scale
		// is copied separately.
		GameObject spur = NGUITools.AddChild(gameObject, spurPrefab, spurPrefab.transform.localPosition, spurPrefab.transform.localRotation);
		spur.transform.localScale = spurPrefab.transform.localScale;
		if(spur != null)
		{
			UISprite spr = spur.GetComponent<UISprite>();
			switch(judge)
			{
			case SpurType.Bad:
				spr.spriteName = "bad";
				break;
			case SpurType.Good:
				spr.spriteName = "good";
				break;
			case SpurType.Perfect:
				spr.spriteName = "perfect";
				break;
			}
			// Resizes the sprite to the chosen image's native size, since the three images may
			// differ.
			spr.MakePixelPerfect();
			// Other listeners learn the judgement through a SprintSpur message.
			MessageHandler.SendMessage(new SprintSpur(){type = judge});

			spur.Destroy(2f);
		}
	}
	
	void SetSpurInfo(GameObject spur, SpurType judge)
	{
		string name = string.Empty;
		string subName = string.Empty;
		
		switch(judge)
		{
		case SpurType.Bad:
			name = "Bad";
			subName = string.Empty; 
			break;
		case SpurType.Good:
			name = "Good!";
			subName = "+ " + goodSpeed + " km/s";
			break;
		case SpurType.Perfect:
			name = "Perfect!";
			subName = "+ " + perfectSpeed + " km/s";
			break;
		case SpurType.None:
			break;
		}
		
		UILabel spurName = spur.GetComponent<UILabel>();
		spurName.text = name;
		MessageHandler.SendMessage(new SprintSpur(){type = judge});
	}
	

	void SetTweening(GameObject spur)
	{
		iTween.MoveTo(spur, iTween.Hash("position", new Vector3(50f, 70f, 0f),
		                                "time", 0.4f,
		                                "islocal", true,
		                                "oncompletetarget", gameObject,
		                                "oncomplete", "OnSpurTweeningFinished",
		                                "oncompleteparams", spur));

		TweenAlpha ta_spur = UITweener.Begin<TweenAlpha>(spur, 0.2f);
		ta_spur.to = 1f;
	}

	void HitSpark(float angle)
	{
		// Uses the same windows as GetSpurJudge: Perfect and Good each flash their own spark, and
		// Bad shows none.
		if(angle >= goodSection.x && angle <= goodSection.y)
		{
			//good
			if(angle >= perfectSection.x && angle <= perfectSection.y)
			{
				//perfect
				TweenAlpha ta_perfect = UITweener.Begin<TweenAlpha>(gaugePerfectSpark.gameObject, 0.1f);
				if(ta_perfect != null)
				{
					ta_perfect.to = 1f;
					// When the 0.1 s fade-in ends, NGUI calls the named method on this object,
					// which fades the spark back out.
					ta_perfect.eventReceiver = gameObject;
					ta_perfect.callWhenFinished = "OnPerfectSparkFinished";
				}
				else
				{
				}
			}
			else
			{
				//good
				TweenAlpha ta_good = UITweener.Begin<TweenAlpha>(gaugeGoodSpark.gameObject, 0.1f);
				if(ta_good != null)
				{
					ta_good.to = 1f;
					ta_good.eventReceiver = gameObject;
					ta_good.callWhenFinished = "OnGoodSparkFinished";
				}
				else
				{
				}
			}
		}
		else
		{
			//bad
		}
	}
	
	void OnSpurTweeningFinished(GameObject obj)
	{
		iTween.MoveTo(obj, iTween.Hash("position", new Vector3(50f, 80f, 0),
		                               "time", 0.3f,
		                               "delay", 0.6f,
		                               "islocal", true));
		
		TweenAlpha ta_spur = UITweener.Begin<TweenAlpha>(obj, 0.2f);
		if(ta_spur != null)
		{
			ta_spur.to = 0f;
			ta_spur.delay = 0.6f;
		}
		else
		{
		}
	}
	
	/// <summary>
	/// Fade-out half of the Good spark flash; OnPerfectSparkFinished does the same for Perfect.
	/// </summary>
	void OnGoodSparkFinished()
	{
		TweenAlpha ta_good_off = UITweener.Begin<TweenAlpha>(gaugeGoodSpark.gameObject, 0.1f);
		if(ta_good_off != null)
		{
			ta_good_off.to = 0f;
		}
		else
		{
		}
	}
	
	void OnPerfectSparkFinished()
	{
		TweenAlpha ta_perfect_off = UITweener.Begin<TweenAlpha>(gaugePerfectSpark.gameObject, 0.1f);
		if(ta_perfect_off != null)
		{
			ta_perfect_off.to = 0f;
		}
		else
		{
		}
	}
}
