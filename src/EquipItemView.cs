/*
 * Shows one equipment item's details and lets the player buy it, equip it and open a comparison
 * panel. One of SetWeapon, SetArmor, SetHelmet or SetMount looks the item up in the ItemTable
 * singleton by index. It fills the icon, name, required level, description and cost, and stores
 * the type and index in fields that the buy handler later passes to the network and shop managers.
 * Awake finds the buy button's child widgets and registers the click handlers, so it must run
 * before a Set call writes to those widgets. The compare panel gets the current item type only
 * while it is active in the hierarchy.
 */
using UnityEngine;
using System.Text;
using CyvaNor.Pattern;
using CyvaNor.Declarations;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Message;

public class EquipItemView : MonoBehaviour
{
    // reference from unity editor
    public GameObject compareItemView;
    public UIImageButton compareButton;
    public UISprite icon;
    public UILabel itemName;
    public UILabel enhance;
    public UILabel require;
    public UISprite enhanceGauge;
    public UILabel spec;
    public UILabel option;
    public UILabel description;
    public UILabel weight;
    public GameObject buyEnhanceBtn;
    public GameObject equipBtn;
    public UILabel totalWeight;
    public UILabel equipWeight;
    /// <summary>
    /// Indexed by the numeric value of the item row's Type, so the array needs an entry for every
    /// Type value the item tables return; a shorter array makes the Set methods throw
    /// IndexOutOfRangeException.
    /// </summary>
    public UIAtlas[] itemAtlases;

    // do not reference
    private UILabel buyEnhanceLabel;
    /// <summary>
    /// These three are found by child name in Awake and stay null if the buy button or that child
    /// is absent; the setters that write to them expect them to have been found.
    /// </summary>
    private UISprite buyEnhanceIcon;
    private UILabel buyEnhanceCost;

    /// <summary>
    /// Category and table index of the item on display, written by the Set methods and read when a
    /// buy is confirmed; before any Set call they are Weapon (from Awake) and 0.
    /// </summary>
    private ItemType itemType;
    private int itemIndex;

    /// <summary>
    /// Written only by CheckTotalWeight and read through IsOverWeight.
    /// </summary>
    private bool isOverWeight;


    public bool IsOverWeight
    {
        get
        {
            return isOverWeight;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Each child lookup is guarded on its own, so a missing child leaves only its own field
        // null.
        if (buyEnhanceBtn != null)
        {
            // Declaration and Initialization children object
            Transform buyEnhanceTransform = buyEnhanceBtn.transform.FindChild("desc");
            if (buyEnhanceTransform != null)
            {
                buyEnhanceLabel = buyEnhanceTransform.GetComponent<UILabel>();
            }
            Transform buyEnhanceIconTransform = buyEnhanceBtn.transform.FindChild("icon");
            if (buyEnhanceIconTransform != null)
            {
                buyEnhanceIcon = buyEnhanceIconTransform.GetComponent<UISprite>();
            }
            Transform buyEnhanceCostTransform = buyEnhanceBtn.transform.FindChild("cost");
            if (buyEnhanceCostTransform != null)
            {
                buyEnhanceCost = buyEnhanceCostTransform.GetComponent<UILabel>();
            }

            // Event Register
            UIEventListener.Get(buyEnhanceBtn).onClick += OnBuyEnhanceBtnClick;
        }

        if (equipBtn != null)
        {
            UIEventListener.Get(equipBtn).onClick += OnEquipBtnClick;
        }

        if (compareButton != null)
        {
            UIEventListener.Get(compareButton.gameObject).onClick += OnCompareBtnClick;
        }

        if (compareItemView != null)
        {
            UIEventListener.Get(compareItemView).onClick += OnCompareViewClick;
            // The panel starts hidden; the compare button shows it and a click on the panel hides
            // it again.
            compareItemView.SetActive(false);
        }
        itemType = ItemType.Weapon;
    }

    // Use this for initialization
    void Start()
    {
        MonoSingleton<UIManager>.Instance.SetEquipBadge(ItemType.Armor, true);
    }

    void Update()
    {
    }

    private void SetItemIcon(UIAtlas atlas, string iconStr)
    {
        icon.atlas = atlas;
        icon.spriteName = iconStr;
    }

    private void SetItemName(string str)
    {
        itemName.text = str;
    }

    public void SetItemEnhance(int step)
    {
        enhance.text = step.ToString();
        // The gauge treats ten steps as full: step 3 gives a fill of 0.3, and step 10 gives 1.
        enhanceGauge.fillAmount = step / 10.0f;
    }

    private void SetItemRequireLevel(int level)
    {
        require.text = level.ToString();
    }

    private void SetItemDescription(string str)
    {
        description.text = str;
    }

    /// <summary>
    /// When isActive is false the label is hidden and its old text is kept; the value is written
    /// only when the label is shown.
    /// </summary>
    private void SetItemWeight(bool isActive, int weightValue = 0)
    {
        //weight
        weight.gameObject.SetActive(isActive);
        if (isActive)
            weight.text = weightValue.ToString();
    }

    private void SetBuyEnhanceLabel(ItemType type, int index)
    {
        if (CyvaNor.Declarations.Enumeration.ItemType.Mount.Equals(type))
        {
            type = CyvaNor.Declarations.Enumeration.ItemType.Weapon;
        }

        buyEnhanceLabel.text = Singleton<StringTable>.Instance.GetString(StringType.UI, 302);
    }

    /// <summary>
    /// Switches the buy button's currency sprite by name, gold when isGold is true and jewel
    /// otherwise.
    /// </summary>
    private void SetBuyEnhanceIcon(bool isGold)
    {
        if (isGold)
        {
            buyEnhanceIcon.spriteName = "img_gold";
        }
        else
        {
            buyEnhanceIcon.spriteName = "img_jewel";
        }
    }

    private void SetBuyEnhanceCost(int cost)
    {
        buyEnhanceCost.text = cost.ToString();
    }


    private void SetArmorSpec(ArmorData data)
    {
    }

    private void SetHelmetSpec(HelmetData data)
    {
    }

    private void SetWeaponSpec(WeaponData data)
    {
    }

    private void SetMountSpec(MountData data)
    {
    }

    /// <summary>
    /// Passes the current item type to the panel's components through Unity's SendMessage, which
    /// calls a method named SetItemType on them. It returns without effect when the panel is
    /// unassigned, inactive in the hierarchy or has no CompareItemView, so callers can invoke it
    /// after every change without checking first.
    /// </summary>
    private void SetCompareView()
    {
        if (compareItemView == null)
        {
            return;
        }
        if (!compareItemView.activeInHierarchy)
        {
            return;
        }

        CompareItemView view = compareItemView.GetComponent<CompareItemView>();
        if (view == null)
        {
            return;
        }
        view.SendMessage("SetItemType", itemType);
    }

    void SetMaxLoadge()
    {
        CheckTotalWeight();
    }

    /// <summary>
    /// Writes the summed weight into equipWeight, then compares it with totalWeight again.
    /// </summary>
    void SetEquipWeight()
    {
        int weaponWeight = 0;
        int armorWeight = 0;
        int helmetWeight = 0;

        int sumWeight = weaponWeight + armorWeight + helmetWeight;

        equipWeight.text = sumWeight.ToString();

        CheckTotalWeight();
    }

    /// <summary>
    /// Compares the two labels' text as integers: with totalWeight "100" and equipWeight "120" the
    /// equip label turns red and isOverWeight becomes true, while equal values count as within the
    /// limit. int.Parse throws if either label holds empty or non-numeric text, so both labels must
    /// hold numbers before this runs.
    /// </summary>
    void CheckTotalWeight()
    {
        if (int.Parse(totalWeight.text) < int.Parse(equipWeight.text))
        {
            equipWeight.color = Color.red;
            isOverWeight = true;
        }
        else
        {
            equipWeight.color = Color.white;
            isOverWeight = false;
        }
    }

    /// <summary>
    /// Each Set method keeps the same order: it records the type and index first so that later
    /// handlers see the new item, then fills the widgets from the table row, and refreshes the
    /// comparison panel last so the panel receives the new type.
    /// </summary>
    public void SetWeapon(int index)
    {
        itemType = CyvaNor.Declarations.Enumeration.ItemType.Weapon;
        itemIndex = index;

        WeaponData data = Singleton<ItemTable>.Instance.GetWeaponData(index);

        // The atlas is chosen by the row's Type, so a Type with numeric value 2 uses
        // itemAtlases[2].
        SetItemIcon(itemAtlases[(int)data.Type], data.icon);
        SetItemName(data.name);
        SetItemRequireLevel(data.equipLevel);
        SetWeaponSpec(data);
        SetItemDescription(data.desc);
        SetBuyEnhanceLabel(itemType, index);
        SetBuyEnhanceCost(data.buyCost);

        SetCompareView();
    }

    /// <summary>
    /// Same steps as SetWeapon, using the armor table row.
    /// </summary>
    public void SetArmor(int index)
    {
        itemType = CyvaNor.Declarations.Enumeration.ItemType.Armor;
        itemIndex = index;

        ArmorData data = Singleton<ItemTable>.Instance.GetArmorData(index);

        SetItemIcon(itemAtlases[(int)data.Type], data.icon);
        SetItemName(data.name);
        SetItemRequireLevel(data.equipLevel);
        SetArmorSpec(data);
        SetItemDescription(data.desc);
        SetBuyEnhanceLabel(itemType, index);
        SetBuyEnhanceCost(data.buyCost);

        SetCompareView();
    }

    /// <summary>
    /// Same steps as SetWeapon, using the helmet table row.
    /// </summary>
    public void SetHelmet(int index)
    {
        itemType = CyvaNor.Declarations.Enumeration.ItemType.Helmet;
        itemIndex = index;

        HelmetData data = Singleton<ItemTable>.Instance.GetHelmetData(index);

        SetItemIcon(itemAtlases[(int)data.Type], data.icon);
        SetItemName(data.name);
        SetItemRequireLevel(data.equipLevel);
        SetHelmetSpec(data);
        SetItemDescription(data.desc);
        SetBuyEnhanceLabel(itemType, index);
        SetBuyEnhanceCost(data.buyCost);

        SetCompareView();
    }

    /// <summary>
    /// Same steps as SetWeapon, using the mount table row.
    /// </summary>
    public void SetMount(int index)
    {
        itemType = CyvaNor.Declarations.Enumeration.ItemType.Mount;
        itemIndex = index;

        MountData data = Singleton<ItemTable>.Instance.GetMountData(index);

        SetItemIcon(itemAtlases[(int)data.Type], data.icon);
        SetItemName(data.name);
        SetItemRequireLevel(data.equipLevel);
        SetMountSpec(data);
        SetItemDescription(data.desc);
        SetBuyEnhanceLabel(itemType, index);
        SetBuyEnhanceCost(data.buyCost);

        SetCompareView();
    }

    /// <summary>
    /// Both toggles do nothing when the reference was not assigned in the editor.
    /// </summary>
    public void SetActiveCompareView(bool isActive)
    {
        if (compareItemView != null)
        {
            compareItemView.SetActive(isActive);
        }
    }

    public void SetActiveCompareButton(bool isActive)
    {
        if (compareButton != null)
        {
            compareButton.gameObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// Uses a two-step confirmation. If the first OkCancel box returns Ok, it sends the purchase
    /// request, then opens a second box with the same title that asks whether to equip. A result of
    /// 1 there selects the item in the shop manager, applies the equipment through the UI manager
    /// and refreshes the comparison panel. The callbacks read itemType and itemIndex when they run,
    /// not when the button was clicked.
    /// </summary>
    private void OnBuyEnhanceBtnClick(GameObject go)
    {
        string title = Singleton<StringTable>.Instance.GetString(StringType.UI, 100);
        string msg = Singleton<StringTable>.Instance.GetString(StringType.UI, 102);
        MessageBox.OnShow(MsgType.OkCancel, title, msg, (ret) =>
        {
            if (ret == MsgType.Ok)
            {
                MonoSingleton<NetManager>.Instance.SendItemBuy(itemType, itemIndex);
                string setItemMsg = Singleton<StringTable>.Instance.GetString(StringType.UI, 105);
                MonoSingleton<UIManager>.Instance.MessageBox(MsgType.OkCancel, title, setItemMsg, (result) =>
                {
                    if (result == 1)
                    {
                        Singleton<ShopManager>.Instance.SelShopItem(itemType, itemIndex);
                        MonoSingleton<UIManager>.Instance.SetEquipItem();
                        SetCompareView();
                    }
                });
            }
        });
    }

    /// <summary>
    /// Equipping goes through the UI manager, and the comparison panel is refreshed afterwards.
    /// </summary>
    void OnEquipBtnClick(GameObject go)
    {
        MonoSingleton<UIManager>.Instance.SetEquipItem();
        SetCompareView();
    }

    /// <summary>
    /// Shows the panel before refreshing it, because SetCompareView skips a panel that is not
    /// active in the hierarchy.
    /// </summary>
    void OnCompareBtnClick(GameObject go)
    {
        SetActiveCompareView(true);
        SetActiveCompareButton(false);

        SetCompareView();
    }

    /// <summary>
    /// A click anywhere on the panel closes it and brings back the compare button.
    /// </summary>
    void OnCompareViewClick(GameObject go)
    {
        SetActiveCompareView(false);
        SetActiveCompareButton(true);
    }
}
