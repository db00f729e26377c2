/*
 * Registers one click handler on each gold package button and, on a click, reads the package
 * number from the first character of the clicked object's name.
 */
using UnityEngine;

public class GoldPackageView : MonoBehaviour
{
    public UIButtonColor[] goldItems;

    // Use this for initialization
    void Awake()
    {
        //Event Register,Itemset
        for (int i = 0; i < goldItems.Length; ++i)
        {
            UIEventListener.Get(goldItems[i].gameObject).onClick += OnGoldItemClick;

        }
    }

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {
    }

    void OnGoldItemClick(GameObject go)
    {
        // A name such as "3_gold" gives 3; a non-digit first character makes int.Parse throw.
        int index = int.Parse(go.name.Substring(0, 1));
    }
}
