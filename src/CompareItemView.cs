/*
 * Fills an item-detail panel with one piece of gear's icon, name, required level, stat text and
 * description. Each public Set method for a gear type sends its data through the same private
 * setters. The methods differ only in how the stat block is formatted. Icons come from the
 * itemAtlases entry chosen by the item's Type value.
 */
using UnityEngine;
using System;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Pattern;
using CyvaNor.Declarations.ClassDefine;

public class CompareItemView : MonoBehaviour
{
    public UISprite icon;
    public UILabel itemName;
    public UILabel enhance;
    public UILabel require;
    public UISprite enhanceGauge;
    public UILabel spec;
    public UILabel description;
    public UILabel weight;

    public UIAtlas[] itemAtlases;


	// Use this for initialization
	void Awake ()
    {
	}

	void Start ()
    {
	}

    void Update()
    {
	
    }

    public void SetItemType( ItemType type )
    {

    }

    private void SetItemIcon( UIAtlas atlas, string iconStr )
    {
        icon.atlas = atlas;
        icon.spriteName = iconStr;
    }

    private void SetItemName( string str )
    {
        itemName.text = str;
    }

    public void SetItemEnhance( int step )
    {
        // The gauge fills one tenth per step, so step 4 gives 0.4 and step 10 gives a full bar.
        enhance.text = step.ToString();

        // FOR TEST !!
        enhanceGauge.fillAmount = step / 10.0f;
    }

    private void SetItemRequireLevel( int level )
    {
        require.text = level.ToString();
    }

    private void SetItemDescription( string str )
    {
        description.text = str;
    }

    private void SetItemWeight( bool isActive, int weightValue = 0 )
    {
        // When the label is hidden it keeps its previous text, because the value is written only
        // when shown.
        weight.gameObject.SetActive( isActive );
        
        if ( isActive )
        {
            weight.text = weightValue.ToString();
        }
    }

    public void SetWeapon( WeaponData data )
    {
        // itemAtlases must be ordered by the numeric value of Type; a Type at or beyond the
        // array's length throws IndexOutOfRangeException.
        SetItemIcon( itemAtlases[(int)data.Type], data.icon );
        SetItemName( data.name );
        SetItemRequireLevel( data.equipLevel );
        SetWeaponSpec( data );
        SetItemDescription( data.desc );
    }

    public void SetArmor( ArmorData data )
    {
        // This follows the same steps as SetWeapon, and only the spec formatter changes.
        SetItemIcon( itemAtlases[(int)data.Type], data.icon );
        SetItemName( data.name );
        SetItemRequireLevel( data.equipLevel );
        SetArmorSpec( data );
        SetItemDescription( data.desc );
    }

    public void SetHelmet( HelmetData data )
    {
        SetItemIcon( itemAtlases[(int)data.Type], data.icon );
        SetItemName( data.name );
        SetItemRequireLevel( data.equipLevel );
        SetHelmetSpec( data );
        SetItemDescription( data.desc );
    }

    public void SetMount( MountData data )
    {
        SetItemIcon( itemAtlases[(int)data.Type], data.icon );
        SetItemName( data.name );
        SetItemRequireLevel( data.equipLevel );
        SetMountSpec( data );
        SetItemDescription( data.desc );
    }


    private void SetArmorSpec( ArmorData data )
    {
        // Builds three lines, each a string-table label, three spaces and a value, and only the
        // last line gets ' %'. For example, defense 12, hp 40 and rate 5 give '<label>   12',
        // '<label>   40' and '<label>   5 %'.
        spec.text = string.Format( "{0}   {1}\n{2}   {3}\n{4}   {5} %",
            StringTable.Instance.GetString( StringType.UI, 301 ),
            data.defense,
            StringTable.Instance.GetString( StringType.UI, 314 ),
            data.hp,
            StringTable.Instance.GetString( StringType.UI, 315 ),
            data.criticalDodgeRate );
    }

    private void SetHelmetSpec( HelmetData data )
    {
        // Uses the same layout and string entries as SetArmorSpec, read from a HelmetData.
        spec.text = string.Format( "{0}   {1}\n{2}   {3}\n{4}   {5} %",
            StringTable.Instance.GetString( StringType.UI, 301 ),
            data.defense,
            StringTable.Instance.GetString( StringType.UI, 314 ),
            data.hp,
            StringTable.Instance.GetString( StringType.UI, 315 ),
            data.criticalDodgeRate );
    }

    private void SetWeaponSpec( WeaponData data )
    {
        // Builds two lines; the first value is plain and the second is followed by ' %'.
        spec.text = string.Format( "{0}   {1}\n{2}   {3} %",
            StringTable.Instance.GetString( StringType.UI, 300 ),
            data.damage,
            StringTable.Instance.GetString( StringType.UI, 316 ),
            data.criticalRate );
    }

    private void SetMountSpec( MountData data )
    {
        // Builds six label-value lines, and only the last two, criticalRate and criticalDodgeRate,
        // carry a percent sign. The labels reuse entries from the weapon and armor specs.
        spec.text = string.Format( "{0}   {1}\n{2}   {3}\n{4}   {5}\n{6}   {7}\n{8}   {9} %\n{10}   {11} %",
            StringTable.Instance.GetString( StringType.UI, 317 ),
            data.moveSpeed,
            StringTable.Instance.GetString( StringType.UI, 314 ),
            data.hp,
            StringTable.Instance.GetString( StringType.UI, 300 ),
            data.damage,
            StringTable.Instance.GetString( StringType.UI, 301 ),
            data.defense,
            StringTable.Instance.GetString( StringType.UI, 316 ),
            data.criticalRate,
            StringTable.Instance.GetString( StringType.UI, 315 ),
            data.criticalDodgeRate );
    }
}
