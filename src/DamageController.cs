/*
 * Shows one floating damage number with an optional critical sprite, then fades and scales each
 * visible part and destroys the object once a fade ends. Callers set the critical flag with
 * SetCritical first, because SetDamage reads it to pick the label colour, and SetDamage starts the
 * tweens.
 */
using UnityEngine;

using CyvaNor.Pattern;
using CyvaNor.Declarations;
using Enumeration = CyvaNor.Declarations.Enumeration;

public class DamageController : MonoBehaviour 
{
	public UISprite  criticalSpr;
	public UILabel   damageLabel;

	private bool     isCritical;
	private float	 labelDelay;

	private Ability  playerAbility;
	private Ability  rivalAbility;

	private void Awake()
	{
		isCritical = false;
		labelDelay = 1.5f;

		var playerObject = SceneManager.instance.PlayerObject;
		if(null != playerObject)
			playerAbility = playerObject.GetComponent<Ability>();

		var rivalObject  = SceneManager.instance.RivalObject;
		if(null == rivalObject)
			return;

		rivalAbility  = rivalObject.GetComponent<Ability>();
	}

	// Use this for initialization
	private void Start () 
	{	
	}
	
	// Update is called once per frame
	private void Update () 
	{
	}

	/// <summary>
	/// Each fade waits labelDelay (1.5 s) and then takes 1 s to reach zero alpha. Each scale pop
	/// from 1.5x starts at once and lasts 1 s. The finish callbacks are one-shot, and the first one
	/// to fire destroys the object through ObjectFactory.
	/// </summary>
	private void StartTweening()
	{
		if (criticalSpr != null)
		{
			var tweenAlpha    = TweenAlpha.Begin(criticalSpr.gameObject, 1.0f, 0.0f);
			tweenAlpha.delay  = labelDelay;
			EventDelegate.Add(tweenAlpha.onFinished, OnTweeningFinished, true);

			iTween.ScaleFrom(criticalSpr.gameObject, iTween.Hash("x", 1.5f, "y", 1.5f, "time", 1.0f, "easetype", iTween.EaseType.easeOutElastic));
		}

		if (damageLabel != null)
		{
			var tweenAlpha   = TweenAlpha.Begin(damageLabel.gameObject, 1.0f, 0.0f);
			tweenAlpha.delay = labelDelay;
			EventDelegate.Add(tweenAlpha.onFinished, OnTweeningFinished, true);

			iTween.ScaleFrom(damageLabel.gameObject, iTween.Hash("x", 1.5f, "y", 1.5f, "time", 1.0f, "easetype", iTween.EaseType.easeOutElastic));
		}
	}	

	private void OnTweeningFinished()
	{
		ObjectFactory.Instance.Destroy(gameObject);
	}

	public void SetCritical(bool isCritical)
	{
		this.isCritical = isCritical;

		if(null != criticalSpr)
			criticalSpr.gameObject.SetActive(isCritical);
		else
			return;
	}

	public void SetDamage(float damage)
	{
		if(null != damageLabel)
		{
			// A damage of exactly zero shows UI string 1200 in red if the table has it; otherwise
			// the label text is left as it is.
			if (damage.Equals(0.0f))
			{
				if (StringTable.Instance.ContainsKey(Enumeration.StringType.UI, 1200))
				{
					damageLabel.text   = StringTable.Instance.GetString(Enumeration.StringType.UI, 1200);
					damageLabel.color  = new Color(0.94f, 0.0f, 0.0f, 0.64f);
				}		
			}
			else
			{
				damageLabel.text = damage.ToString();
				if (isCritical == true)                
					damageLabel.color  = new Color(0.94f, 0.0f, 0.0f, 0.64f);
				else
					damageLabel.color  = new Color(0.94f, 0.94f, 0.94f, 0.64f);
			}
		}
		else
			return;

		StartTweening();
	}
}
