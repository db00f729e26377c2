/*
 * Shows the account's nickname, level and rank, and refreshes the nickname through a static change
 * event while enabled.
 */
using UnityEngine;

public class CharInfoControl : MonoBehaviour
{
    public UILabel      nickName        = null;
    public UILabel      accLevel        = null;
    public UILabel      curRank         = null;
    /// <summary>
    /// 계급장
    /// </summary>
    public UISprite     emblemImage     = null;

    public void OnInit(Common com)
    {
        NGUIToolsEx.SetLabelText(nickName, com.NickName);
        NGUIToolsEx.SetLabelText(accLevel, com.Level);
        NGUIToolsEx.SetLabelText(curRank, com.rank);
    }

    void OnEnable()
    {
        Common.nickNameChangeDelegat += OnNickNameChange;
    }

    void OnDisable()
    {
        // Unsubscribing on disable keeps the static delegate from calling into this component
        // while it is inactive or destroyed.
        Common.nickNameChangeDelegat -= OnNickNameChange;
    }

    void OnNickNameChange(string name)
    {
        NGUIToolsEx.SetLabelText(nickName, name);
    }

    public void OnEmblemClick()
    {
        // Opens the account window only when none exists; the sound plays either way.
        if (AccountInfoWindow.instance == null)
            AccountInfoWindow.OnShow();

        CyvaNor.Pattern.Manager<AudioManager>.instance.Play2DAudio(200);
    }

}
