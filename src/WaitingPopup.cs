using UnityEngine;
using CyvaNor.Pattern;

/// <summary>
/// Covers the screen while a request is pending, as one static instance under the UI root.
/// </summary>
public class WaitingPopup : MonoBehaviour
{
    public static GameObject instance = null;

    public static void OnShow()
    {
        if (instance == null)
        {
            GameObject prefab = AssetManager.instance.GetAssetInCache<GameObject>("prefabs/ui/common/ui_waiting_popup");
            instance = NGUITools.AddChild(MonoSingleton<UIManager>.Instance.RootObject, prefab);
            Debug.Log("waiting popup shown");
        }
    }

    public static void OnHide()
    {
        if (instance != null)
        {
            NGUITools.Destroy(instance);
            instance = null;
            Debug.Log("waiting popup hidden");
        }
    }
}
