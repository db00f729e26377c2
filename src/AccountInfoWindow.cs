/*
 * Shows a lobby panel with the local player's account and battle figures, kept as one static
 * GameObject built from a cached prefab under the UI root. OnShow creates the panel only when none
 * exists, then sends OnInit by message so every show refreshes the labels. OnHide destroys the
 * panel and clears the static reference so the next OnShow builds a fresh one. OnInit reads the
 * player's Common and Ability components plus table rows keyed by level and DocIndex, and
 * subscribes to nickname changes until the panel is disabled.
 */
using UnityEngine;

using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Extension;
using CyvaNor.Pattern;
using CyvaNor.Input;

public class AccountInfoWindow : MonoBehaviour {
	public UILabel		nickName;
	public UILabel		className;
	public UILabel		accLevel;
	public UILabel		accExp;
	public UILabel		nextExp;
	public UILabel		accNum;
	public UILabel		highWinning;

	public UILabel		curRank;
	public UILabel		bestRank;
	public UILabel		battleCount;
	public UILabel		winCount;

	public static GameObject instance = null;
	public static void OnShow()
	{
		if (instance == null)
		{
			GameObject prefab = Singleton<AssetManager>.instance.GetAssetInCache<GameObject>("prefabs/ui/lobby/ui_lobby_player_battle_info_center_prefab");
			GameObject uiRootObject = MonoSingleton<UIManager>.Instance.RootObject;
			instance = NGUITools.AddChild(uiRootObject, prefab);
		}
		
		// Guards the message for the case where no panel exists after the creation attempt.
		if (instance != null)
		{
			// SendMessage reaches the OnInit method on every component of the panel's root object,
			// including this class.
			instance.SendMessage ("OnInit");
		}
	}
	public static void OnHide()
	{
		if(instance != null)
		{
			NGUITools.Destroy(instance);
			// Clearing the reference stops OnShow from reusing the destroyed panel.
			instance = null;
		}
	}


	public void OnInit()
	{
		GameObject playerObj = Manager<SceneManager>.instance.PlayerObject;
		
		Common common = playerObj.GetComponent<Common>();
		Ability ability = playerObj.GetComponent<Ability>();
		
		// The level row supplies lvExp, which the nextExp label shows beside the current
		// experience.
		LevelData		levelData	= Singleton<LevelTable>.instance[common.Level];
		CharData		charData	= Singleton<CharTable>.instance[common.DocIndex];
		
		nickName.SetLabelText(common.NickName);
		className.SetLabelText(charData.name);
		accLevel.SetLabelText(common.Level);
		accExp.SetLabelText(ability.CurExp);
		nextExp.SetLabelText(levelData.lvExp);
		accNum.SetLabelText(0);
		highWinning.SetLabelText(common.HighestWinCount);
		curRank.SetLabelText(common.TotalScore);
		bestRank.SetLabelText(common.HighestScore);
		battleCount.SetLabelText(0);
		winCount.SetLabelText(0);

        // OnDisable removes this handler, so nickname changes reach the label only while the
        // window is enabled. It is removed first, so a repeated OnInit adds it once.
        Common.nickNameChangeDelegat -= OnNickNameChange;
        Common.nickNameChangeDelegat += OnNickNameChange;
	}

    /// <summary>
    /// Destroying the panel in OnHide also disables it, so this runs then as well and the static
    /// delegate keeps no handler for a destroyed label.
    /// </summary>
    void OnDisable()
    {
        Common.nickNameChangeDelegat -= OnNickNameChange;
    }

    void OnNickNameChange( string name )
    {
        nickName.SetLabelText(name);
    }

	public void OnChangeNickClick()
	{
		GameObject obj = ChangeNickPopup.Create();
		Manager<AudioManager>.instance.Play2DAudio(200, 0f);
	}

	public void OnBattleMessageClick()
	{
		GameObject obj = ChangeMessagePopup.Create();
	}
	
	public void OnSupportClick()
	{
		Application.OpenURL("https://www.facebook.com/examplegame");
	}
	
	public void OnSettingClick()
	{
		SettingPopup.OnShow(false);
		Manager<AudioManager>.instance.Play2DAudio(200, 0f); //효과음 OK
	}
	
	/// <summary>
	/// Closes the panel through the static OnHide, which destroys the shared instance rather than
	/// just this component.
	/// </summary>
	public void OnExitClick()
	{
		OnHide();
		Manager<AudioManager>.instance.Play2DAudio(200, 0f); //효과음 OK
	}



}
