/*
 * Compares player and rival on three stats (max speed, accuracy and damage) and animates a result
 * panel for each. Awake finds a player gauge, a cursor and a rival gauge sprite under each of the
 * three panel objects, then assigns fixed stat values. Start then runs SetConflictResult, which
 * handles the three stats in turn. For each stat the absolute gap is divided by that stat's unit.
 * The cursor slides by that many units, the leading side's gauge widens by the same amount, and
 * green or red marks whether the player is ahead or behind. Equal values leave the panel
 * untouched.
 */
using UnityEngine;

public class FollowUpController : MonoBehaviour 
{
	public GameObject maxSpeed = null;
	public GameObject accuracyRate = null;
	public GameObject damage = null;
	
	public UILabel playerDamageLabel;
	public UILabel playerAccuracyLabel;
	public UILabel playerAccuracyPercentDesc;
	public UITexture playerAvatar;
	public UILabel playerLevelLabel;
	public UILabel playerMaxSpeedLabel;
	public UILabel playerName;
	
	public UILabel rivalDamageLabel;
	public UILabel rivalAccuracyLabel;
	public UILabel rivalAccuracyPercentDesc;
	public UITexture rivalAvatar;
	public UILabel rivalLevelLabel;
	public UILabel rivalMaxSpeedLabel;
	public UILabel rivalName;

	/// <summary>
	/// Divisors that turn a raw stat gap into pixels of cursor travel and gauge growth. Each must
	/// be nonzero, since int division by zero throws DivideByZeroException.
	/// </summary>
	public int speedUnit;
	public int accuracyUnit;
	public int damageUnit;

	/// <summary>
	/// Duration in seconds shared by every cursor and gauge tween.
	/// </summary>
	public float moveAnimationTime;
	
	private UISprite playerSpeedGauge = null;
	private UISprite speedCursor = null;
	private UISprite rivalSpeedGauge = null;
	
	private UISprite playerAccuracyGauge = null;
	private UISprite accuracyCursor = null;
	private UISprite rivalAccuracyGauge = null;
	
	private UISprite playerDamageGauge = null;
	private UISprite damageCursor = null;
	private UISprite rivalDamageGauge = null;

	private int playerSpeed;
	private int rivalSpeed;
	
	private int playerAccuracy;
	private int rivalAccuracy;
	
	private int playerDamage;
	private int rivalDamage;

	void Awake() 
	{
		// Each group returns early when its panel object is null. That also skips the later groups
		// and the stat assignments below, so every stat stays 0 and each comparison takes the
		// equal branch.
		if (maxSpeed == null) 
		{
			return;
		} 
		else 
		{
			// With a plain name, FindChild searches direct children only; a missing child leaves
			// that sprite field null.
			Transform playerSpeedPos = maxSpeed.transform.FindChild("player");
			if (playerSpeedPos != null) 
			{
				playerSpeedGauge = playerSpeedPos.GetComponent<UISprite>();
			} 
			else 
			{
			}
			
			Transform speedCursorPos = maxSpeed.transform.FindChild("cursor");
			if (speedCursorPos != null) 
			{
				speedCursor = speedCursorPos.GetComponent<UISprite>();
			} 
			else 
			{
			}
			
			Transform rivalSpeedPos = maxSpeed.transform.FindChild("rival");
			if (rivalSpeedPos != null) 
			{
				rivalSpeedGauge = rivalSpeedPos.GetComponent<UISprite>();
			} 
			else 
			{
			}
		}
		
		if (accuracyRate == null) 
		{
			return;
		} 
		else 
		{
			Transform playerAccuracyPos = accuracyRate.transform.FindChild("player");
			if (playerAccuracyPos != null) 
			{
				playerAccuracyGauge = playerAccuracyPos.GetComponent<UISprite>();
			} 
			else 
			{
			}
			
			Transform accuracyCursorPos = accuracyRate.transform.FindChild("cursor");
			if (accuracyCursorPos != null) 
			{
				accuracyCursor = accuracyCursorPos.GetComponent<UISprite>();
			} 
			else 
			{
			}
			
			Transform rivalAccuracyPos = accuracyRate.transform.FindChild("rival");
			if (rivalAccuracyPos != null) 
			{
				rivalAccuracyGauge = rivalAccuracyPos.GetComponent<UISprite>();
			} 
			else 
			{
			}
		}
		
		if (damage == null) 
		{
			return;
		} 
		else 
		{
			Transform playerDamagePos = damage.transform.FindChild("player");
			if (playerDamagePos != null) 
			{
				playerDamageGauge = playerDamagePos.GetComponent<UISprite>();
			} 
			else 
			{
			}
			
			Transform damageCursorPos = damage.transform.FindChild("cursor");
			if (damageCursorPos != null) 
			{
				damageCursor = damageCursorPos.GetComponent<UISprite>();
			} 
			else 
			{
			}
			
			Transform rivalDamagePos = damage.transform.FindChild("rival");
			if (rivalDamagePos != null) 
			{
				rivalDamageGauge = rivalDamagePos.GetComponent<UISprite>();
			} 
			else 
			{
			}
		}
		
		// With these values, speed and accuracy favour the player and damage favours the rival.
		playerSpeed = 999;
		rivalSpeed = 800;
		
		playerAccuracy = 98;
		rivalAccuracy = 76;
		
		playerDamage = 3599;
		rivalDamage = 3699;
	}

	void Start() 
	{
		SetConflictResult();
	}

	void Update() 
	{
	}
	
	void CalculateSpeed() 
	{
		// Worked example: |999 - 800| = 199; with speedUnit 10, integer division gives 19, so the
		// cursor moves to x = 19 and the player gauge widens by 19.
		int gap = Mathf.Abs(playerSpeed - rivalSpeed);
		if (playerSpeed < rivalSpeed) 
		{
			// When behind, only the rival's gauge grows and the cursor heads to the negative side.
			playerMaxSpeedLabel.color = Color.red;
			
			speedCursor.color = Color.red;
			CursorAnimation(gap, speedUnit, speedCursor, false);
			
			GaugeAnimation(gap, speedUnit, rivalSpeedGauge);			
		} 
		else if (playerSpeed == rivalSpeed) 
		{
		} 
		else 
		{
			playerMaxSpeedLabel.color = Color.green;
			
			speedCursor.color = Color.green;
			CursorAnimation(gap, speedUnit, speedCursor, true);
			
			GaugeAnimation(gap, speedUnit, playerSpeedGauge);
		}
	}
	
	void CalculateAccuracyRate() 
	{
		// Accuracy 98 vs 76 gives a gap of 22. The percent-sign label is recoloured along with the
		// value label so both read the same.
		int gap = Mathf.Abs(playerAccuracy - rivalAccuracy);
		if (playerAccuracy < rivalAccuracy) 
		{
			playerAccuracyLabel.color = Color.red;
			playerAccuracyPercentDesc.color = Color.red;
			
			accuracyCursor.color = Color.red;
			CursorAnimation(gap, accuracyUnit, accuracyCursor, false);
			
			GaugeAnimation(gap, accuracyUnit, rivalAccuracyGauge);
		} 
		else if (playerAccuracy == rivalAccuracy) 
		{
		} 
		else 
		{
			playerAccuracyLabel.color = Color.green;
			playerAccuracyPercentDesc.color = Color.green;
			
			accuracyCursor.color = Color.green;
			CursorAnimation(gap, accuracyUnit, accuracyCursor, true);
			
			GaugeAnimation(gap, accuracyUnit, playerAccuracyGauge);
		}
	}
	
	void CalculateDamage() 
	{
		// Damage 3599 vs 3699 is the one stat where the player trails. It takes the red branch
		// with a gap of 100: the cursor moves to a negative x and the rival gauge grows.
		int gap = Mathf.Abs(playerDamage - rivalDamage);
		if (playerDamage < rivalDamage) 
		{
			playerDamageLabel.color = Color.red;
			
			damageCursor.color = Color.red;
			CursorAnimation(gap, damageUnit, damageCursor, false);
			
			GaugeAnimation(gap, damageUnit, rivalDamageGauge);
		} 
		else if (playerDamage == rivalDamage) 
		{
		} 
		else 
		{
			playerDamageLabel.color = Color.green;
			
			damageCursor.color = Color.green;
			CursorAnimation(gap, damageUnit, damageCursor, true);
			
			GaugeAnimation(gap, damageUnit, playerDamageGauge);
		}
	}
	
	void CursorAnimation(int gap, int unit, UIWidget cursor, bool isHigher) 
	{
		// Integer division truncates, so a gap smaller than unit gives 0 and the cursor still
		// tweens, to x = 0.
		int direction = gap / unit;
		if (isHigher == false) 
		{
			direction *= -1;
		} 
		else 
		{
		}
		// TweenPosition moves the local position to the absolute target (direction, 0, 0), not by
		// an offset from where the cursor started, so y and z also end at 0.
		TweenPosition tweenPosition = TweenPosition.Begin(cursor.gameObject, moveAnimationTime, new Vector3(direction, 0f));
		tweenPosition.method = UITweener.Method.EaseOut;
	}
	
	void GaugeAnimation(int gap, int unit, UIWidget widget) 
	{
		int widthIncrease = gap / unit;
		// Raising depth draws the growing gauge above overlapping sibling sprites; each call adds
		// one more.
		widget.depth++;
		
		// The target is the width at call time plus the increase, e.g. 100 + 19 = 119 pixels.
		TweenWidth tw = TweenWidth.Begin(widget, moveAnimationTime, widget.width + widthIncrease);
		tw.method = UITweener.Method.EaseOut;
	}
	
	public void SetConflictResult() 
	{
		// Each stat works on its own panel and the three share only moveAnimationTime, so this
		// order changes nothing in the result.
		CalculateSpeed();
		CalculateAccuracyRate();
		CalculateDamage();
	}
}
