/*
 * Shows a review prompt at most until the player accepts it once. OnShow returns early when a
 * PlayerPrefs flag is set; otherwise it shows the popup and resets its guard through OnInit. Ok
 * opens a store page and starts a two-second coroutine that sets the flag, grants gold, shows a
 * notice and closes the popup.
 */
using UnityEngine;
using System.Collections;

using CyvaNor.Pattern;
using CyvaNor.Declarations;
using CyvaNor.Declarations.Enumeration;

public class ReviewPopup : MonoBehaviour {
    public static GameObject instance = null;

    /// <summary>
    /// 리뷰 팝업을 열어줍니다.
    /// </summary>
    public static void OnShow() {
        if (HasAlreadyWrite())
            return;

        if (instance == null) {
            GameObject asset = AssetManager.instance.GetAssetInCache<GameObject>("prefabs/ui/common/ui_review_popup");
            GameObject uiRoot = MonoSingleton<UIManager>.Instance.RootObject;

            instance = NGUITools.AddChild(uiRoot, asset);
        }

        if (instance != null) {
            instance.SetActive(true);
            // Resets the guard each time the popup is shown.
            instance.SendMessage("OnInit");
        }
    }

    /// <summary>
    /// 리뷰 팝업을 닫습니다.
    /// </summary>
    public static void OnHide() {
        if (instance != null) {
            NGUITools.Destroy(instance);
            instance = null;
        }
    }

    /// <summary>
    /// The key defaults to 0, so the prompt counts as done only once the coroutine has stored 1.
    /// </summary>
    public static bool HasAlreadyWrite() {
        return PlayerPrefs.GetInt("game_review_write", 0) == 1 ? true : false;
    }

    public void OnInit() {
        reqRecevieGold = false;
    }

    public void OnAudioPlay() {
        AudioManager.instance.Play2DAudio(205);
    }

    public void OnOkeyButtonClick() {
        AudioManager.instance.Play2DAudio(200);

        // The guard stops repeated Ok clicks from starting more than one reward coroutine.
        if(!reqRecevieGold) {
            Application.OpenURL("market://details?id=com.fensatec.mountspear");
            
            StartCoroutine(ReqRecevieGold());

            reqRecevieGold = true;
        }
    }

    /// <summary>
    /// Closing destroys the popup, and that also stops a reward coroutine still waiting, so neither
    /// the flag nor the gold is granted then.
    /// </summary>
    public void OnCancelButtonClick() {
        ReviewPopup.OnHide();
        AudioManager.instance.Play2DAudio(200);
    }

    /// <summary>
    /// After the wait it stores the flag before granting 5000 gold. The gold is skipped if there is
    /// no player object, but the notice and the close still happen.
    /// </summary>
    private IEnumerator ReqRecevieGold() {
        yield return new WaitForSeconds(2f);

        PlayerPrefs.SetInt("game_review_write", 1);

        GameObject playerObject = SceneManager.instance.PlayerObject;
        if(playerObject != null) {
            Inventory inventory = playerObject.GetComponent<Inventory>();

            inventory.AddGold(5000);
        }

        AudioManager.instance.Play2DAudio(202);

        string title = StringTable.instance.GetString(StringType.UI, 100);
        string message = StringTable.instance.GetString(StringType.UI, 252);

        MessageBox.OnShow(MsgType.Ok, title, message);

        ReviewPopup.OnHide();
    }

    private bool reqRecevieGold;
}
