/*
 * Builds and tracks the visible gear of a character. SetEquipItem checks an item against the item
 * table, records its index, builds the visuals in EquipmentParts, saves the choice for the player
 * and sends OnEquipment. Mounts go through LayerControl as the lower layer, and weapons hang under
 * a link node. Armor and helmets are rebuilt as renderer copies bound by name to the character's
 * own bones. equipIndices holds the chosen index per type, and equipObjects holds what was
 * spawned, so the next equip of that type can destroy it.
 */
using UnityEngine;
using System.Collections.Generic;
using CyvaNor.Declarations;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Pattern;
using CyvaNor.Misc;

public class Equipment : MonoBehaviour
{
    /// <summary>
    /// Fetched lazily, because EquipmentParts can run before Start.
    /// </summary>
    LayerControl layerControl;
    
    Dictionary<ItemType, int> equipIndices = new Dictionary<ItemType, int>();
    public Dictionary<ItemType, int> EquipIndices { get { return equipIndices; } }

    /// <summary>
    /// Objects spawned for each type; EquipmentParts destroys them before building a new item of
    /// that type.
    /// </summary>
    Dictionary<ItemType, GameObject[]> equipObjects = new Dictionary<ItemType, GameObject[]>();

    void Start()
    {
        if (layerControl == null)
        {
            layerControl = gameObject.GetComponent<LayerControl>();
        }
    }

    public bool SetEquipItem(ItemType type, int index, GameObject equipObj = null)
    {
        if (!Singleton<ItemTable>.instance.ContainsKey(type, index))
        {
            return false;
        }

        // The index is recorded before the build, because LayerControl.SetLowerLayer reads
        // EquipIndices for the mount while the mount is being built.
        if (!equipIndices.ContainsKey(type))
        {
            equipIndices.Add(type, index);
        }
        else
        {
            equipIndices[type] = index;
        }
        
        if (!EquipmentParts(type, index, equipObj))
        {
            // A failed build removes the type entirely instead of restoring the previous index.
            equipIndices.Remove(type);
            return false;
        }
        
        SetPlayerPrefs(type, index);
        // RenderControl answers this message by collecting the new materials.
        gameObject.SendMessage("OnEquipment", SendMessageOptions.DontRequireReceiver);
        
        return true;
    }
    
    void SetPlayerPrefs(ItemType type, int index)
    {
        Common common = gameObject.GetComponent<Common>();
        if (common.isPlayer)
        {
            // The key is "game_equip_" followed by the type name, for example "game_equip_Weapon".
            PlayerPrefs.SetInt(string.Format("game_equip_{0}", type.ToString()), index);
        }
    }
    
    public GameObject[] GetEquipObjects(ItemType item)
    {
        if (!equipObjects.ContainsKey(item))
        {
            return null;
        }

        return equipObjects[item];
    }

    public void ResetEquipItem()
    {
        // Rebuilding while iterating is allowed because EquipmentParts changes only equipObjects,
        // never equipIndices; prefs are not rewritten.
        foreach (KeyValuePair<ItemType, int> pair in equipIndices)
        {
            if (!Singleton<ItemTable>.instance.ContainsKey(pair.Key, pair.Value))
            {
                continue;
            }

            EquipmentParts(pair.Key, pair.Value);
        }

        gameObject.SendMessage("OnEquipment", SendMessageOptions.DontRequireReceiver);
    }

    bool EquipmentParts(ItemType type, int index, GameObject equipObj = null)
    {
        if (layerControl == null)
        {
            layerControl = gameObject.GetComponent<LayerControl>();
        }

        if (equipObjects.ContainsKey(type))
        {
            // Removing the lower layer first unparents the upper layer from the mount, so
            // destroying the mount does not take the body with it.
            if(type == ItemType.Mount)
            {
                layerControl.RemoveLowerLayer();
            }

            GameObject[] destroyObjs = equipObjects[type];
            for (int i = 0; i < destroyObjs.Length; ++i)
            {
                Singleton<ObjectFactory>.Instance.Destroy(destroyObjs[i]);
                destroyObjs[i] = null;
            }
            destroyObjs = null;
            
            equipObjects.Remove(type);
        }
        
        Transform link = layerControl.UpperLayer;
        if (link)
        {
            link.localScale = Vector3.one;
            link.localPosition = Vector3.zero;
            link.localRotation = Quaternion.identity;
        }

        // A caller-supplied object is used as it is; otherwise a new one is created from the item
        // prefab.
        GameObject srcObject = equipObj;
        GameObject itemPrefab = GetItemPrefab(type, index);
        if (srcObject == null)
        {
            srcObject = Singleton<ObjectFactory>.Instance.Create(itemPrefab);
        }
        
        if(type == ItemType.Mount)
        {
            // SetLowerLayer parents the mount under this object and hangs the upper layer on the
            // mount's link node.
            layerControl.SetLowerLayer(srcObject.transform);
            equipObjects.Add(type, new GameObject[] { srcObject });
        }
        else if(type == ItemType.Weapon)
        {
            // Weapons attach to a named node inside the upper layer.
            Transform weaponNode = CyvaNor.Helper.ObjectUtil.FindChildObject(link, "weapon_item_link_node");

            srcObject.transform.parent = weaponNode;
            // Weapon offsets come from the item's prefab, also for a weapon object passed in.
            srcObject.transform.localScale = itemPrefab.transform.localScale;
            srcObject.transform.localRotation = itemPrefab.transform.localRotation;
            srcObject.transform.localPosition = itemPrefab.transform.localPosition;

            equipObjects.Add(type, new GameObject[] { srcObject });
        }
        else
        {
            // Armor and helmets are not parented as they are; each renderer is copied onto new
            // objects so the copies can use the character's skeleton.
            SkinnedMeshRenderer[] skinmeshRenders = srcObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            MeshRenderer[] meshRenderers = srcObject.GetComponentsInChildren<MeshRenderer>();
            MeshFilter[] meshFilters = srcObject.GetComponentsInChildren<MeshFilter>();

            // Slots hold skinned copies first, then mesh copies; MeshFilters get no slot of their
            // own.
            GameObject[] equipObjs = new GameObject[skinmeshRenders.Length + meshRenderers.Length];
            equipObjects.Add(type, equipObjs);

            for (int i = 0; i < skinmeshRenders.Length; ++i)
            {
                GameObject dstObject = new GameObject(skinmeshRenders[i].gameObject.name);
                dstObject.transform.parent = link;
                
                SkinnedMeshRenderer dstSkinRender = dstObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;

                // Bones are remapped by name to the character's hierarchy under the upper layer,
                // so the copied mesh deforms with the character's own skeleton.
                Transform[] dstBoneList = new Transform[skinmeshRenders[i].bones.Length];
                for (int b = 0; b < skinmeshRenders[i].bones.Length; ++b)
                {
                    dstBoneList[b] = CyvaNor.Helper.ObjectUtil.FindChildObject(link, skinmeshRenders[i].bones[b].gameObject.name);
                }
                
                if (skinmeshRenders[i].rootBone)
                {
                    dstSkinRender.rootBone = CyvaNor.Helper.ObjectUtil.FindChildObject(link, skinmeshRenders[i].rootBone.gameObject.name);
                }

                dstSkinRender.bones = dstBoneList;
                dstSkinRender.sharedMesh = skinmeshRenders[i].sharedMesh;
                dstSkinRender.sharedMaterials = skinmeshRenders[i].sharedMaterials;

                if (skinmeshRenders[i].useLightProbes)
                {
                    dstSkinRender.useLightProbes = true;
                    // The light probe anchor is set to the copy itself, not to the source.
                    dstSkinRender.lightProbeAnchor = dstSkinRender.transform;
                }

                equipObjs[i] = dstObject;
            }

            // Example: with 2 skinned and 3 mesh renderers, mesh copies fill slots 2 to 4 and read
            // filters 0 to 2.
            int count = skinmeshRenders.Length;
            foreach (MeshRenderer srcMeshRend in meshRenderers)
            {
                // The nth MeshRenderer is paired with the nth MeshFilter, so both lists must line
                // up in order and count.
                MeshFilter srcMeshFilt = meshFilters[count - skinmeshRenders.Length];

                GameObject dstObject = new GameObject(srcMeshRend.gameObject.name);
                MeshRenderer dstMeshRend = dstObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
                MeshFilter dstMeshFilt = dstObject.AddComponent(typeof(MeshFilter)) as MeshFilter;

                dstMeshFilt.mesh = srcMeshFilt.sharedMesh;
                dstMeshFilt.sharedMesh = srcMeshFilt.sharedMesh;
                // The parent is found by the source parent's name inside the upper layer; the
                // source's local transform is copied afterwards, so the pose matches relative to
                // that parent.
                Transform Upper = CyvaNor.Helper.ObjectUtil.FindChildObject(layerControl.UpperLayer, srcMeshRend.transform.parent.gameObject.name);
                dstMeshRend.transform.parent = Upper;
                dstMeshRend.sharedMaterials = srcMeshRend.sharedMaterials;

                dstMeshRend.gameObject.transform.localScale = srcMeshRend.gameObject.transform.localScale;
                dstMeshRend.gameObject.transform.localPosition = srcMeshRend.gameObject.transform.localPosition;
                dstMeshRend.gameObject.transform.localRotation = srcMeshRend.gameObject.transform.localRotation;

                equipObjs[count++] = dstObject;
            }

            // Only a source created here is destroyed; an object passed in by the caller is kept.
            if (equipObj == null)
            {
                Singleton<ObjectFactory>.Instance.Destroy(srcObject);
            }
            srcObject = null;
        }
        
        return true;
    }
    
    GameObject GetItemPrefab(ItemType type, int index)
    {
        // Returns null for pairs missing from the table and for any type the switch below does not
        // list.
        if (!Singleton<ItemTable>.instance.ContainsKey(type, index))
        {
            return null;
        }
        
        GameObject itemPrefab = null;
        switch (type)
        {
            case ItemType.Armor:
                ArmorData armorData = Singleton<ItemTable>.instance.GetArmorData(index);
                itemPrefab = Singleton<AssetManager>.instance.GetAsset<GameObject>(armorData.resPath);
                break;
            case ItemType.Helmet:
                HelmetData helmetData = Singleton<ItemTable>.instance.GetHelmetData(index);
                itemPrefab = Singleton<AssetManager>.instance.GetAsset<GameObject>(helmetData.resPath);
                break;
            case ItemType.Weapon:
                WeaponData weaponData = Singleton<ItemTable>.instance.GetWeaponData(index);
                itemPrefab = Singleton<AssetManager>.instance.GetAsset<GameObject>(weaponData.resPath);
                break;
            case ItemType.Mount:
                MountData mountData = Singleton<ItemTable>.instance.GetMountData(index);
                itemPrefab = Singleton<AssetManager>.instance.GetAsset<GameObject>(mountData.resPath);
                break;
        }

        return itemPrefab;
    }
}
