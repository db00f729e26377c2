/*
 * Shows the ranking window as a single shared instance. The static OnShow loads the window prefab
 * from the asset cache and adds it under the UI manager's root the first time, then activates it.
 * OnHide deactivates the window, and OnDestroy destroys it and clears the reference. Each time the
 * window becomes active it fills the player's rank labels and rebuilds the scroll list: it clears
 * the old rows and starts a coroutine that adds one page of 30 rows. The exit button starts the
 * scene-change effect and switches the UI from the league view back to the lobby.
 */
using UnityEngine;
using System.Collections;
using CyvaNor.Pattern;
using CyvaNor.Helper;

public class RankInfoWindow : MonoBehaviour
{
    /// <summary>
    /// Holds the instantiated window GameObject rather than this component, and stays set across
    /// OnShow and OnHide calls until OnDestroy runs.
    /// </summary>
    public static GameObject instance = null;

    //referece from unity editor	
    public UILabel curRankPoint;
    public UILabel nextRankPoint;
    public UILabel myRankCount;
    public UILabel bonusGemCount;
    public UILabel bonusGoldCount;


    public UIGrid rankScrollGrid;
    public UIScrollView rankScrollView;

    private int curScrollPage;
    /// <summary>
    /// Number of rows added for each page.
    /// </summary>
    private int perPageScrollCount = 30;

    public static void OnShow()
    {
        // Resource load
        if (instance == null)
        {
            //Resource Load
            GameObject rankWindowPrefab = Singleton<AssetManager>.instance.GetAssetInCache<GameObject>("prefabs/ui/lobby/ui_rank_window_prefab");

            //Instantiate
            instance = NGUITools.AddChild(MonoSingleton<UIManager>.Instance.RootObject, rankWindowPrefab);
        }

        // Activate
        if (instance != null)
        {
            instance.SetActive(true);
        }
    }

    public static void OnHide()
    {
        // Deactivation
        if (instance != null)
        {
            instance.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing instance makes the next OnShow build a new window from the prefab.
    /// </summary>
    public static void OnDestroy()
    {
        // Destroy object
        if (instance != null)
        {
            NGUITools.Destroy(instance);
            instance = null;
        }
    }

    // Use this for initialization
    void Awake()
    {
        if (rankScrollView != null)
        {
            rankScrollView.onDragFinished = OnDragFinished;
        }        
    }

    /// <summary>
    /// Runs every time the window becomes active, so the list is rebuilt each time it appears.
    /// Without a player object it returns before the list is touched.
    /// </summary>
    void OnEnable()
    {
        GameObject player = Manager<SceneManager>.instance.PlayerObject;
        if (player == null)
        {
            return;
        }

        Common playerInfo = player.GetComponent<Common>();
        if (playerInfo != null)
        {
            curRankPoint.SetLabelText(playerInfo.rankPoint);
            nextRankPoint.SetLabelText(playerInfo.nextRankPoint);
            myRankCount.SetLabelText(playerInfo.rank);
            bonusGemCount.SetLabelText(500);
            bonusGoldCount.SetLabelText("15,600");
        }

        ClearRankScrollBar();
        // Started by name with page 0, which loads ranks 1 to 30.
        StartCoroutine("RankScrollBarReload", 0);
    }

    private void OnDragFinished()
    {
    }

    public void OnExitButtonClick()
    {
        MonoSingleton<UIManager>.Instance.ShowSceneChageEffect(Color.black, 0.5f);
        MonoSingleton<UIManager>.Instance.SetActiveLeague(false);
        MonoSingleton<UIManager>.Instance.SetActiveLobby(true);
    }

    public void OnLeagueButtonClick()
    {
    }

    public void OnFriendButtonClick()
    {
    }

    public void OnGuildButtonClick()
    {
    }

    public void OnLeagueRewordButtonClick()
    {
    }

	IEnumerator RankScrollBarReload(int loadScrollPage)
    {
        // WaitForSeconds(0) suspends the coroutine until a later frame, so the rows are built
        // after OnEnable has returned.
        yield return new WaitForSeconds(0.0f);
        GameObject itemPrefab = Singleton<AssetManager>.instance.GetAssetInCache<GameObject>("prefabs/ui/lobby/ui_rank_user_slot");
        // Ranks are 1-based and pages are 0-based, and endRank is exclusive: page 0 covers ranks 1
        // to 30 and page 1 covers 31 to 60.
        int firstRank = loadScrollPage * perPageScrollCount + 1;
        int endRank = firstRank + perPageScrollCount;

	    for (int i = firstRank; i < endRank; ++i)
	    {
            // Add item object to grid
            GameObject item = NGUITools.AddChild(rankScrollGrid.gameObject, itemPrefab);
            // Each row is named after its rank and shows that name in its rank_num label; the slot
            // prefab must have a rank_num child and a UIDragScrollView, since neither lookup is
            // checked.
            item.name = i.ToString();

            Transform rankIndexObject = item.transform.FindChild("rank_num");
            UILabel rankIndexLabel = rankIndexObject.GetComponent<UILabel>();
            rankIndexLabel.text = item.name;

            // Setting dragScroll
            UIDragScrollView itemDragScroll = item.GetComponent<UIDragScrollView>();
            // Linking each row to the scroll view lets a drag that starts on a row scroll the
            // list.
            itemDragScroll.scrollView = rankScrollView;
	    }

        // Reposition UIGrid
        rankScrollView.ResetPosition();
        rankScrollGrid.Reposition();
	}

    /// <summary>
    /// Collects every child into an array before destroying any of them, so the destroy loop does
    /// not depend on the child list changing while rows are removed. Returns at once when the grid
    /// is already empty.
    /// </summary>
    public void ClearRankScrollBar()
    {
        if (rankScrollGrid.transform.childCount == 0)
        {
            return;
        }

        // Declaration gameObject array
        GameObject destroyObject = null;
        GameObject[] rankScrollItems = new GameObject[rankScrollGrid.transform.childCount];

        // Allocation gamoObject
        Transform scrollGridTransform = rankScrollGrid.transform;
        for (int i = 0; i < scrollGridTransform.childCount; ++i)
        {
            if (scrollGridTransform.GetChild(i) != null)
            {
                rankScrollItems[i] = scrollGridTransform.GetChild(i).gameObject;
            }
        }

        // Destroy gmaeObject loop
        for (int j = 0; j < rankScrollItems.Length; ++j)
        {
            destroyObject = rankScrollItems[j];
            if (destroyObject != null)
            {
                NGUITools.Destroy(destroyObject);
            }
        }

        // Deallocation
        rankScrollItems = null;

        // Set UI position
        rankScrollView.ResetPosition();
        rankScrollGrid.Reposition();
    }
}
