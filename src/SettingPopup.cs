using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Declarations.Enumeration;

/// <summary>
/// Settings: sound on or off, volume, control type and vibration. Each button applies its
/// setting at once through the manager that saves it.
/// </summary>
public class SettingPopup : MonoBehaviour
{
    public UILabel soundLabel;
    public UILabel volumeLabel;
    public UILabel controlLabel;
    public UILabel vibrateLabel;

    public static GameObject instance = null;

    /// <summary>
    /// The lobby's top bar opens it with the scene-change effect, as the lobby windows open; the
    /// account window opens it over itself without one.
    /// </summary>
    public static void OnShow(bool effect)
    {
        if (instance == null)
        {
            GameObject prefab = AssetManager.instance.GetAssetInCache<GameObject>("prefabs/ui/common/ui_setting_popup");
            instance = NGUITools.AddChild(MonoSingleton<UIManager>.Instance.RootObject, prefab);
        }

        if (effect)
        {
            MonoSingleton<UIManager>.Instance.ShowSceneChageEffect(Color.black, 0.5f);
        }
    }

    public static void OnHide()
    {
        if (instance != null)
        {
            NGUITools.Destroy(instance);
            instance = null;
        }
    }

    void Start()
    {
        Refresh();
    }

    // UI strings 2 and 3 are on and off, 4 and 5 the sensor and touch controls.
    string OnOff(bool on)
    {
        return StringTable.instance.GetString(StringType.UI, on ? 2 : 3);
    }

    void Refresh()
    {
        soundLabel.SetLabelText(OnOff(!AudioManager.instance.MuteSound));
        volumeLabel.SetLabelText(string.Format("{0}%", Mathf.RoundToInt(AudioManager.instance.AudioVolume * 100)));
        controlLabel.SetLabelText(StringTable.instance.GetString(StringType.UI, InputManager.InputControl == ControlType.Sensor ? 4 : 5));
        vibrateLabel.SetLabelText(OnOff(InputManager.Vibrate));
    }

    public void OnSoundClick()
    {
        AudioManager.instance.MuteSound = !AudioManager.instance.MuteSound;
        Refresh();
    }

    public void OnVolumeUpClick()
    {
        AudioManager.instance.AudioVolume = Mathf.Min(Mathf.Round(AudioManager.instance.AudioVolume * 10 + 1) / 10, 1f);
        Refresh();
    }

    public void OnVolumeDownClick()
    {
        AudioManager.instance.AudioVolume = Mathf.Max(Mathf.Round(AudioManager.instance.AudioVolume * 10 - 1) / 10, 0f);
        Refresh();
    }

    public void OnControlClick()
    {
        InputManager.InputControl = InputManager.InputControl == ControlType.Sensor ? ControlType.Touch : ControlType.Sensor;
        Refresh();
    }

    public void OnVibrateClick()
    {
        InputManager.Vibrate = !InputManager.Vibrate;
        Refresh();
    }

    public void OnCloseClick()
    {
        OnHide();
        AudioManager.instance.Play2DAudio(200);
    }
}
