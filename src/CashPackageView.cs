/*
 * Wires click handlers onto every gold item and the send-gift button at Awake, and item clicks
 * read an index from the clicked object's name.
 */
using UnityEngine;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Pattern;

public class CashPackageView : MonoBehaviour
{
    public UIButtonColor[] goldItems;
    public UIButtonColor sendGiftBtn;

    void Awake()
    {
        for ( int i = 0; i < goldItems.Length; i++ )
        {
            UIEventListener.Get( goldItems[i].gameObject).onClick += OnCashItemClick;
        }
        UIEventListener.Get( sendGiftBtn.gameObject ).onClick += OnSendGiftBtnClick;
    }


    void Start()
    {
	
    }

    void Update()
    {
	
    }

    void OnCashItemClick( GameObject go )
    {
        // Only the first character is parsed, so '3_gold' gives 3 and '12_gold' gives 1; a name
        // that does not start with a digit makes int.Parse throw.
        int itemIndex = int.Parse( go.name.Substring( 0, 1 ) );        
    }

    void OnSendGiftBtnClick( GameObject go )
    {

    }
}
