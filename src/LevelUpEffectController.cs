/*
 * Runs a two-stage level-up popup. The level-up panel shows first; a click on its background swaps
 * to the reward panel and scales the reward icons up from zero, and the reward OK button asks the
 * UI manager to hide the window. Awake takes the grid's existing "list_object" child as a row
 * template, and Start adds copies until the grid holds levelSpecCount rows.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Declarations;
using CyvaNor.Declarations.Define;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Helper;

public class LevelUpEffectController : MonoBehaviour
{
    //reference from unity editor
    public GameObject levelUpObject;
    public GameObject rewardObject;

    public UILabel levelUpTitle;
    public UIGrid listGrid;
    public GameObject levelUpBackground;
    public UIImageButton rewardOkBtn;

    public UIButtonScale[] rewardIcons;

    //do not reference
    private GameObject specFrame;

    private int levelSpecCount;

    // Use this for initialization
    void Awake()
    {
        // Each missing reference ends Awake early and skips the later steps: without listGrid
        // nothing is registered, and without rewardIcons the OK button is never wired.
        if (listGrid == null)
        {
            return;
        }

        specFrame = listGrid.gameObject.FindChildObject("list_object");
        levelSpecCount = 4;		// sheet row count

        if (levelUpBackground != null)
        {
            UIEventListener.Get(levelUpBackground).onClick += OnLevelUpWindowClick;
        }
        if (levelUpObject != null)
        {
            levelUpObject.SetActive(true);
        }
        if (rewardObject != null)
        {
            rewardObject.SetActive(false);
        }

        if (rewardIcons == null)
        {
            return;
        }

        for (int i = 0; i < rewardIcons.Length; ++i)
        {
            // Icons start at zero scale so that the tween in OnLevelUpWindowClick grows them to
            // full size.
            rewardIcons[i].transform.localScale = Vector3.zero;
        }

        if (rewardOkBtn == null)
        {
            return;
        }

        UIEventListener.Get(rewardOkBtn.gameObject).onClick +=
            delegate(GameObject go)
            {
                MonoSingleton<UIManager>.Instance.HideLevelUpWindow();
            };
    }

    void Start()
    {
        // Starts at 1 because the template row counts as the first row: with levelSpecCount 4,
        // three copies are added, for four rows in total.
        for (int i = 1; i < levelSpecCount; ++i)
        {
            NGUITools.AddChild(listGrid.gameObject, specFrame);
        }
    }

    void Update()
    {
    }

    private void OnLevelUpWindowClick(GameObject go)
    {
        if (levelUpObject != null)
        {
            levelUpObject.SetActive(false);
        }
        if (rewardObject != null)
        {
            rewardObject.SetActive(true);
        }

        for (int i = 0; i < rewardIcons.Length; ++i)
        {
            TweenScale.Begin(rewardIcons[i].gameObject, 0.1f, Vector3.one);
        }
    }

    public void SetLevelUp(int level)
    {
 
    }
}
