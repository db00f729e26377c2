/*
 * Shows the end-of-battle result screen as a chain of animations. Awake wires the shop, continue
 * and close buttons and caches the anchors and the first grid icon, and Start hides everything and
 * seeds the counter labels. SetIsWin fills the outcome-dependent text and colours, then starts
 * MoveTitleEffect, which slides the title in, waits, and starts StartWindowAnim. That coroutine
 * runs grade, icons, rank, gold and experience in order, each finishing before the next. Counters
 * read their start value back from their labels, so label text is the shared state. Victory then
 * calls UIManager's reward display, while defeat slides the buttons in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CyvaNor.Declarations.Enumeration;

public class ResultController : MonoBehaviour
{
    public GameObject       titleObject;
    public GameObject       windowObject;
    public GameObject       windowTitleObject;
    public GameObject       buttonsObject;
    public UIButtonColor    xButton;
    public UILabel          title;
    public UISprite         background;
    public UISprite         windowBackground;
    public UILabel          winCountLabel;
    public UILabel          winningLabel;
    public UILabel          gradeLabel;
    public UIGrid           iconGrid;
    public UILabel          rankLabel;
    public UILabel          goldLabel;
    public UIProgressBar    expBar;
    public UILabel          expLabel;
    public UIButtonColor    shopBtn;
    public UIButtonColor    continueBtn;
    public UILabel badgeLabel;
    public UILabel          challengeLabel;
    public UILabel          challengeCountLabel;
    /// <summary>
    /// Seconds the title rests in its final position before it is hidden and the window sequence
    /// starts.
    /// </summary>
    public float           resultDelay;

    private UIAnchor        titleAnchor;
    private UIAnchor        buttonsAnchor;
    /// <summary>
    /// The grid's first child, used as the template that SetControlMark copies.
    /// </summary>
    private UISprite        controlIcon;

    void Awake()
    {
        //init event
        UIEventListener.Get(shopBtn.gameObject).onClick += new UIEventListener.VoidDelegate(OnShopClick);
        UIEventListener.Get(continueBtn.gameObject).onClick += new UIEventListener.VoidDelegate(OnContinueClick);
        UIEventListener.Get(xButton.gameObject).onClick += new UIEventListener.VoidDelegate(OnExitClick);

        titleAnchor = titleObject.GetComponent<UIAnchor>();
        buttonsAnchor = buttonsObject.GetComponent<UIAnchor>();
        // The grid must have at least one child at Awake, because Transform.GetChild throws when
        // the index is out of range.
        controlIcon = iconGrid.transform.GetChild(0).GetComponent<UISprite>();
    }

    void Start()
    {
        // Start leaves the title off-screen to the left, the window hidden and the buttons low.
        // The values written here are where the counters start, since the Calculate coroutines
        // read them back from the labels.
        titleAnchor.relativeOffset.x = -1.0f;
        windowObject.SetActive(false);
        SetChildAlphaOfWindowTitle(0.0f);
        gradeLabel.alpha = 0.0f;
        controlIcon.alpha = 0.0f;
        SetRankScore(1000);
        SetGold(3760);
        SetExp(25);
        buttonsAnchor.relativeOffset.y = -0.1f;
    }

    void Update()
    {

    }

    private void SetChildAlphaOfWindowTitle(float alpha)
    {
        UILabel[] labels = windowTitleObject.GetComponentsInChildren<UILabel>();
        if(labels != null)
        {
            for(int i=0; i<labels.Length; i++)
                labels[i].alpha = alpha;
        }

        UISprite[] sprites = windowTitleObject.GetComponentsInChildren<UISprite>();
        if(sprites != null)
        {
            for(int i=0; i<sprites.Length; i++)
                sprites[i].alpha = alpha;
        }
    }

    private void SetTitle(BattleState state)
    {
        if(state == BattleState.Victory)
        {
            if(CyvaNor.Pattern.Singleton<StringTable>.Instance.ContainsKey(StringType.UI, 1000))
            {
                title.text = CyvaNor.Pattern.Singleton<StringTable>.Instance.GetString(StringType.UI, 1000);
            }
        }
        else
        {
            if(CyvaNor.Pattern.Singleton<StringTable>.Instance.ContainsKey(StringType.UI, 1001))
            {
                title.text = CyvaNor.Pattern.Singleton<StringTable>.Instance.GetString(StringType.UI, 1001);
            }
        }
    }

    private void SetBgColor(BattleState state)
    {
        if(state == BattleState.Victory)
        {
            background.color = new Color(0.5f, 0.5f, 0.5f, 0.3f);
        }
        else
        {
            background.color = new Color(1.0f, 0.5f, 0.5f, 0.3f);
        }
    }

    private void SetWinStraight(BattleState state, uint winCnt)
    {
        winCountLabel.text = winCnt.ToString();
        if(state == BattleState.Victory)
        {
            if(CyvaNor.Pattern.Singleton<StringTable>.Instance.ContainsKey(StringType.UI, 1002))
            {
                winningLabel.text = CyvaNor.Pattern.Singleton<StringTable>.Instance.GetString(StringType.UI, 1002);
            }
            winningLabel.color = winCountLabel.color = new Color(65.0f/255.0f, 1.0f, 1.0f);
        }
        else
        {
            if(CyvaNor.Pattern.Singleton<StringTable>.Instance.ContainsKey(StringType.UI, 1003))
            {
                winningLabel.text = CyvaNor.Pattern.Singleton<StringTable>.Instance.GetString(StringType.UI, 1003);
            }
            winningLabel.color = winCountLabel.color = new Color(1.0f, 1.0f, 1.0f);
        }
    }

    private void SetControlMark(int markCount)
    {
        GameObject copyObj;
        if(iconGrid != null)
        {
            Transform controlIcon = iconGrid.transform.GetChild(0);
            if(controlIcon != null)
                copyObj = controlIcon.gameObject;
            else
                return;
        }
        else
            return;
        // A markCount of 0 hides the template. Otherwise markCount - 1 copies are added beside it,
        // so 3 gives three icons.
        if(markCount.Equals(0))
        {
            copyObj.SetActive(false);
        }
        else
        {
            for(int i=1; i < markCount; i++)
            {
                GameObject copy = NGUITools.AddChild(iconGrid.gameObject, copyObj);
                UISprite iconSprite = copy.GetComponent<UISprite>();
                if(iconSprite == null) continue;
                iconSprite.spriteName = "icon_weapon";
            }
            iconGrid.repositionNow = true;
            // Shifts the grid left by half its span so the icons are centred. With cellWidth 60
            // and three children, x becomes -60.
            iconGrid.transform.localPosition = new Vector3(-(iconGrid.cellWidth / 2.0f * (iconGrid.transform.childCount-1)), 0.0f);
        }
    }

    private void SetRankScore(float rankScore)
    {
        rankLabel.text = Mathf.RoundToInt(rankScore).ToString();
    }

    private void SetGold(float getGold)
    {
        goldLabel.text = Mathf.RoundToInt(getGold).ToString();
    }

    private void SetExp(float getExp)
    {
        expLabel.text = Mathf.RoundToInt(getExp).ToString();
        // Bar fill is the percentage divided by 100, so 49 gives 0.49.
        expBar.value = getExp / 100.0f;
    }

    private void SetWinChallenge(BattleState state, uint conCnt)
    {
        if(state == BattleState.Victory)
        {
            challengeCountLabel.text = conCnt.ToString();
            if(CyvaNor.Pattern.Singleton<StringTable>.Instance.ContainsKey(StringType.UI, 1006))
            {
                challengeLabel.text = CyvaNor.Pattern.Singleton<StringTable>.Instance.GetString(StringType.UI, 1006);
            }
        }
        else
        {
            // On defeat the count is hidden and the challenge label is moved to its parent's
            // origin.
            challengeCountLabel.gameObject.SetActive(false);
            if(CyvaNor.Pattern.Singleton<StringTable>.Instance.ContainsKey(StringType.UI, 1007))
            {
                challengeLabel.text = CyvaNor.Pattern.Singleton<StringTable>.Instance.GetString(StringType.UI, 1007);
            }
            challengeLabel.transform.localPosition = Vector3.zero;
        }
    }

    IEnumerator MoveTitleEffect(BattleState state)
    {
        titleAnchor.relativeOffset.x = -1.0f;
        // Moves 4 units a second, so the slide from -1 takes about 0.25 s. The last step can
        // overshoot, hence the clamp to 0 after the loop.
        while(titleAnchor.relativeOffset.x < 0.0f)
        {
            yield return null;
            titleAnchor.relativeOffset.x += Time.deltaTime * 4.0f;
        }
        titleAnchor.relativeOffset.x = 0.0f;
        yield return new WaitForSeconds(resultDelay);
        titleObject.SetActive(false);
        // String-based StartCoroutine finds the method by name at run time, so renaming any
        // coroutine in this class means updating these strings too.
        StartCoroutine("StartWindowAnim", state);
    }

    IEnumerator VisibleGrade(char grade)
    {
        gradeLabel.text = grade.ToString();
        // Alpha rises by the frame time, so the grade fades in over about one second.
        while(gradeLabel.alpha < 1.0f)
        {
            yield return null;
            gradeLabel.alpha += Time.deltaTime;
        }
    }

    IEnumerator VisibleControlBonus(int count)
    {
        SetControlMark(count);
        // Collected after the copies are added. GetComponentsInChildren skips inactive objects, so
        // a hidden template is not shown, and each sprite found turns opaque 0.2 s after the one
        // before.
        UISprite[] icon = iconGrid.GetComponentsInChildren<UISprite>();
        if(icon != null)
        {
            for(int i=0; i<icon.Length; i++)
            {
                icon[i].alpha = 1.0f;
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    IEnumerator CalculateRank(float addScore)
    {
        // The label text is the running value. Parsing it makes the count continue from whatever
        // was shown last, so non-numeric label text would throw here.
        float score = float.Parse(rankLabel.text);
        float totalScore = score + addScore;
        // At 3000 per second, adding 1670 takes about 0.56 seconds; the last step stops at the
        // total.
        while(score < totalScore)
        {
            yield return null;
            score = Mathf.Min(score + Time.deltaTime * 3000.0f, totalScore);
            SetRankScore(score);
        }
    }

    IEnumerator CalculateGold(float addGold)
    {
        float gold = float.Parse(goldLabel.text);
        float totalGold = gold + addGold;
        // From the seeded 3760, adding 1000 ends at 4760 after about a third of a second.
        while(gold < totalGold)
        {
            yield return null;
            gold = Mathf.Min(gold + Time.deltaTime * 3000.0f, totalGold);
            SetGold(gold);
        }
    }

    IEnumerator CalculateExp(float addPercentExp)
    {
        float exp = float.Parse(expLabel.text);
        float totalExp = exp + addPercentExp;
        while(exp < totalExp)
        {
            yield return null;
            // Rises at 50 percent per second, so adding 24 to 25 ends at 49 in about 0.48 s.
            exp = Mathf.Min(exp + Time.deltaTime * 50, totalExp);
            SetExp(exp);
        }
    }

    IEnumerator VisibleButtons()
    {
        buttonsAnchor.relativeOffset.y = -0.1f;
        // Rises 0.2 at one unit per second, taking about 0.2 s, then snaps to exactly 0.1.
        while(buttonsAnchor.relativeOffset.y < 0.1f)
        {
            yield return null;
            buttonsAnchor.relativeOffset.y += Time.deltaTime;
        }
        buttonsAnchor.relativeOffset.y = 0.1f;
    }

    IEnumerator StartWindowAnim(BattleState state)
    {
        windowObject.SetActive(true);

        // Each step waits for the previous one to finish. The grade, icon count and added amounts
        // are fixed values here.
        yield return StartCoroutine("VisibleGrade", 'S');
        yield return StartCoroutine("VisibleControlBonus", 3);
        yield return StartCoroutine("CalculateRank", 1670f);
        yield return StartCoroutine("CalculateGold", 1000f);
        yield return StartCoroutine("CalculateExp", 24f);

        // Victory hands off to the reward display and leaves the buttons hidden, so they then
        // appear only through RewardComplete. Defeat slides them in straight away.
        if(state == BattleState.Victory)
        {
            CyvaNor.Pattern.MonoSingleton<UIManager>.Instance.ShowReward();
        }
        else
            StartCoroutine("VisibleButtons");
    }

    //	Button Event
    void OnShopClick(GameObject go)
    {
        if(go == null) return;

        //	결과 UI 삭제
        UIManager.Instance.SetActiveResult(false);
        // Hides rather than destroys the result UI, then runs a 0.5 s black transition before
        // opening the equipment screen.
        UIManager.Instance.ShowSceneChageEffect(Color.black, 0.5f);

        UIManager.Instance.SetEquipUI();
    }

    void OnContinueClick(GameObject go)
    {
        if(go == null) return;

        //	결과 UI 삭제
        UIManager.Instance.DestroyResult();

        //	대기실로 보낸다.
        CyvaNor.Message.SelectStage msg = new CyvaNor.Message.SelectStage();
        // Continue goes to the waiting room and Exit to the lobby. Both destroy the result UI
        // first and keep HeroBattle mode.
        msg.stage = SceneType.WaitingRoom;
        msg.mode = ModeType.HeroBattle;

        CyvaNor.Message.MessageHandler.SendMessage(msg);
    }

    public void OnExitClick(GameObject go)
    {
        if(go == null) return;

        //	결과 UI 삭제
        UIManager.Instance.DestroyResult();

        //	로비로 보내준다.
        CyvaNor.Message.SelectStage msg = new CyvaNor.Message.SelectStage();
        msg.stage = SceneType.Lobby;
        msg.mode = ModeType.HeroBattle;

        CyvaNor.Message.MessageHandler.SendMessage(msg);
    }

    public void SetIsWin(BattleState state)
    {
        // Entry point for the whole sequence. It fills the outcome text with a streak of 4 and a
        // challenge count of 5, then starts the title slide that chains into the window animation.
        SetTitle(state);
        SetBgColor(state);
        SetWinStraight(state, 4);
        SetWinChallenge(state, 5);
        StartCoroutine("MoveTitleEffect", state);
    }

    public void RewardComplete()
    {
        // Both run at once: gold counts up by 600 from the displayed value while the buttons slide
        // in.
        StartCoroutine("CalculateGold", 600f);
        StartCoroutine("VisibleButtons");
    }

    public void SetBadge(string str)
    {
        badgeLabel.text = str;
    }
}
