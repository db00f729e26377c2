using System.Collections.Generic;
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;

/// <summary>
/// The equip shop's side of the player: what is owned and equipped, the item selected in the
/// shop, purchases paid in gold, and the preview avatar the shop window shows.
/// </summary>
public class ShopManager : Singleton<ShopManager>
{
    public ItemType selShopCategory;
    public int selShopItem;

    /// <summary>
    /// The preview copy of the player, built under the shop's AvatarSpawner.
    /// </summary>
    public GameObject avatarObject;

    public void Initialize()
    {
        selShopCategory = ItemType.Armor;
        selShopItem = 0;
        avatarObject = null;
    }

    public bool HeldInvenItem(ItemType type, int index)
    {
        Inventory inventory = Manager<SceneManager>.instance.PlayerObject.GetComponent<Inventory>();
        return inventory.ExistItem((int)type, index);
    }

    public bool EquipItem(ItemType type, int index)
    {
        Equipment equipment = Manager<SceneManager>.instance.PlayerObject.GetComponent<Equipment>();
        return equipment.EquipIndices.ContainsKey(type) && equipment.EquipIndices[type] == index;
    }

    public void SelShopItem(ItemType type, int index)
    {
        selShopCategory = type;
        selShopItem = index;
    }

    /// <summary>
    /// Pays the item's buyCost from the player's gold and adds it to the inventory, whose event
    /// refreshes the open window. With too little gold nothing is paid and a message says so.
    /// </summary>
    public void BuyShopItem(ItemType type, int index)
    {
        ItemData item = Singleton<ItemTable>.instance.GetData(type, index);
        Inventory inventory = Manager<SceneManager>.instance.PlayerObject.GetComponent<Inventory>();
        if (item == null || inventory.ExistItem((int)type, index))
            return;

        if (inventory.GoldCount < item.buyCost)
        {
            string title = Singleton<StringTable>.instance.GetString(StringType.UI, 100);
            string message = Singleton<StringTable>.instance.GetString(StringType.UI, 103);
            MessageBox.OnShow(MsgType.Ok, title, message);
            return;
        }

        inventory.GoldCount -= item.buyCost;
        inventory.AddItem((int)type, index);
    }

    /// <summary>
    /// Builds the preview from the player's character and equipment under the given parent.
    /// </summary>
    public void CloneUserObject(Transform parent)
    {
        GameObject player = Manager<SceneManager>.instance.PlayerObject;
        if (player == null)
            return;

        if (avatarObject != null)
        {
            Singleton<ObjectFactory>.instance.Destroy(avatarObject);
        }

        avatarObject = new GameObject("_AvatarObject");
        avatarObject.transform.parent = parent;
        avatarObject.transform.localPosition = Vector3.zero;
        avatarObject.transform.localRotation = Quaternion.identity;
        avatarObject.transform.localScale = Vector3.one;

        Common playerCommon = player.GetComponent<Common>();
        Common common = avatarObject.AddComponent<Common>();
        common.isPlayer = false;

        LayerControl layerControl = avatarObject.AddComponent<LayerControl>();
        CharData charData = Singleton<CharTable>.instance[playerCommon.DocIndex];
        GameObject charPrefab = Singleton<AssetManager>.instance.GetAssetInCache<GameObject>(charData.resPath);
        layerControl.SetUpperLayer(Singleton<ObjectFactory>.instance.Create(charPrefab).transform);

        Equipment equipment = avatarObject.AddComponent<Equipment>();
        foreach (KeyValuePair<ItemType, int> pair in player.GetComponent<Equipment>().EquipIndices)
        {
            equipment.SetEquipItem(pair.Key, pair.Value);
        }
    }
}
