/*
 * Holds a character's items and gold and saves them to PlayerPrefs. Items are type/index pairs
 * kept unique by AddItem, and gold changes go through the GoldCount setter. Both raise static
 * events, so listeners hear from every instance. GetPlayerPrefs loads saved state; writes happen
 * only when the Common component marks this object as the player.
 */
using UnityEngine;
using System.Collections.Generic;
using CyvaNor.Pattern;

public class Inventory : MonoBehaviour {
    public struct InvenItem
    {
        public InvenItem(int itemType, int itemIndex)
        {
            type = itemType;
            index = itemIndex;
        }

        public int type;
        public int index;
    }

    /// <summary>
    /// Both the starting gold when nothing is saved and the total above which gold is posted to the
    /// leaderboard.
    /// </summary>
    const int initGoldPayCount = 3000;
    public List<InvenItem> heldItems;

    int goldCount;
    public int GoldCount 
    {
        get
        {
            return goldCount;
        }
        set
        {
            // Every assignment raises the event and saves, even when the value does not change.
            goldCount = value;

            if (goldChangeDelegat != null)
            {
                goldChangeDelegat(goldCount);
            }

            SetGoldPlayerPrefs();
        }
    }

    void Start()
    {
        if(heldItems == null)
            heldItems = new List<InvenItem>();
    }

    /// <summary>
    /// Static, so one subscription receives additions from every inventory.
    /// </summary>
    public static event System.Action<int, int> addItemDelegat;

    public static event System.Action<int> goldChangeDelegat;

    public bool ExistItem(int type, int index)
    {
        foreach (InvenItem value in heldItems)
        {
            if (value.index == index && value.type == type)
            {
                return true;
            }
        }

        return false;
    }

    public void AddItem(int type, int index)
    {
        // Duplicates are ignored without raising the event or saving.
        if(ExistItem(type, index))
        {
            return;
        }
        
        heldItems.Add(new InvenItem(type, index));

        if (addItemDelegat != null)
        {
            addItemDelegat(type, index);
        }

        SetItemsPlayerPrefs();
    }
    
    public void AddGold(int count)
    {
        // Zero and negative amounts are ignored; spending has to set GoldCount directly.
        if (count > 0)
        {
            GoldCount += count;

            // Example: 2900 plus 200 gives 3100, which is above 3000, so the total is posted.
            if (GoldCount > initGoldPayCount)
            {
                Singleton<GooglePlayManager>.instance.PostToLeaderboard(Leaderboard.totalGoldIncomeId, GoldCount, null);
            }
        }
    }

    public bool GetPlayerPrefs()
    {
        Common common = gameObject.GetComponent<Common>();
        if(common == null)
        {
            return false;
        }

        if(heldItems == null)
        {
            heldItems = new List<InvenItem>();
        }

        // The "null" default marks a missing key; saved text looks like "1=4,2=7".
        string compositor = PlayerPrefs.GetString("game_inven_items", "null");
        if(!compositor.Equals("null"))
        {
            int type, index;
            string[] items = compositor.Split(new char[] { ',' });
            for (int i = 0; i < items.Length; ++i)
            {
                string[] pair = items[i].Split(new char[] { '=' });
                // Entries without exactly one '=' are skipped; System.Convert.ToInt32 throws on
                // non-numeric parts.
                if (pair.Length == 2)
                {
                    type = System.Convert.ToInt32(pair[0]);
                    index = System.Convert.ToInt32(pair[1]);
                    // Loaded items are added to whatever the list already holds, with no duplicate
                    // check.
                    heldItems.Add(new InvenItem(type, index));
                }
            }
        }

        // The field is set directly, so loading raises no event and writes nothing back.
        goldCount = PlayerPrefs.GetInt("game_inven_gold", initGoldPayCount);

        return (heldItems.Count == 0 ? false : true);
    }

    void SetItemsPlayerPrefs()
    {
        Common common = gameObject.GetComponent<Common>();
        if (common == null || !common.isPlayer)
        {
            return;
        }

        System.Text.StringBuilder compositor = new System.Text.StringBuilder();
        // count runs one ahead of i, so a comma goes between items but not after the last one, for
        // example "1=4,2=7".
        for (int i = 0, count = 1; i < heldItems.Count; ++i, ++count)
        {
            InvenItem value = heldItems[i];
            compositor.AppendFormat("{0}={1}", value.type, value.index);
            if (count < heldItems.Count)
            {
                compositor.Append(',');
            }
        }

        PlayerPrefs.SetString("game_inven_items", compositor.ToString());
    }

    void SetGoldPlayerPrefs()
    {
        Common common = gameObject.GetComponent<Common>();
        if (common == null || !common.isPlayer)
        {
            return;
        }

        PlayerPrefs.SetInt("game_inven_gold", goldCount);
    }
}
