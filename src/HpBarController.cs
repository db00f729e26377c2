/*
 * Shows HP bars for player and rival, each with a remain bar that jumps at once and a damage bar
 * that trails down to it. Awake reads nicknames and HP from the Common and Ability components on
 * the scene's player and rival objects, and finds the hp_player and hp_rival children. Start fades
 * those children in. SetAttack and SetDamage take a new HP value, set the matching remain bar and
 * start a coroutine that eases the damage bar down to it.
 */
using UnityEngine;
using System.Collections;
using CyvaNor.Pattern;
using CyvaNor.Helper;

public class HpBarController : MonoBehaviour 
{
	public UISprite rivalDamageBar;
	public UISprite rivalRemainBar;
	public UILabel rivalName;
	public UILabel rivalHpLabel;
	
	public UISprite playerDamageBar;
	public UISprite playerRemainBar;
	public UILabel playerName;
	public UILabel playerHpLabel;

	public AnimationCurve hpCurve;
	public float effectTime;
	
	public float hpAlpha;
	public float delay;
	
	Common playerInfo;
	Common rivalInfo;
	Ability playerAbility;
	Ability rivalAbility;
	
	GameObject playerHpObject;
	GameObject rivalHpObject;

	//hp
	float playerMaxHp;	
	float rivalMaxHp;
	
	float rivalHp;
	float playerHp;
	
	void Awake()
	{
		//player
		GameObject playerSource = SceneManager.instance.PlayerObject;
		if(playerSource == null)
		{
		}
		else
		{
			playerInfo = playerSource.GetComponent<Common>();
			
			if(playerInfo == null)
			{
			}
			else
			{
				playerName.text = playerInfo.NickName;
			}


			//ability
			playerAbility = playerSource.GetComponent<Ability>();
			if(playerAbility == null)
			{
				// Returning here also skips the rival setup and the child lookup. Start then
				// throws on null HP objects.
				return;
			}
			else
			{
				playerMaxHp = playerAbility.MaxHp;
				playerHp = playerAbility.CurHp;
			}
		}


		//rival
		GameObject rivalSource = SceneManager.instance.RivalObject;
		if(rivalSource == null)
		{
		}
		else
		{
			rivalInfo = rivalSource.GetComponent<Common>();
			if(rivalInfo == null)
			{
			}
			else
			{
				rivalName.text = rivalInfo.NickName;
			}

			//ability
			rivalAbility = rivalSource.GetComponent<Ability>();
			if(rivalAbility == null)
			{
				return;
			}
			else
			{
				rivalMaxHp = rivalAbility.MaxHp;
				rivalHp = rivalAbility.CurHp;
			}
		}

		//child

		rivalHpObject = ObjectUtil.FindChildObject(gameObject, "hp_rival");
		playerHpObject = ObjectUtil.FindChildObject(gameObject, "hp_player");
		if(rivalHpObject == null || playerHpObject == null)
		{
			return;
		}
	}
	
	// Use this for initialization
	void Start() 
	{
		// Name and HP text fade to full opacity, and every other child fades only to hpAlpha. All
		// fades take 1.5 s and begin after delay.
		for(int i = 0; i < rivalHpObject.transform.childCount; i++)
		{
			float alpha = 0f;

			GameObject child = rivalHpObject.transform.GetChild(i).gameObject;
			if(child.name.Equals("name") || child.name.Equals("hp_label"))
			{
				alpha = 1f;
			}
			else
			{
				alpha = hpAlpha;
			}

			TweenAlpha.Begin(child, 1.5f, alpha).delay = delay;
		}

		for(int i = 0; i < playerHpObject.transform.childCount; i++)
		{
			float alpha = 0f;
			
			GameObject child = playerHpObject.transform.GetChild(i).gameObject;
			if(child.name.Equals("name") || child.name.Equals("hp_label"))
			{
				alpha = 1f;
			}
			else
			{
				alpha = hpAlpha;
			}
			
			TweenAlpha.Begin(child, 1.5f, alpha).delay = delay;
		}
	}
	
	// Update is called once per frame
	void Update() 
	{}

	public void SetAttack(float curHp)
	{
		// fillAmount is the fraction of HP left: 300 of 1200 gives 0.25.
		rivalRemainBar.fillAmount = curHp / rivalMaxHp;
		// The coroutine is started by name, so the string must match the method name exactly. This
		// one animates the rival's damage bar.
		StartCoroutine("PlayerDamageEffect");
	}
	
	public void SetDamage(float curHp)
	{
		playerRemainBar.fillAmount = curHp / playerMaxHp;
		// This coroutine animates the player's damage bar.
		StartCoroutine("rivalDamageEffect");
	}

	void SetPlayerHpLabel(float remain)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append(remain);
		sb.Append("/");
		sb.Append(playerHp);
		playerHpLabel.text = sb.ToString();
	}
	
	void SetRivalHpLabel(float remain)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append(remain);
		sb.Append("/");
		sb.Append(rivalHp);
		rivalHpLabel.text = sb.ToString();
	}

	IEnumerator PlayerDamageEffect()
	{
		float startAmount = rivalDamageBar.fillAmount;
		float evalTime = 0f;
		// The loop ends once the damage bar reaches the remain bar. If hpCurve never reaches 1,
		// the bar stays above it and the coroutine keeps running.
		while(rivalDamageBar.fillAmount > rivalRemainBar.fillAmount)
		{
			yield return null;
			// evalTime runs from 0 to 1 over effectTime seconds; with effectTime 0.5, each second
			// adds 2. The Lerp target is reread each frame, so a later hit that lowers the remain
			// bar still pulls the damage bar down with it.
			evalTime += Time.deltaTime * (1f / effectTime);
			float curveEval = hpCurve.Evaluate(evalTime);
			rivalDamageBar.fillAmount = Mathf.Lerp(startAmount, rivalRemainBar.fillAmount, curveEval);
		}
	}

	IEnumerator rivalDamageEffect()
	{
		// Mirror of PlayerDamageEffect, driving the player's bars.
		float startAmount = playerDamageBar.fillAmount;
		float evalTime = 0f;
		while(playerDamageBar.fillAmount > playerRemainBar.fillAmount)
		{
			yield return null;
			evalTime += Time.deltaTime * (1f / effectTime);
			float curveEval = hpCurve.Evaluate(evalTime);
			playerDamageBar.fillAmount = Mathf.Lerp(startAmount, playerRemainBar.fillAmount, curveEval);
		}
	}
}
