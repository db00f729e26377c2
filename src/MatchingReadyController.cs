/*
 * Drives the waiting screen before a match. Awake fills the player panel from the scene manager's
 * player object and wires the slot and match-state buttons, and Start hides the rival panel and
 * makes the waiting label pulse. OnMatchRival hides the waiting label's parent, shows the
 * countdown label, resets the countdown to 20 seconds and fills the rival panel. Update counts
 * down while that label is active and at zero asks for the battle scene. reqSceneChange ensures
 * that only one SelectStage message is posted, whether the timer or the button triggers it.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Declarations;
using CyvaNor.Declarations.Enumeration;

public class MatchingReadyController : MonoBehaviour
{
    public UIButtonColor[] slotBtns;
    public GameObject rivalObject;
    public UILabel countLabel;
    public UILabelEx waitingLabel;

    public UILabel playerLevel;
    public UILabel playerName;
    public UILabel playerRanking;
    public UILabel playerState;
    public UITexture playerEmblem;

    public UILabel rivalLevel;
    public UILabel rivalName;
    public UILabel rivalRanking;
    public UILabel rivalState;
    public UITexture rivalEmblem;

    public UIImageButton matchStateBtn;

    private UILabel buttonLabel;
    /// <summary>
    /// processTime is the number of seconds left on the countdown, isMatch chooses which scene the
    /// match-state button requests, and reqSceneChange becomes true once a SelectStage message has
    /// been posted.
    /// </summary>
    private float processTime;
    private bool isMatch;
    private bool reqSceneChange;

    private ModeType matchMode;

    // Use this for initialization
    void Awake()
    {
        GameObject player = Manager<SceneManager>.instance.PlayerObject;
        matchMode = Manager<SceneManager>.instance.LoadMode;

        // With no player object, the player labels keep their editor text and Awake continues; a
        // player object without a Common component ends Awake here, and the buttons are left
        // unwired.
        if (player == null)
        {
        }
        else
        {
            Common playerInfo = Manager<SceneManager>.instance.PlayerObject.GetComponent<Common>();
            if (playerInfo == null)
            {
                return;
            }

            playerLevel.text = playerInfo.Level.ToString();
            playerName.text = playerInfo.NickName;
            playerRanking.text = playerInfo.rank.ToString();
        }


        // From here on, each missing reference returns early, which also skips the defaults at the
        // end. processTime then stays 0, so if countLabel is assigned, Update posts the battle
        // request on its first frame.
        if (slotBtns == null || slotBtns.Length == 0)
        {
            return;
        }

        for (int i = 0; i < slotBtns.Length; ++i)
        {
            UIEventListener.Get(slotBtns[i].gameObject).onClick += OnSlotClick;
        }

        if (matchStateBtn == null)
        {
            return;
        }

        UIEventListener.Get(matchStateBtn.gameObject).onClick += OnMatchStateBtnClick;

        // Initialization button label
        Transform labelTransform = matchStateBtn.transform.FindChild("button_label");
        if (labelTransform == null)
        {
            return;
        }
        buttonLabel = labelTransform.GetComponent<UILabel>();
        if (buttonLabel != null)
        {
            buttonLabel.text = Singleton<StringTable>.Instance.GetString(StringType.UI, 1101);
        }

        //Initialization default value
        processTime = 20;
        isMatch = false;
    }

    // Use this for initialization
    void Start()
    {
        if (rivalObject != null)
        {
            rivalObject.SetActive(false);
        }

        SetWaitingLabel();

        reqSceneChange = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (countLabel == null)
        {
            return;
        }

        // The timer only runs while the countdown label is active in the hierarchy, which
        // OnMatchRival switches on.
        if (countLabel.gameObject.activeInHierarchy)
        {
            processTime -= Time.deltaTime;
            SetRemainCount(processTime);
        }

        // Checked every frame whether or not the label is active; setting reqSceneChange makes the
        // post happen once.
        if (processTime <= 0 && !reqSceneChange)
        {
            MessageHandler.PostMessage(new SelectStage() { stage = SceneType.Battle, mode = matchMode });
            reqSceneChange = true;
        }
    }

    private void SetRemainCount(float procTime)
    {
        // Rounds up, so 0.3 seconds left shows 1 and 19.2 shows 20; the label reads 0 only once
        // the time has run out.
        countLabel.text = Mathf.CeilToInt(procTime).ToString();
    }

    public void OnMatchRival()
    {
        isMatch = true;
        DestroyWaitingLabel();
        countLabel.gameObject.SetActive(true);
        // Restarts the full 20 seconds even if the countdown was already running.
        processTime = 20f;

        if (buttonLabel != null)
        {
            buttonLabel.text = Singleton<StringTable>.Instance.GetString(StringType.UI, 1100);
        }

        if (rivalObject != null)
        {
            rivalObject.SetActive(true);
        }
        SetRivalInfo();
    }

    private void SetWaitingLabel()
    {
        if (waitingLabel != null)
        {
            // Fades the label's alpha to 0 over 0.5 seconds and back again, repeating until its
            // parent is hidden.
            TweenAlpha alpha = TweenAlpha.Begin(waitingLabel.gameObject, 0.5f, 0);
            alpha.style = UITweener.Style.PingPong;
        }
    }

    private void DestroyWaitingLabel()
    {
        if (waitingLabel == null)
        {
            return;
        }

        // destroy object
        Transform parentTransform = waitingLabel.transform.parent;
        // Hides the label's parent rather than the label itself, so everything grouped with it
        // disappears; the object is deactivated, not destroyed.
        if (parentTransform != null)
        {
            parentTransform.gameObject.SetActive(false);
        }
    }

    public void SetRivalInfo()
    {
        // Mirrors the player setup in Awake: with no rival object, or one without a Common
        // component, the rival labels keep what they already show.
        GameObject rival = Manager<SceneManager>.instance.RivalObject;

        if (rival == null)
        {
        }
        else
        {
            Common rivalInfo = rival.GetComponent<Common>();
            if (rivalInfo == null)
            {
                return;
            }

            rivalLevel.text = rivalInfo.Level.ToString();
            rivalName.text = rivalInfo.NickName;
            rivalRanking.text = rivalInfo.rank.ToString();
        }
    }

    private void OnSlotClick(GameObject go)
    {
        // Toggles the slot's child image button between enabled and disabled and sets the matching
        // sprite directly on its target.
        UIImageButton btn = go.GetComponentInChildren<UIImageButton>();
        if (btn != null)
        {
            if (btn.isEnabled == true)
            {
                btn.isEnabled = false;
                btn.target.spriteName = btn.disabledSprite;
            }
            else
            {
                btn.isEnabled = true;
                btn.target.spriteName = btn.normalSprite;
            }
        }

        // The slot number is read from the sixth character of the name onward, so a button named
        // "slot_3" gives 3; a name with no digits after the fifth character makes this throw.
        int index = int.Parse(go.name.Substring(5));

        switch (index)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
            case 5:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Before a rival is found this asks for the lobby; after OnMatchRival it asks for the battle
    /// instead. It is ignored once any scene request has been posted.
    /// </summary>
    private void OnMatchStateBtnClick(GameObject go)
    {
        if (reqSceneChange)
        {
            return;
        }

        if (isMatch)
        {
            MessageHandler.PostMessage(new SelectStage() { stage = SceneType.Battle, mode = matchMode });
        }
        else
        {
            MessageHandler.PostMessage(new SelectStage() { stage = SceneType.Lobby, mode = matchMode });
        }

        reqSceneChange = true;
        Manager<AudioManager>.instance.Play2DAudio(200);
    }
}
