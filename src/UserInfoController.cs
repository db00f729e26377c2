/*
 * Shows the player's level, gold, gem and ticket counts in a top bar and handles its buttons for
 * settings, leaderboard, achievements and quitting. Awake resolves every label, slider, sprite and
 * buy button by child name under five assigned root objects and attaches the buy click handlers.
 * While the bar is enabled, the gold label tracks the player's Inventory through a static
 * gold-change event. Leaderboard and achievement requests first sign in through GooglePlayManager
 * when the player is not authenticated.
 */
using UnityEngine;

using CyvaNor.Pattern;
using CyvaNor.Helper;
using CyvaNor.Declarations.Enumeration;

public class UserInfoController : MonoBehaviour {
	public GameObject
    levelObject;

	public GameObject
		goldObject;

	public GameObject
		gemObject;
    
	public GameObject
		pvpObject;

    public GameObject
        pveObject;

	private UILabel
		level;

    private UILabel
        percentage;

    private UISlider
        gauge;

    private UISprite
        icon;

	private UILabel
		gold;

	private UIButtonColor
		buyGoldBtn;

	private UILabel
		gem;

	private UIButtonColor
		buyGemBtn;

	private UILabel
		pvpTicket;

	private UIButtonColor
		buyPvpTicketBtn;

	private UILabel
		pveTicket;

	private UIButtonColor
		buyPveTicketBtn;

	/// <summary>
	/// The widget lookups depend on exact child names, and the setters below use the cached fields,
	/// so Awake must finish before any Set call.
	/// </summary>
	void Awake() {
        level = ObjectUtil.FindChildObject(levelObject, "current_level").GetComponent<UILabel>();
        percentage = ObjectUtil.FindChildObject(levelObject, "current_percentage").GetComponent<UILabel>();
        gauge = ObjectUtil.FindChildObject(levelObject, "gauge_slider").GetComponent<UISlider>();
        icon = ObjectUtil.FindChildObject(levelObject, "icon_image").GetComponent<UISprite>();

        gold = ObjectUtil.FindChildObject(goldObject, "gold_label").GetComponent<UILabel>();
        buyGoldBtn = ObjectUtil.FindChildObject(goldObject, "gold_buy_btn").GetComponent<UIButtonColor>();
		UIEventListener.Get(buyGoldBtn.gameObject).onClick += OnBuyGoldClick;

        gem = ObjectUtil.FindChildObject(gemObject, "gem_label").GetComponent<UILabel>();
        buyGemBtn = ObjectUtil.FindChildObject(gemObject, "gem_buy_btn").GetComponent<UIButtonColor>();
		UIEventListener.Get(buyGemBtn.gameObject).onClick += OnBuyGemClick;

        pvpTicket = ObjectUtil.FindChildObject(pvpObject, "pvp_ticket_label").GetComponent<UILabel>();
        buyPvpTicketBtn = ObjectUtil.FindChildObject(pvpObject, "pvp_ticket_buy_btn").GetComponent<UIButtonColor>();
		UIEventListener.Get(buyPvpTicketBtn.gameObject).onClick += OnBuyPvpClick;

        pveTicket = ObjectUtil.FindChildObject(pveObject, "pve_ticket_label").GetComponent<UILabel>();
        buyPveTicketBtn = ObjectUtil.FindChildObject(pveObject, "pve_ticket_buy_btn").GetComponent<UIButtonColor>();
		UIEventListener.Get(buyPveTicketBtn.gameObject).onClick += OnBuyPveClick;
	}

    /// <summary>
    /// Unity runs Awake before the first OnEnable, so the gold label is already cached here. The
    /// label is filled from the current inventory before subscribing, so it is correct even if no
    /// change event fires. Without an Inventory it keeps its old text but still subscribes.
    /// </summary>
    void OnEnable() {
        GameObject player = SceneManager.instance.PlayerObject;
        Inventory inven = player.GetComponent<Inventory>();
        if(inven != null) {
            SetGold(inven.GoldCount);
        }

        Inventory.goldChangeDelegat += OnInventoryGoldChange;
    }

    /// <summary>
    /// The event is static and outlives this object, so removing the handler here stops calls into
    /// a disabled or destroyed view and keeps re-enabling from adding it twice.
    /// </summary>
    void OnDisable() {
        Inventory.goldChangeDelegat -= OnInventoryGoldChange;
    }

    void OnInventoryGoldChange(int goldCount) {
        SetGold(goldCount);
    }
	
	// Update is called once per frame
	void Update () {
	}

    private void OnBuyGoldClick(GameObject go) {

    }
	
	private void OnBuyGemClick(GameObject go) {
		
	}

	private void OnBuyPvpClick(GameObject go) {
		
	}

	private void OnBuyPveClick(GameObject go) {
		
	}
	
	public void OnSettingClick() {
		SettingPopup.OnShow(true);
		AudioManager.instance.Play2DAudio(200);
    }

    public void OnRankClick() {
        // When not signed in, a waiting popup covers the sign-in, and the callback hides it on
        // both success and failure, opening the leaderboard only on success.
        if (GooglePlayManager.instance.Authenticated == false) {
            WaitingPopup.OnShow();

            GooglePlayManager.instance.SignIn((bool success) => {
                if (success == false) {
                    var title = Singleton<StringTable>.Instance.GetString(StringType.UI, 100);
                    var content = Singleton<StringTable>.Instance.GetString(StringType.UI, 151);
                    MessageBox.OnShow(MsgType.Ok, title, content, null);
                }
                else {
                    GooglePlayManager.instance.ShowLeaderboard();
                }

                WaitingPopup.OnHide();
            });
        } else {
            GooglePlayManager.instance.ShowLeaderboard();
        }
    }

    public void OnAchievmentClick() {
        // Same flow as OnRankClick, differing only in the failure message and in opening
        // achievements instead.
        if (GooglePlayManager.instance.Authenticated == false) {
            WaitingPopup.OnShow();

            GooglePlayManager.instance.SignIn((bool success) => {
                if (success == false) {
                    var title = Singleton<StringTable>.Instance.GetString(StringType.UI, 100);
                    var content = Singleton<StringTable>.Instance.GetString(StringType.UI, 150);
                    MessageBox.OnShow(MsgType.Ok, title, content, null);
                }
                else {
                    GooglePlayManager.instance.ShowAchievements();
                }

                WaitingPopup.OnHide();
            });
        }
        else {
            GooglePlayManager.instance.ShowAchievements();
        }
    }
	public void OnExitClick() {
		string title = Singleton<StringTable>.Instance.GetString(StringType.UI, (int)UIMessageString.QuitMessageTitle);
		string content = Singleton<StringTable>.Instance.GetString(StringType.UI, (int)UIMessageString.QuitMessage);
		// The game quits only when the user answers Ok; any other answer does nothing here.
		MessageBox.OnShow(MsgType.OkCancel, title, content, delegate(MsgType ret){
			if (ret == MsgType.Ok)
				Application.Quit();
		});

		// The sound plays as soon as the box opens, not after the answer.
		AudioManager.instance.Play2DAudio(200);
	}

    private void SetLevel(int levelCnt) {
        level.text = levelCnt.ToString();
    }
    private void SetPercentage(int percent) {
        // Shows the raw number with a percent sign, for example 75 becomes "75%".
        percentage.text = percent.ToString()+"%";
    }
    private void SetLevelGauge(int percent) {
        // Maps a 0 to 100 percent onto the slider's 0 to 1 range, for example 75 becomes 0.75; the
        // float divisor keeps integer division from truncating it to 0.
        gauge.value = percent/100f;
    }
    private void SetLevelIcon(string iconName) {
        icon.spriteName = iconName;
    }
    private void SetGold(int goldCnt) {
        gold.text = goldCnt.ToString();
    }
    private void SetGem(int gemCnt) {
        gem.text = gemCnt.ToString();
    }
	private void SetPvpTicket(int ticketCnt) {
		pvpTicket.text = ticketCnt.ToString();
	}
	private void SetPveTicket(int ticketCnt) {
		pveTicket.text = ticketCnt.ToString();
	}
}
