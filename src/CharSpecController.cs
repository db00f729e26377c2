/*
 * Shows a character's name, level and base stats in NGUI labels, and runs a level-up button. Awake
 * finds the button and cost label under the levelUp object, then gets the player's Common
 * component and looks up its CharData, which Start passes to SetCharData. A click spawns the
 * level-up effect window under the UI root and disables the button. OnDestroyLevelUpWindow removes
 * that window and enables the button again.
 */
using UnityEngine;
using System.Text;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Pattern;
using CyvaNor.Declarations.Enumeration;

public class CharSpecController : MonoBehaviour
{
    public UILabel charName;
    public UILabel charLevel;
    public UILabel health;
    public UILabel itemHealth;
    public UILabel attack;
    public UILabel itemAttack;
    public UILabel defence;
    public UILabel itemDefence;
    public UILabel speed;
    public UILabel itemSpeed;
    public UILabel weight;
    public UILabel itemWeight;
    public UILabel option;
    public GameObject levelUp;
    private GameObject levelUpEffectObject;
    private UIButtonColor levelUpBtn;
    private UILabel levelUpCost;
    private Common playerInfo;
    private CharData charData;

    private string lobbyPrefabPath = "prefabs/ui/lobby/";

    void Awake()
    {
        // Each missing piece ends Awake early and leaves every later field, including charData,
        // unset.
        if ( levelUp == null )
            return;

        Transform levelUpBtnTransform = levelUp.transform.FindChild( "button" );
        if ( levelUpBtnTransform == null )
            return;

        levelUpBtn = levelUpBtnTransform.GetComponent<UIButtonColor>();

        if ( levelUpBtn != null )
        {
            UIEventListener.Get( levelUpBtn.gameObject ).onClick += new UIEventListener.VoidDelegate( OnLevelUpBtnClick );
        }

        Transform levelUpCostTransform = levelUp.transform.FindChild( "cost_label" );
        if ( levelUpCostTransform == null )
            return;

        levelUpCost = levelUpCostTransform.GetComponent<UILabel>();

        GameObject playerObject = SceneManager.instance.PlayerObject;

        if ( playerObject == null )
            return;

        playerInfo = playerObject.GetComponent<Common>();
        if ( playerInfo == null )
            return;

        // The row is picked by the player's DocIndex, so SceneManager must already hold the player
        // object when this Awake runs.
        charData = CharTable.instance[playerInfo.DocIndex];
    }

	// Use this for initialization
	void Start ()
    {
        SetCharData( charData );
	}

    void Update()
    {

    }

    void OnLevelUpBtnClick( GameObject go )
    {
        GameObject levelUpWindow = AssetManager.Instance.GetAssetInCache<GameObject>( lobbyPrefabPath + "ui_character_levelup_effect_prefab" );
        if ( levelUpWindow == null )
            return;

        // The spawned instance is kept so OnDestroyLevelUpWindow can destroy it later.
        levelUpEffectObject = NGUITools.AddChild( UIManager.Instance.RootObject, levelUpWindow );


        // FOR TEST
        SetActiveLevelUpBtnCollider( false );
        SetLevelUpCost( 999999 );
    }

    private void SetActiveLevelUpBtnCollider( bool isActive )
    {
        if ( levelUpBtn == null )
            return;

        BoxCollider levelUpBoxCollider = levelUpBtn.GetComponent<BoxCollider>();
        if ( levelUpBoxCollider != null )
        {
            // The BoxCollider sits on the button's own GameObject, so this shows or hides the
            // whole button, not just its hit area.
            levelUpBoxCollider.gameObject.SetActive( isActive );
        }
    }

    public void OnDestroyLevelUpWindow()
    {
        if ( levelUpEffectObject != null )
        {
            DestroyObject( levelUpEffectObject );
        }
        // Cleared even when already null, so repeated calls only re-enable the button.
        levelUpEffectObject = null;

        SetActiveLevelUpBtnCollider( true );
    }

    public void SetLevelUpCost( int cost)
    {
        if ( levelUpCost != null )
        {
            levelUpCost.text = cost.ToString();
        }
    }

    public void SetCharData( CharData data )
    {
        // Only the base-stat labels are filled here; the item* and weight labels keep whatever
        // text they had.
        charName.text = data.name;

        StringBuilder builder = new StringBuilder();

        // The level line is this UI string-table entry, a space and the level number, so level 7
        // gives '<entry> 7'.
        string levelText = StringTable.Instance.GetString( StringType.UI, 1 );

        builder.Append( levelText );
        builder.Append( " " );
        builder.Append( data.level );

        charLevel.text = builder.ToString();
        health.text = data.hp.ToString();
        attack.text = data.damage.ToString();
        defence.text = data.defense.ToString();
        speed.text = data.moveSpeed.ToString();
    }
}
