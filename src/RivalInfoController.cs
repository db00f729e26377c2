/*
 * Shows the rival's nickname, level and rank, read once in Start from the Common component on the
 * scene manager's rival object. Clicks on the emblem are forwarded to the UI manager, but only
 * when the emblem has a BoxCollider.
 */
using UnityEngine;
using System.Text;
using CyvaNor.Pattern;
using CyvaNor.Declarations;
using CyvaNor.Declarations.Enumeration;

public class RivalInfoController : MonoBehaviour
{
    public UILabel nickName;
    public UILabel level;
    public UILabel ranking;
    public UITexture emblem;

    private Common rivalInfo;

    void Awake()
    {
        if (emblem == null)
        {
            return;
        }

        BoxCollider collider = emblem.GetComponent<BoxCollider>();
        if (collider != null)
        {
            UIEventListener.Get(emblem.gameObject).onClick += OnAvatarClick;
        }
    }

    // Use this for initialization
    void Start()
    {
        GameObject rival = Manager<SceneManager>.instance.RivalObject;

        if (rival == null)
        {
        }
        else
        {
            rivalInfo = rival.GetComponent<Common>();
        }

        SetCharInfo();
    }

    void Update()
    {
    }

    void OnAvatarClick(GameObject go)
    {
        MonoSingleton<UIManager>.Instance.OnAvatarClick();
    }

    /// <summary>
    /// Does nothing without rival data. The level label becomes the UI level string, a space and
    /// the number, so level 12 shows as the prefix followed by " 12". The ranking label is
    /// optional.
    /// </summary>
    public void SetCharInfo()
    {
        if (rivalInfo == null)
        {
            return;
        }

        StringBuilder strLvBuilder = new StringBuilder();

        nickName.text = rivalInfo.NickName;

        string strLevel = Singleton<StringTable>.Instance.GetString(StringType.UI, 1);
        strLvBuilder.Append(strLevel);
        strLvBuilder.Append(" ");
        strLvBuilder.Append(rivalInfo.Level);
        level.text = strLvBuilder.ToString();

        if (ranking != null)
        {
            ranking.text = rivalInfo.rank.ToString();
        }
    }
}
