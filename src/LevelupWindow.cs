/*
 * Shows one level-up window at a time through static OnShow and OnHide. The window is built from a
 * cached prefab under the UI root, and its level and gold labels are filled in.
 */
using UnityEngine;
using CyvaNor.Pattern;

public class LevelupWindow : MonoBehaviour 
{
	public UILabel      levelUpCount;
	public UILabel      levelUpAinm;
	public UILabel      rewardGoldCount;

	/// <summary>
	/// The created window, or null when none is shown; while it is set, OnShow does nothing.
	/// </summary>
	public static GameObject instance = null;
	public static void OnShow(int level, int rewardGold)
	{
		if(instance == null)
		{
			GameObject prefab    = AssetManager.instance.GetAssetInCache<GameObject>("prefabs/ui/battle/ui_battle_levelup");
			GameObject uiRoot    = MonoSingleton<UIManager>.Instance.RootObject;
			instance = NGUITools.AddChild(uiRoot, prefab);

			LevelupWindow comp = instance.GetComponent<LevelupWindow>();
			if(comp != null) comp.OnInit(level, rewardGold);
		}

	}
	public static void OnHide()
	{
		if(instance != null)
		{
			NGUITools.Destroy(instance);
			// Reset so the next OnShow builds a new window.
			instance = null;
		}
	}
	
	void OnInit(int level, int rewardGold)
	{
		//levelUp Labels.
		levelUpCount.SetLabelText(level);
		// Both level labels get the same number.
		levelUpAinm.SetLabelText(level);

		//Reward Gold.
		rewardGoldCount.SetLabelText(rewardGold);

		AudioManager.instance.Play2DAudio((int)AudioEffect.UI_LEVELUP, 0f);
	}
	
	public void OnExitClick()
	{
		OnHide();

		AudioManager.instance.Play2DAudio((int)AudioEffect.UI_OPEN, 0f);
	}
}
