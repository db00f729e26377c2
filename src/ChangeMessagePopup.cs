using UnityEngine;
using CyvaNor.Pattern;

/// <summary>
/// Shows the battle message the rivals see; its button closes it.
/// </summary>
public class ChangeMessagePopup : MonoBehaviour
{
    public static GameObject Create()
    {
        GameObject prefab = AssetManager.instance.GetAssetInCache<GameObject>("prefabs/ui/common/ui_change_message_popup");
        return NGUITools.AddChild(MonoSingleton<UIManager>.Instance.RootObject, prefab);
    }

    public void OnCloseClick()
    {
        NGUITools.Destroy(gameObject);
        AudioManager.instance.Play2DAudio(200);
    }
}
