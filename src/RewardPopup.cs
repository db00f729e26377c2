using UnityEngine;
using CyvaNor.Pattern;

/// <summary>
/// The victory reward popup. Closing it goes through UIManager.HideReward, which tells the result
/// screen that the reward step is done.
/// </summary>
public class RewardPopup : MonoBehaviour
{
    public void OnOkeyClick()
    {
        MonoSingleton<UIManager>.Instance.HideReward();
        AudioManager.instance.Play2DAudio(202);
    }
}
