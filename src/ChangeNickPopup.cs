using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Declarations.Enumeration;

/// <summary>
/// Offers a new nickname, and another on each Next; OK gives it to the player, whose nickname
/// event updates the card and the account window at once.
/// </summary>
public class ChangeNickPopup : MonoBehaviour
{
    public UILabel nickLabel;

    public static GameObject Create()
    {
        GameObject prefab = AssetManager.instance.GetAssetInCache<GameObject>("prefabs/ui/common/ui_change_nick_popup");
        return NGUITools.AddChild(MonoSingleton<UIManager>.Instance.RootObject, prefab);
    }

    void Start()
    {
        OnNextClick();
    }

    // UI string 6 is the stem of the offered names.
    public void OnNextClick()
    {
        nickLabel.SetLabelText(string.Format("{0}{1}", StringTable.instance.GetString(StringType.UI, 6), Random.Range(100, 1000)));
    }

    public void OnOkeyClick()
    {
        Common common = Manager<SceneManager>.instance.PlayerObject.GetComponent<Common>();
        common.NickName = nickLabel.text;

        NGUITools.Destroy(gameObject);
        AudioManager.instance.Play2DAudio(200);
    }

    public void OnCancelClick()
    {
        NGUITools.Destroy(gameObject);
        AudioManager.instance.Play2DAudio(200);
    }
}
