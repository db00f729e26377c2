/*
 * Builds and updates a scrollable grid of item slots, one slot per table entry of a given type.
 * Each slot is named after its item index, and later clicks, equip marks and inventory updates
 * find slots by that name. The slot of the selected item is kept in selItemObject and marked by
 * its "view_image" child. A click on a slot forwards the parsed index to
 * EquipItemWindow.SelectItem.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Declarations.Enumeration;
using System;
using CyvaNor.Declarations.ClassDefine;

/// <summary>
/// 아이템 스크롤 입니다.
/// </summary>
public class EquipItemScroll : MonoBehaviour {
    //-----Property-----
    public UIScrollView scrollView;
    public UIScrollBar scrollBar;
    public UIGrid itemGrid;

    //-----Field-----
    GameObject selItemObject;

    /// <summary>
    /// 아이템 리스트를 만듭니다.
    /// </summary>
    public void CreateItemList(ItemType type, int index, UIAtlas atlas) {
        // Slots are created from a cached prefab under itemGrid and each slot's drag is tied to
        // scrollView.
        GameObject prefab = AssetManager.instance.GetAssetInCache<GameObject>("prefabs/ui/shop/ui_item_shop_slot");
        GameObject player = SceneManager.instance.PlayerObject;
        Equipment equipment = player.GetComponent<Equipment>();

        int count = ItemTable.instance.GetDataCount(type);
        GameObject child = null;
        UISprite sprite;
        UIDragScrollView dragScrollView;
        ItemData data;
        bool hold = false;

        int equip = equipment.EquipIndices[type];

        // Table indices run from 1 to count inclusive, so the loop is shifted by one.
        for (int i = 1; i < count + 1; i++) { 
            child = NGUITools.AddChild(itemGrid.gameObject, prefab);
            data = ItemTable.instance.GetData(type, i);

            // The slot name is what OnScrollItemClick parses back into an index and what
            // OnScrollItemEquip and OnUpdateItem compare against.
            child.name = data.index.ToString();
            sprite = child.GetComponent<UISprite>();

            sprite.atlas = atlas;
            sprite.spriteName = data.icon;

            dragScrollView = child.GetComponent<UIDragScrollView>();
            dragScrollView.scrollView = scrollView;

            UIEventListener.Get(child).onClick = OnScrollItemClick;

            Transform trans = child.transform.Find("equip_image");
            // Only the slot whose index matches the player's equipped index shows the equip mark.
            trans.gameObject.SetActive(i == equip ? true : false);

            hold = ShopManager.instance.HeldInvenItem(type, i);

            trans = child.transform.Find("hold_image");
            // The "hold_image" is shown on items ShopManager reports as not held, and hidden on
            // held ones.
            trans.gameObject.SetActive(!hold ? true : false);

            trans = child.transform.Find("view_image");
            if(i == index) {
                trans.gameObject.SetActive(true);
                selItemObject = child;
            }
            else {
                trans.gameObject.SetActive(false);
            }
        }

        // The grid is laid out before the scroll position is reset, then x is forced to 34.
        itemGrid.Reposition();
        scrollView.ResetPosition();

        Vector3 pos = scrollView.transform.localPosition;
        pos.x = 34;
        scrollView.transform.localPosition = pos;
    }

    /// <summary>
    /// 아이템 리스트를 제거합니다.
    /// </summary>
    public void ClearItemList() {
        // Destroyed objects are only removed at the end of the frame. DetachChildren empties the
        // grid at once, so a CreateItemList call in the same frame does not see or lay out the old
        // slots.
        selItemObject = null;

        for (int i = 0; i < itemGrid.transform.childCount; i++) {
            GameObject child = itemGrid.transform.GetChild(i).gameObject;
            DestroyObject(child);
        }

        itemGrid.transform.DetachChildren();
    }

    /// <summary>
    /// A second click on the selected slot does nothing; otherwise the highlight moves to the new
    /// slot and the window is told the index.
    /// </summary>
    private void OnScrollItemClick(GameObject go){
        if(go == selItemObject)
            return;

        int index = Convert.ToInt32(go.name);
        
        Transform trans = go.transform.Find("view_image");
        trans.gameObject.SetActive(true);

        if(selItemObject != null) {
            trans = selItemObject.transform.Find("view_image");
            trans.gameObject.SetActive(false);
        }

        selItemObject = go;

        EquipItemWindow.instance.SelectItem(index);
    }

    /// <summary>
    /// Sets the equip mark on the one slot whose name matches index and clears it on all others.
    /// </summary>
    public void OnScrollItemEquip(int index) {
        if (itemGrid == null)
            return;

        string strIndex = index.ToString();
        for (int i = 0; i < itemGrid.transform.childCount; i++) {
            Transform child = itemGrid.transform.GetChild(i);
            if (child != null) {
                Transform trans = child.Find("equip_image");

                if (trans != null) {
                    trans.gameObject.SetActive(strIndex.Equals(child.gameObject.name));
                }
            }
        }
    }
    
    /// <summary>
    /// Hides "hold_image" on the first slot whose name equals index, once that item is added to the
    /// inventory.
    /// </summary>
    public void OnUpdateItem(ItemType type, int index) {
        Transform trans;
        bool hold = false;

        string itemIdx = index.ToString();
        for (int i = 0; i < itemGrid.transform.childCount; i++) {
            trans = itemGrid.transform.GetChild(i);
            Transform holdTransform = trans.Find("hold_image");

            if (trans.gameObject.name.Equals(itemIdx)) {
                holdTransform.gameObject.SetActive(false);
                break;
            }
        }
    }
}
