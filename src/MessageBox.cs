/*
 * Shows a single shared message box. The first OnShow instantiates it under the UI root and keeps
 * it across scene loads. Later calls reuse it, overwrite title, message, buttons and callback, and
 * bump a reference count. Clicking either button reports the choice to the callback. OnHide then
 * decrements the count and destroys the box only when the count falls to zero or below.
 */
using System;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Pattern;
using UnityEngine;

public class MessageBox : MonoBehaviour
{
    public UILabel          titleLabel      = null;
    public UILabel          messageLabel    = null;

    public UIImageButtonEx  okeyButton      = null;
    public UIImageButtonEx  cancelButton    = null;

    public System.Action<MsgType> clickEvent;

    public static GameObject instance = null;
    public static int refCount = 0;

    /// <summary>
    /// 메시지 박스 열기
    /// </summary>
    /// <param name="type"></param>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="action"></param>
    public static void OnShow(MsgType type, string title, string message, System.Action<MsgType> action = null)
    {
        if (instance == null)
        {
            GameObject asset = Singleton<AssetManager>.instance.GetAssetInCache<GameObject>("prefabs/ui/common/ui_message_box 1");

            GameObject panel = MonoSingleton<UIManager>.Instance.RootObject;
            instance = NGUITools.AddChild(panel, asset);
            DontDestroyOnLoad(instance);
        }

        MessageBox msgBox = instance.GetComponent<MessageBox>();

        if (msgBox != null)
        {
            NGUIToolsEx.SetLabelText(msgBox.titleLabel, title);
            NGUIToolsEx.SetLabelText(msgBox.messageLabel, message);

            msgBox.SetButton(type);
            msgBox.clickEvent = action;
            // Counted only when the MessageBox component was found. Two OnShow calls give refCount
            // 2, so the first click leaves the box up with the second call's text and callback.
            refCount++;
        }
    }

    public static void OnHide()
    {
        if (--refCount > 0)
        {
            return;
        }

        if (instance != null)
        {
            NGUITools.Destroy(instance);
            instance = null;
        }
    }

    public void OnOkeyClick()
    {
        if (clickEvent != null)
        {
            clickEvent(MsgType.Ok);
        }

        // The callback runs before hiding. If it opens another box, the count goes from 1 to 2 and
        // back to 1, and the box stays.
        MessageBox.OnHide();

        CyvaNor.Pattern.Manager<AudioManager>.instance.Play2DAudio(200);
    }

    public void OnCancelClick()
    {
        if (clickEvent != null)
        {
            clickEvent(MsgType.Cancel);
        }

        MessageBox.OnHide();

        CyvaNor.Pattern.Manager<AudioManager>.instance.Play2DAudio(200);
    }

    public void SetButton(MsgType type)
    {
        if (type == MsgType.Ok)
        {
            okeyButton.gameObject.SetActive(true);
            cancelButton.gameObject.SetActive(false);

            var pos = okeyButton.transform.localPosition;
            pos.x = 0;
            okeyButton.transform.localPosition = pos;
        }
        else
        {
            okeyButton.gameObject.SetActive(true);
            cancelButton.gameObject.SetActive(true);

            var pos = okeyButton.transform.localPosition;
            // With two buttons, OK mirrors Cancel across the centre, so Cancel at x 120 puts OK at
            // -120.
            pos.x = cancelButton.transform.localPosition.x * -1;
            okeyButton.transform.localPosition = pos;
        }
    }
}
