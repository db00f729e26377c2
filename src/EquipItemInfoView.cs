/*
 * Displays one item looked up from ItemTable by type and index, and sets the buy and equip buttons
 * from ShopManager's ownership state. OnEquipItem fills the texts and icon, then the buttons.
 * OnUpdateItem repeats only the button step and leaves texts and icon as they are.
 */
using CyvaNor.Declarations;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Pattern;
using UnityEngine;

public class EquipItemInfoView : MonoBehaviour
{

    /// <summary>
    /// item 이름
    /// </summary>
    public UILabel itemNameLabel;

    /// <summary>
    /// item 설명
    /// </summary>
    public UILabel itemDescLabel;

    /// <summary>
    /// 장비 레벨
    /// </summary>
    public UILabel equipLevelLabel;

    /// <summary>
    /// 강화 레벨
    /// </summary>
    public UILabel enchantLevelLabel;

    /// <summary>
    /// 아이템
    /// </summary>
    public UISprite itemIconSprite;

    /// <summary>
    /// 장착 버튼
    /// </summary>
    public UIImageButton equipBtn;

    /// <summary>
    /// 구매 버튼
    /// </summary>
    public UIImageButton buyBtn;

    private int equipItem;
    private ItemType equipType;
    public void SetEquipButton(bool enable)
    {
        if (equipBtn == null)
            return;

        UILabelEx label = NGUIToolsEx.GetComponentFromFindChild<UILabelEx>(equipBtn.gameObject, "desc");
        // Disabled text uses white times 0.65, which scales alpha too, giving (0.65, 0.65, 0.65,
        // 0.65). The label is found by the child name "desc"; if it is missing, only the tint is
        // skipped and isEnabled is still set.
        if (label != null)
            label.color = enable ? Color.white : Color.white * 0.65f;
        equipBtn.isEnabled = enable;
    }

    public void SetBuyButton(bool enable, int buyCost)
    {
        if (buyBtn == null)
            return;

        UILabelEx label = NGUIToolsEx.GetComponentFromFindChild<UILabelEx>(buyBtn.gameObject, "desc");
        if (label != null)
            label.color = enable ? Color.white : Color.white * 0.65f;

        UILabel cost = NGUIToolsEx.GetComponentFromFindChild<UILabel>(buyBtn.gameObject, "cost");
        if (cost != null)
        {
            // The cost text is written whether or not buying is allowed.
            cost.text = buyCost.ToString();
            cost.color = enable ? Color.white : Color.white * 0.65f;
        }

        buyBtn.isEnabled = enable;
    }

    public void OnEquipItem(ItemType type, int index, UIAtlas atlas)
    {
        // An unknown type or index leaves the whole view unchanged.
        ItemData item = Singleton<ItemTable>.instance.GetData(type, index);
        if (item == null)
            return;

        NGUIToolsEx.SetLabelText(itemNameLabel, item.name);
        NGUIToolsEx.SetLabelText(itemDescLabel, item.desc);
        NGUIToolsEx.SetLabelText(equipLevelLabel, item.equipLevel);
        NGUIToolsEx.SetLabelText(enchantLevelLabel, item.enchantLevel);

        NGUIToolsEx.SetSpriteImage(itemIconSprite, atlas, item.icon);

        bool activeButton = false;
        // If the item is held, buy is off and equip is on only when ShopManager.EquipItem returns
        // false. If it is not held, buy is on and equip stays off, because activeButton remains
        // false.
        if (Singleton<ShopManager>.instance.HeldInvenItem(type, index))
        {
            SetBuyButton(false, item.buyCost);
            activeButton = Singleton<ShopManager>.instance.EquipItem(type, index) == false;
        }
        else
        {
            SetBuyButton(true, item.buyCost);
        }
        SetEquipButton(activeButton);
    }

    public void OnUpdateItem(ItemType type, int index)
    {
        ItemData item = Singleton<ItemTable>.instance.GetData(type, index);
        if (item == null)
            return;

        bool activeButton = false;
        if (Singleton<ShopManager>.instance.HeldInvenItem(type, index))
        {
            SetBuyButton(false, item.buyCost);
            activeButton = Singleton<ShopManager>.instance.EquipItem(type, index) == false;
        }
        else
        {
            SetBuyButton(true, item.buyCost);
        }
        SetEquipButton(activeButton);
    }

}
