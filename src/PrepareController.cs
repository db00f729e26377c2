/*
 * Drives the pre-round display: a mode title that slides, and a round number sprite with its label
 * that are shown and then faded out. When the tracked fade ends, OnRoundFinished asks UIManager to
 * remove the prepare UI.
 */
using UnityEngine;
using System.Collections;
using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Declarations;

public class PrepareController : MonoBehaviour 
{
	public GameObject titlePrefab;
	public UISprite modeIcon;
	public UISprite roundLabel;
	public UISprite roundCount;
	public float delay;
	UIAnchor uiAnchor;

	void Awake()
	{
		// The round sprites stay hidden until a round call shows them.
		roundLabel.alpha = 0f;
		roundCount.alpha = 0f;
		if(titlePrefab != null) uiAnchor = titlePrefab.GetComponent<UIAnchor>();
	}
	
	// Use this for initialization
	void Start() 
	{
	}
	
	// Update is called once per frame
	void Update() 
	{}

	IEnumerator StartModeTitleAnim()
	{
		yield return new WaitForSeconds(delay);
		
		float curTime = 0f;
		while(curTime < 1f)
		{
			yield return null;
			
			// curTime advances by half the frame time, so the slide lasts 2 s after the initial
			// delay. Lerp clamps the last step, ending the offset at -0.50.
			curTime += Time.deltaTime * 0.5f;
			if(uiAnchor != null)
			{
				uiAnchor.relativeOffset.y = Mathf.Lerp(-0.15f, -0.50f, curTime);
			}
		}
	}
	
	public void StartMode()
	{
		// uiAnchor is the title's anchor, so the animation starts only if the title has one.
		if(uiAnchor != null)
		{
			StartCoroutine("StartModeTitleAnim");
		}
	}

	public void StartFirstRound(float delay, int round)
	{
		if(titlePrefab != null)
		{
			titlePrefab.SetActive(true);
		}

		// The sprite name is built from the round number, e.g. round 3 selects "round_3".
		roundCount.spriteName = string.Format("round_{0}", round);
		roundCount.alpha = 1f;
		roundLabel.alpha = 1f;

		// Both sprites stay fully visible for delay seconds, then fade to 0 over 0.2 s.
		TweenAlpha ta = TweenAlpha.Begin(roundCount.gameObject, 0.2f, 0f);
		ta.delay = delay;

		ta= TweenAlpha.Begin(roundLabel.gameObject, 0.2f, 0f);
		ta.delay = delay;
		// The callback hangs on the label's fade here and on the count's fade in StartRound; both
		// fades start together with the same timing.
		ta.eventReceiver = gameObject;
		ta.callWhenFinished = "OnRoundFinished";
	}
	
	public void StartRound(int round, float delay = 2f)
	{
		if(titlePrefab != null)
		{
			// Later rounds hide the title that StartFirstRound shows.
			titlePrefab.SetActive(false);
		}
		
		roundCount.spriteName = string.Format("round_{0}", round);
		roundCount.alpha = 1f;
		roundLabel.alpha = 1f;
		
		TweenAlpha ta = TweenAlpha.Begin(roundCount.gameObject, 0.2f, 0f);
		ta.delay = delay;
		TweenAlpha tal = TweenAlpha.Begin(roundLabel.gameObject, 0.2f, 0f);
		tal.delay = delay;
		ta.eventReceiver = gameObject;
		ta.callWhenFinished = "OnRoundFinished";
	}

	void OnRoundFinished()
	{
		MonoSingleton<UIManager>.Instance.DestroyPreapreRound();
	}
}
