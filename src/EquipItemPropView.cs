/*
 * Shows the stats of a chosen item side by side with the stats of the item of the same type that
 * the player has equipped. OnEquipItem reads both items from the item table, picks up to four
 * stats by item type and passes each pair to SetItemProp, which fills one progress bar scaled to
 * the larger of the two values. For mounts it also fills two text rows with the new item's
 * critical rates as whole percentages. OnInit must run first, because it caches the label
 * components that SetItemProp and SetOptionLabel write into.
 */
using UnityEngine;

using CyvaNor;
using CyvaNor.Declarations;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Pattern;
using CyvaNor.Message;

/// <summary>
/// 아이템 능력치 뷰
/// </summary>
public class EquipItemPropView : MonoBehaviour {
    //-----Property-----
    public UIProgressBarEx[] progressBars;
    /// <summary>
    /// Text rows, each with "label_name" and "label_value" children; only mount items fill them,
    /// through SetOptionLabel.
    /// </summary>
    public GameObject[] optionLabels;

    //-----Field-----
    private int equipItem;
    private ItemType equipType;

    /// <summary>
    /// Caches built by OnInit, in the same order as progressBars and optionLabels, so index i of a
    /// cache belongs to row or bar i.
    /// </summary>
    private UILabelEx[] titleLabel;
    private UILabel[] optionDescs;
    private UILabel[] optionValues;

    /// <summary>
    /// Guards OnInit so that a call from Start and an explicit call from the window do not cache
    /// twice.
    /// </summary>
    private bool isInitialize = false;

    private void Start() {
        if (!isInitialize)
            this.OnInit();
    }

    /// <summary>
    /// For each bar, caches the UILabelEx on its "label_name" child; for each option row, caches
    /// the name and value labels. It hides every bar and row, so nothing shows until OnEquipItem
    /// fills it.
    /// </summary>
    public void OnInit() {
        if (isInitialize)
            return;

        Transform trans = null;
        Transform title = null;
        
        if (progressBars != null && progressBars.Length > 0) {
            titleLabel = new UILabelEx[progressBars.Length];

            for (int i = 0; i < progressBars.Length; i++) {
                // Assumes every bar has a "label_name" child; the cache entry is then used by
                // SetItemProp to set the stat title.
                trans = progressBars[i].transform.Find("label_name");
                titleLabel[i] = trans.GetComponent<UILabelEx>();

                progressBars[i].gameObject.SetActive(false);
            }
        }

        if (optionLabels != null && optionLabels.Length > 0) {
            optionDescs = new UILabel[optionLabels.Length];
            optionValues = new UILabel[optionLabels.Length];

            for (int i = 0; i < optionLabels.Length; i++) {
                trans = optionLabels[i].transform.Find("label_name");
                optionDescs[i] = trans.GetComponent<UILabel>();

                trans = optionLabels[i].transform.Find("label_value");
                optionValues[i] = trans.GetComponent<UILabel>();

                optionLabels[i].SetActive(false);
            }
        }

        isInitialize = true;
    }

    /// <summary>
    /// Compares the item at index in the type's table with the item currently in the player's
    /// Equipment for that type. It returns without changes if the new item is not in the table.
    /// </summary>
    public void OnEquipItem(ItemType type, int index) {
        ItemData newData = ItemTable.instance.GetData(type, index);

        if (newData == null)
            return;

        GameObject player = SceneManager.instance.PlayerObject;
        Equipment equipment = player.GetComponent<Equipment>();

        // The old values always come from the player's equipped item, so after equipping the shown
        // item both bars show the same value.
        int oldIdex = equipment.EquipIndices[type];

        // Option rows are hidden on every call, so after a switch from a mount to another type
        // none of the mount's percentage rows stay visible.
        if (optionLabels != null) {
            for (int i = 0; i < optionLabels.Length; i++)
                optionLabels[i].SetActive(false);
        }

        switch (type) {
            case ItemType.Armor: {
                    ArmorData compData = (ArmorData)newData;
                    ArmorData oldData = ItemTable.instance.GetData(ItemType.Armor, oldIdex) as ArmorData;

                    // Bar length is scaled to the larger of the two values. For example, defense
                    // 10 equipped against 15 shown gives amount 15.
                    float maxDefense = Mathf.Max(oldData.defense, compData.defense);
                    string label = StringTable.instance.GetString(StringType.UI, 301);
                    SetItemProp(0, label, maxDefense, oldData.defense, compData.defense);

                    float maxHp = Mathf.Max(oldData.hp, compData.hp);
                    label = StringTable.instance.GetString(StringType.UI, 314);
                    SetItemProp(1, label, maxHp, oldData.hp, compData.hp);

                    // Rates are stored as fractions and shown times 100; 0.05 against 0.12 gives
                    // amount 12 with values 5 and 12.
                    float maxCritical = Mathf.Max(oldData.criticalDodgeRate, compData.criticalDodgeRate) * 100;
                    label = StringTable.instance.GetString(StringType.UI, 315);
                    SetItemProp(2, label, maxCritical, oldData.criticalDodgeRate * 100, compData.criticalDodgeRate * 100);

                    // Armor, helmet and weapon fill only three stats, so the fourth bar is hidden.
                    progressBars[3].gameObject.SetActive(false);
                    break;
                }
            case ItemType.Helmet: {
                    HelmetData compData = (HelmetData)newData;
                    HelmetData oldData = ItemTable.instance.GetData(ItemType.Helmet, oldIdex) as HelmetData;

                    float maxDefense = Mathf.Max(oldData.defense, compData.defense);
                    string label = StringTable.instance.GetString(StringType.UI, 301);
                    SetItemProp(0, label, maxDefense, oldData.defense, compData.defense);

                    float maxHp = Mathf.Max(oldData.hp, compData.hp);
                    label = StringTable.instance.GetString(StringType.UI, 314);
                    SetItemProp(1, label, maxHp, oldData.hp, compData.hp);

                    float maxCritical = Mathf.Max(oldData.criticalDodgeRate, compData.criticalDodgeRate) * 100;
                    label = StringTable.instance.GetString(StringType.UI, 315);
                    SetItemProp(2, label, maxCritical, oldData.criticalDodgeRate * 100, compData.criticalDodgeRate * 100);

                    progressBars[3].gameObject.SetActive(false);
                    break;
                }
            case ItemType.Weapon: {
                    WeaponData compData = (WeaponData)newData;
                    WeaponData oldData = ItemTable.instance.GetData(ItemType.Weapon, oldIdex) as WeaponData;

                    float maxDamge = Mathf.Max(oldData.damage, compData.damage);
                    string label = StringTable.instance.GetString(StringType.UI, 300);
                    SetItemProp(0, label, maxDamge, oldData.damage, compData.damage);

                    float maxAimAccel = Mathf.Max(oldData.aimAccelFactor, compData.aimAccelFactor);
                    label = StringTable.instance.GetString(StringType.UI, 322);
                    SetItemProp(1, label, maxAimAccel, oldData.aimAccelFactor, compData.aimAccelFactor);

                    float maxCritical = Mathf.Max(oldData.criticalRate, compData.criticalRate) * 100;
                    label = StringTable.instance.GetString(StringType.UI, 316);
                    SetItemProp(2, label, maxCritical, oldData.criticalRate * 100, compData.criticalRate * 100);

                    progressBars[3].gameObject.SetActive(false);
                    break;
                }
            // Mounts use all four bars and also the two option rows for the new item's critical
            // rates.
            case ItemType.Mount: {
                    MountData compData = (MountData)newData;
                    MountData oldData = ItemTable.instance.GetData(ItemType.Mount, oldIdex) as MountData;

                    float maxMoveSpeed = Mathf.Max(oldData.moveSpeed, compData.moveSpeed);
                    string label = StringTable.instance.GetString(StringType.UI, 317);
                    SetItemProp(0, label, maxMoveSpeed, oldData.moveSpeed, compData.moveSpeed);

                    float maxHp = Mathf.Max(oldData.hp, compData.hp);
                    label = StringTable.instance.GetString(StringType.UI, 314);
                    SetItemProp(1, label, maxHp, oldData.hp, compData.hp);

                    float maxDamge = Mathf.Max(oldData.damage, compData.damage);
                    label = StringTable.instance.GetString(StringType.UI, 300);
                    SetItemProp(2, label, maxDamge, oldData.damage, compData.damage);

                    float maxDefense = Mathf.Max(oldData.defense, compData.defense);
                    label = StringTable.instance.GetString(StringType.UI, 301);
                    SetItemProp(3, label, maxDefense, oldData.defense, compData.defense);

                    string optionLabel = StringTable.instance.GetString(StringType.UI, 323);
                    // The rate is rounded to a whole percent, so 0.237 is shown as "24%".
                    int criticalRate = Mathf.RoundToInt(compData.criticalRate * 100);
                    int criticalDodgeRate = Mathf.RoundToInt(compData.criticalDodgeRate * 100);
                    string optionValue = string.Format("{0}%", criticalRate.ToString());
                    SetOptionLabel(0, optionLabel, optionValue);

                    optionLabel = StringTable.instance.GetString(StringType.UI, 324);
                    optionValue = string.Format("{0}%", criticalDodgeRate.ToString());
                    SetOptionLabel(1, optionLabel, optionValue);
                    break;
                }
        }
    }

    /// <summary>
    /// Does nothing when the index is past the end of optionLabels.
    /// </summary>
    private void SetOptionLabel(int index, string label, string value) {
        if (optionLabels != null && optionLabels.Length > index) {
            optionLabels[index].SetActive(true);
            
            NGUIToolsEx.SetLabelText(optionDescs[index], label);
            NGUIToolsEx.SetLabelText(optionValues[index], value);
        }
    }

    /// <summary>
    /// Fills one bar with a stat pair, or does nothing if the index has no bar. The shorter of the
    /// two values is drawn as value and the longer as comparison, and compDalta keeps the signed
    /// change from old to new.
    /// </summary>
    private void SetItemProp(int index, string title, float amount, float oldValue, float newValue) {
        if (progressBars == null || progressBars.Length <= index) {
            return;
        }

        UIProgressBarEx progressBar = progressBars[index];
        progressBar.mAmount = amount;
        progressBar.mValueLerpPow = 3f;
        progressBar.mCompLerpPow = 4f;
        
        // Both expressions equal the plain values; they are then divided by amount to give ratios
        // from 0 to 1.
        float oldRatio = amount - (amount - oldValue);
        float newRatio = amount - (amount - newValue);

        // A zero value gives ratio 0 with no division, so when both items have 0 and amount is 0
        // the bar is empty rather than NaN.
        oldRatio = oldRatio == 0 ? 0 : oldRatio / amount;
        newRatio = newRatio == 0 ? 0 : newRatio / amount;

        // Worked case: old 10, new 15, amount 15 gives ratios 0.667 and 1, so value 0.667,
        // comparison 1 and compDalta 0.333. A downgrade (15 to 10) gives the same value and
        // comparison but compDalta -0.333.
        progressBar.value = Mathf.Min(oldRatio, newRatio);
        progressBar.comparison = Mathf.Max(oldRatio, newRatio);
        progressBar.compDalta = newRatio - oldRatio;

        NGUIToolsEx.SetLabelText(titleLabel[index], title);
        progressBar.gameObject.SetActive(true);
    }

}
