/*
 * Drives the equipment shop window: one shared instance, a stat comparison view, an info view and
 * a slot list for the selected item type. Each time the window is enabled it resets to armor and
 * the player's equipped armor, rebuilds the list and listens for inventory additions. Buttons
 * switch the type, pick an item, equip or buy it, and each action refreshes the views that depend
 * on it. The selected type and index are mirrored into ShopManager.
 */
using UnityEngine;

using CyvaNor.Pattern;
using CyvaNor.Declarations;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Message;

/// <summary>
/// 아이템 상점 윈도우
/// </summary>
public class EquipItemWindow : MonoBehaviour {
    /// <summary>
    /// Set on the first OnShow; later shows reuse this object instead of building a new one.
    /// </summary>
    public static EquipItemWindow instance = null;

    public UIAtlas itemIconAtlas;

    public EquipItemInfoView equipItemInfo;
    public EquipItemPropView equipItemProp;
    public EquipItemScroll equipItemScroll;
    
    private int selItemIndex;
    public int SelItemIndex { get { return selItemIndex; } }

    private ItemType selItemType;
    public ItemType SelItemType { get { return selItemType; } }
    
    /// <summary>
    /// Creates the window under the UI root on first use, then enables it, which runs OnEnable. The
    /// banner ad is stopped except while the current game state is BattleGameState.
    /// </summary>
    public static void OnShow() {
        if (instance == null) {
            GameObject asset = AssetManager.instance.GetAssetInCache<GameObject>("prefabs/ui/shop/equip/ui_equip_item_window");
            GameObject uiRoot = MonoSingleton<UIManager>.Instance.RootObject;
            GameObject go = NGUITools.AddChild(uiRoot, asset);

            instance = go.GetComponent<EquipItemWindow>();
        }

        if (instance != null) {
            GameState curState = MonoSingleton<GameStateManager>.Instance.CurrentState;
            if (curState.GetRTTI() != typeof(BattleGameState)) {
                MonoSingleton<AdManager>.Instance.StopBannerView();
            }

            instance.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the window only if it is active, and restarts the banner under the same battle-state
    /// rule as OnShow.
    /// </summary>
    public static void OnHide() {
        if (instance != null && instance.gameObject.activeSelf) {
            GameState curState = MonoSingleton<GameStateManager>.Instance.CurrentState;
            if (curState.GetRTTI() != typeof(BattleGameState)) {
                MonoSingleton<AdManager>.Instance.StartBannerView();
            }

            instance.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Destroys the window object and clears instance, so the next OnShow creates it again.
    /// </summary>
    public static void OnDestroy() {
        if (instance != null) {
            NGUITools.Destroy(instance.gameObject);
            instance = null;
        }
    }
    
    /// <summary>
    /// Runs on every show, so the window always opens on armor with the equipped armor selected.
    /// </summary>
    void OnEnable() {
        selItemType = ItemType.Armor;
        ShopManager.Instance.selShopCategory = selItemType;

        GameObject player = SceneManager.instance.PlayerObject;
        Equipment equipment = player.GetComponent<Equipment>();
        selItemIndex = equipment.EquipIndices[selItemType];
        ShopManager.Instance.selShopItem = selItemIndex;

        UIAtlas atlas = GetItemAtlas(selItemType);

        // Called explicitly because OnEnable can run before the prop view's Start, and OnEquipItem
        // needs the cached labels.
        equipItemProp.OnInit();
        equipItemProp.OnEquipItem(selItemType, selItemIndex);
        equipItemInfo.OnEquipItem(selItemType, selItemIndex, atlas);
        equipItemScroll.ClearItemList();
        equipItemScroll.CreateItemList(selItemType, selItemIndex, atlas);

        // Paired with the removal in OnDisable, so a window that is shown again does not get the
        // event twice.
        Inventory.addItemDelegat += OnInventoryAddItem;

        MessageHandler.PostMessage(new EquipShopOpen() { open = true });
    }

    void OnDisable() {
        MessageHandler.PostMessage(new EquipShopOpen() { open = false });
        Inventory.addItemDelegat -= OnInventoryAddItem;
    }
    
    /// <summary>
    /// The event passes the type as an int, which is cast back to ItemType before the views are
    /// updated.
    /// </summary>
    void OnInventoryAddItem(int type, int index) {
        if (equipItemInfo != null) {
            equipItemInfo.OnUpdateItem((ItemType)type, index);
        }

        if(equipItemScroll != null) {
            equipItemScroll.OnUpdateItem((ItemType)type, index);
        }
    }

    public void OnExitButtonClick() {
        equipItemScroll.ClearItemList();
        OnHide();

        AudioManager.instance.Play2DAudio(200);
    }
    
    public void OnArmorButtonClick() {
        this.SelectItemType(ItemType.Armor);

        AudioManager.instance.Play2DAudio(200);
    }

    public void OnHelmetButtonClick() {
        this.SelectItemType(ItemType.Helmet);

        AudioManager.instance.Play2DAudio(200);
    }

    public void OnWeaponButtonClick() {
        this.SelectItemType(ItemType.Weapon);

        AudioManager.instance.Play2DAudio(200);
    }

    public void OnMountButtonClick() {
        this.SelectItemType(ItemType.Mount);

        AudioManager.instance.Play2DAudio(200);
    }

    /// <summary>
    /// Sends the equip message first, then refreshes the equip marks, the info view and the stat
    /// comparison for the selected item.
    /// </summary>
    public void OnEquipButtonClick() {
        MessageHandler.SendMessage(new EquipParts() { index = selItemIndex, type = selItemType });

        if(equipItemScroll != null) {
            equipItemScroll.OnScrollItemEquip(selItemIndex);
        }

        if (equipItemInfo != null) {
            equipItemInfo.OnUpdateItem(selItemType, selItemIndex);
        }

        if (equipItemProp != null) {
            equipItemProp.OnEquipItem(selItemType, selItemIndex);
        }

        AudioManager.instance.Play2DAudio(202);
    }

    /// <summary>
    /// The purchase is made only when the player confirms with Ok in the dialog.
    /// </summary>
    public void OnBuyButtonClick() {
        string title = StringTable.instance.GetString(StringType.UI, 100);
        string message = StringTable.instance.GetString(StringType.UI, 102);
        MessageBox.OnShow(MsgType.OkCancel, title, message, delegate(MsgType ret) {
            if (ret == MsgType.Ok) {
                ShopManager.instance.BuyShopItem(selItemType, selItemIndex);
            }
        });

        AudioManager.instance.Play2DAudio(200);
    }

    /// <summary>
    /// Called from the slot list; it returns early when ShopManager already holds this type and
    /// index as its selection.
    /// </summary>
    public void SelectItem(int index) {
        if (ShopManager.Instance.selShopCategory == selItemType && ShopManager.Instance.selShopItem == index) {
            return;
        }

        selItemIndex = index;
        equipItemProp.OnEquipItem(selItemType, index);
        equipItemInfo.OnEquipItem(selItemType, index, GetItemAtlas(selItemType));

        ShopManager.Instance.SelShopItem(selItemType, selItemIndex);
    }

    /// <summary>
    /// Rebuilds the list for a new type and selects the item the shop avatar has equipped for it.
    /// selItemType is set before SelectItem, so the early-return check and the views use the new
    /// type.
    /// </summary>
    public void SelectItemType(ItemType type) {
        if (selItemType == type)
            return;

        equipItemScroll.ClearItemList();
        selItemType = type;
        UIAtlas atlas = GetItemAtlas(type);

        GameObject avatar = ShopManager.instance.avatarObject;
        Equipment equipment = avatar.GetComponent<Equipment>();
        int equip = equipment.EquipIndices[type];

        SelectItem(equip);
        equipItemScroll.CreateItemList(type, equip, atlas);
    }
    
    /// <summary>
    /// Every item type uses the one assigned atlas; the result is null only when none is assigned.
    /// </summary>
    public UIAtlas GetItemAtlas(ItemType type) {
        if (itemIconAtlas == null)
            return null;

        return itemIconAtlas;
    }
}
