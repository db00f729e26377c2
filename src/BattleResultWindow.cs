/*
 * Fills an end-of-battle result screen from the player and rival objects held by SceneManager,
 * then counts up a gold total. Start uses the player's battle state to pick which fighter goes on
 * the winner bar and which on the loser bar. It also sets the labels and the experience bar, and
 * calls SetBonusGold, which fills the gold labels and stores their sum in totalBonusGold for
 * Update to animate. The click handlers leave the screen by sending a SelectStage message or by
 * opening the equipment UI.
 */
using UnityEngine;

using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Declarations;
using CyvaNor.Declarations.ClassDefine;

using Enum    = CyvaNor.Declarations.Enumeration;

public class BattleResultWindow : MonoBehaviour
{
	public UISprite         titleSprite;

	public UILabel          winCount;
	public UILabel          winLabel;
	public UILabel          challengeCount;

	public GameObject       challengeObject;

	public GameObject       winnerBar;
	public GameObject       loserBar;

	public UIProgressBarEx  expBar;
	public UILabel          gameScore;

	public UILabel          battlePrize;
	public UILabel          perfectStart;
	public UILabel          perfectShifts;
	public UILabel          prefectHit;
	public UILabel          winningBonus;
	public UILabel          totalBonus;

	private float           totalBonusGold;
	private float           totalBonusAnim;
	private float           totalBonusCount;
	public AnimationCurve   totalBonusCurve;

	private void Update()
	{
		// Progress grows by 0.35 per second, so the count-up lasts about 2.9 seconds;
		// totalBonusGold times the curve value is truncated to an int for display.
		if (totalBonusAnim <= 1.0f)
		{
			totalBonusAnim += Time.deltaTime * 0.35f;
			totalBonusCount = totalBonusGold * totalBonusCurve.Evaluate(totalBonusAnim);
			totalBonus.SetLabelText((int)totalBonusCount);
		}
	}

	void Start()
	{
		GameObject playerObject = SceneManager.instance.PlayerObject;
		GameObject rivalObject  = SceneManager.instance.RivalObject;

		var playerInfo = playerObject.GetComponent<Common>();
		var rivalInfo  = rivalObject.GetComponent<Common>();
		var rivalData  = NpcTable.instance[rivalInfo.DocIndex];

		// Victory puts the player on the winner bar; any other state puts the rival there and
		// switches the title to the defeat sprite.
		if (playerInfo.battleScore.state == Enum.BattleState.Victory)
		{
			// Practice hides the win count, its label and the challenge object.
			if (SceneManager.instance.LoadMode == Enum.ModeType.Practice)
			{
				if (null != winCount)
					winCount.gameObject.SetActive(false);
				if (null != winLabel)
					winLabel.gameObject.SetActive(false);

				if (null != challengeObject)
					challengeObject.SetActive(false);
			}
			else
			{
				if (null != winCount)
					winCount.gameObject.SetActive(true);
				if (null != winLabel)
					winLabel.gameObject.SetActive(true);			

				winCount.SetLabelText(playerInfo.WinCount);
			}
			SetDamageBar(playerObject ,winnerBar);			
			SetDamageBar(rivalObject  ,loserBar);
		}
		else
		{
			if (null != titleSprite)
				titleSprite.spriteName = "defeat_big";
			if (null != winCount)
				winCount.gameObject.SetActive(false);
			if (null != winLabel)
				winLabel.gameObject.SetActive(false);

			SetDamageBar(rivalObject  ,winnerBar);			
			SetDamageBar(playerObject ,loserBar);
		}
		
		// Shows the next win number, e.g. WinCount 3 shows 4.
		challengeCount.SetLabelText(playerInfo.WinCount + 1);
		gameScore.SetLabelText(playerInfo.battleScore.totalScore);		

		///////////////////////
		// Set Exp Bar
		if (null != expBar)
		{
			var playerAbility = playerObject.GetComponent<Ability>();
			var playerLevel   = LevelTable.instance[playerInfo.Level];

			expBar.mAmount		 = playerLevel.lvExp;
			expBar.mCompLerpPow  = 0.5f;
			expBar.mValueLerpPow = 1.0f;
			expBar.mCompDalta    = 0.0f;
			// Both fields get CurExp over the current level's lvExp, e.g. 300 of 1200 gives 0.25;
			// zero or less gives 0.
			if (playerAbility.CurExp > 0)
			{
				expBar.value       = playerAbility.CurExp / expBar.mAmount;
				expBar.comparison  = playerAbility.CurExp / expBar.mAmount;
			}
			else 
			{
				expBar.value      = 0.0f;
				expBar.comparison = 0.0f;
			}
			expBar.gameObject.SetActive(true);
		}

		///////////////////////
		// Battle Prize Gold
		SetBonusGold(rivalData.getExp);

		AudioManager.instance.Play2DAudio(203, 0.0f);
	}	

	/// <summary>
	/// Practice pays a tenth of exp on victory and nothing else. Other modes pay exp in full on
	/// victory, plus a win bonus of battleGold plus 10% of it per win, counting at least one win.
	/// For example, exp 200 with WinCount 3 gives 200 and 200 + 60 = 260. In non-practice modes the
	/// perfect counts add 20, 5 and 25 gold each, win or lose.
	/// </summary>
	private void SetBonusGold(int exp)
	{
		GameObject playerObject = SceneManager.instance.PlayerObject;

		var playerInfo  = playerObject.GetComponent<Common>();
		var playerAbil  = playerObject.GetComponent<Ability>();
		var playerAim   = playerObject.GetComponent<AimControl>();
		var playerInven = playerObject.GetComponent<Inventory>();

		int battleGold = 0;
		int winBonus = 0;
		int perfectStartBonus = 0;
		int perfectSpurBonus = 0;
		int perfectHitBonus  = 0;

		if (SceneManager.instance.LoadMode == Enum.ModeType.Practice)
		{
			if (playerInfo.battleScore.state == Enum.BattleState.Victory)
			{
				battleGold = (int)(0.1f * exp);
			}
		}
		else
		{
			if (playerInfo.battleScore.state == Enum.BattleState.Victory)
			{
				battleGold = (int)(1.0f * exp);
				var winningBonusGold = 0.1f * Mathf.Max(playerInfo.WinCount, 1) * battleGold;
				winBonus = battleGold + (int)winningBonusGold;
			}

			perfectStartBonus  = ( playerAbil.boostPerfectCount * 20);
			perfectSpurBonus = ( playerAbil.spurPerfectCount  * 5);
			perfectHitBonus   = ( playerAim.aimPerfectCount    * 25);
		}

		

		battlePrize.SetLabelText(battleGold);
		winningBonus.SetLabelText(winBonus);
		perfectStart.SetLabelText(perfectStartBonus);
		perfectShifts.SetLabelText(perfectSpurBonus);
		prefectHit.SetLabelText(perfectHitBonus);

		// winBonus already contains battleGold, so the example above sums to 460 without perfects;
		// the label starts at 0 and Update counts up to this value.
		totalBonusGold = battleGold + winBonus + perfectStartBonus + perfectSpurBonus + perfectHitBonus;
		totalBonus.SetLabelText(0);
	}

	/// <summary>
	/// Writes one fighter's nickname and score to the bar's 'nick_label' and 'damage_bar' children.
	/// The bar's full amount is move speed plus attack damage, and the score is clamped to it. A
	/// score of 150 against an amount of 100 fills the bar, and a score of 0 or less leaves it
	/// empty.
	/// </summary>
	private void SetDamageBar(GameObject userObejct, GameObject barObject)
	{
		var userInfo = userObejct.GetComponent<Common>();

		// Set Name Label
		var nickLabel = barObject.GetComponentFromFindChild<UILabel>("nick_label");
		if (null != nickLabel)
			nickLabel.text = userInfo.NickName;

		var damageBar   = barObject.GetComponentFromFindChild<UIProgressBarEx>("damage_bar");
		if (null != damageBar)
		{
			var ab = userObejct.GetComponent<Ability>();
			
			damageBar.mAmount		 = ab.TotalMoveSpeed + ab.TotalAtkDamage;
			damageBar.mCompLerpPow   = 0.5f;
			damageBar.mValueLerpPow  = 1.0f;
			damageBar.mCompDalta     = 0.0f;

			float curDamage = Mathf.Min(userInfo.battleScore.totalScore, damageBar.mAmount);
			if (curDamage > 0.0f)
			{
				damageBar.value       = curDamage / damageBar.mAmount;
				damageBar.comparison  = curDamage / damageBar.mAmount;
			}
			else 
			{
				damageBar.value      = 0.0f;
				damageBar.comparison = 0.0f;
			}
			damageBar.gameObject.SetActive(true);		
		}

	}

	/// <summary>
	/// Requests the waiting room in HeroBattle mode; OnExitClick differs only in requesting the
	/// lobby.
	/// </summary>
	public void OnChallengeClick()
	{
		var selectStage = new SelectStage();
		selectStage.stage = Enum.SceneType.WaitingRoom;
		selectStage.mode  = Enum.ModeType.HeroBattle;
		MessageHandler.SendMessage(selectStage);
		
		AudioManager.instance.Play2DAudio(200, 0.0f);
	}

	/// <summary>
	/// Fades to black over 0.5 s, hides the result UI and opens the equipment UI instead of
	/// changing scene.
	/// </summary>
	public void OnOpenShopClick()
	{
		MonoSingleton<UIManager>.Instance.ShowSceneChageEffect(Color.black, 0.5f);
		MonoSingleton<UIManager>.Instance.SetActiveResult(false);
		MonoSingleton<UIManager>.Instance.SetEquipUI();

		AudioManager.instance.Play2DAudio(200, 0.0f);
	}

	public void OnExitClick()
	{
		var selectStage = new SelectStage();
		selectStage.stage = Enum.SceneType.Lobby;
		selectStage.mode  = Enum.ModeType.HeroBattle;
		MessageHandler.SendMessage(selectStage);
		
		AudioManager.instance.Play2DAudio(200, 0.0f);
	}
}
