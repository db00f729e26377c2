/*
 * Holds four item tables, keyed by item index: armor, helmet, weapon and mount. Deserialize loads
 * each one from an XML text asset under Resources through ParseDatas. A missing asset leaves that
 * table's field unchanged, which is null unless it was loaded earlier. GetData and GetDataCount
 * dispatch on ItemType and return null or 0 for unlisted types. The typed getters return a new
 * empty record on a miss. Lookups dereference the tables directly, so they require Deserialize to
 * have run and Terminate not to have run since.
 */
using CyvaNor.Declarations;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Helper;
using CyvaNor.Pattern;
using UnityEngine;


class ItemTable : Singleton<ItemTable>
{
    private SerializableDictionary<int, ArmorData> armorDatas = null;
    private SerializableDictionary<int, HelmetData> helmetDatas = null;
    private SerializableDictionary<int, WeaponData> weaponDatas = null;
    private SerializableDictionary<int, MountData> mountDatas = null;

    public SerializableDictionary<int, ArmorData> ArmorDatas
    {
        get { return armorDatas; }
    }

    public SerializableDictionary<int, HelmetData> HelmetDatas
    {
        get { return helmetDatas; }
    }

    public SerializableDictionary<int, WeaponData> WeaponDatas
    {
        get { return weaponDatas; }
    }

    public SerializableDictionary<int, MountData> MountDatas
    {
        get { return mountDatas; }
    }

    /// <summary>
    /// Does nothing; the tables are filled only by Deserialize.
    /// </summary>
    public void Initialize()
    {
    }

    public void Terminate()
    {
        if (null != armorDatas)
            armorDatas.Clear();
        if (null != helmetDatas)
            helmetDatas.Clear();
        if (null != weaponDatas)
            weaponDatas.Clear();
        if (null != mountDatas)
            mountDatas.Clear();

        armorDatas = null;
        helmetDatas = null;
        weaponDatas = null;
        mountDatas = null;
    }

    public bool Deserialize()
    {
        ParseDatas<SerializableDictionary<int, ArmorData>>(ref armorDatas, "docs/tables/item/ArmorData");
        ParseDatas<SerializableDictionary<int, HelmetData>>(ref helmetDatas, "docs/tables/item/HelmetData");
        ParseDatas<SerializableDictionary<int, WeaponData>>(ref weaponDatas, "docs/tables/item/WeaponData");
        ParseDatas<SerializableDictionary<int, MountData>>(ref mountDatas, "docs/tables/item/MountData");
        // Returns true whether or not each asset was found, so the result does not signal a
        // missing table.
        return true;
    }

    private void ParseDatas<T>(ref T datas, string filePath) where T : class
    {
        TextAsset textAsset = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
        // When the asset is missing, the method returns without touching datas, leaving the field
        // as it was.
        if (null == textAsset) return;

        // datas is passed by ref so the helper can assign the field directly.
        XmlHelpers.DeserializeObject<T>(textAsset.text, ref datas);
    }

    public bool ContainsKey(ItemType type, int index)
    {
        switch(type)
        {
            // Requires the matching table to have been loaded; a null table throws here.
            case ItemType.Armor: return armorDatas.ContainsKey(index);
            case ItemType.Helmet: return helmetDatas.ContainsKey(index);
            case ItemType.Weapon: return weaponDatas.ContainsKey(index);
            case ItemType.Mount: return mountDatas.ContainsKey(index);
            default:
                break;
        }

        return false;
    }

    public ItemData GetData(ItemType type, int index)
    {
        // The ContainsKey guard means the indexers below run only for keys that exist.
        if (false == ContainsKey(type, index)) return null;

        switch (type)
        {
            // Typed records are returned through the ItemData base type, so callers cast them.
            case ItemType.Armor: return armorDatas[index];
            case ItemType.Helmet: return helmetDatas[index];
            case ItemType.Weapon: return weaponDatas[index];
            case ItemType.Mount: return mountDatas[index];
            default:
                break;
        }
        return null;
    }

    public int GetDataCount(ItemType type)
    {
        switch (type)
        {
            case ItemType.Armor: return armorDatas.Count;
            case ItemType.Helmet: return helmetDatas.Count;
            case ItemType.Weapon: return weaponDatas.Count;
            case ItemType.Mount: return mountDatas.Count;
            default:
                break;
        }
        return 0;
    }

    public ArmorData GetArmorData(int index)
    {
        // A miss returns a fresh default instance, never null, so callers read that type's default
        // field values.
        if (!armorDatas.ContainsKey(index))
            return new ArmorData();
        return armorDatas[index];
    }

    public HelmetData GetHelmetData(int index)
    {
        if (!helmetDatas.ContainsKey(index))
            return new HelmetData();
        return helmetDatas[index];
    }

    public WeaponData GetWeaponData(int index)
    {
        if (!weaponDatas.ContainsKey(index))
            return new WeaponData();
        return weaponDatas[index];
    }

    public MountData GetMountData(int index)
    {
        if (!mountDatas.ContainsKey(index))
            return new MountData();
        return mountDatas[index];
    }
}
