/*
 * Swaps a target sprite's name for normal, hover, pressed and disabled states, and runs the
 * onClick delegates when clicked while its collider is enabled. With a UITabGroup set, a press
 * asks the group to highlight this button and clear the others. While isHighLight is true, hover
 * and UpdateImage leave the sprite alone, so the highlighted look stays.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/UI/Tab Button")]
public class UITabButton : MonoBehaviour
{
	public UISprite			target;
	public string			normalSprite;
	public string			hoverSprite;
	public string			pressedSprite;
	public string			disabledSprite;
	[HideInInspector]
	public UITabGroup		tabGroup;

	/// <summary>
	/// Set only while onClick delegates execute, so handlers can tell which button fired.
	/// </summary>
	public static UITabButton	current;

	public bool					pixelSnap			= true;
	public bool					isHighLight			= true;
	public List<EventDelegate>	onClick				= new List<EventDelegate>();

	/// <summary>
	/// Enabled state is the collider's; without a collider the button reads as disabled and setting
	/// does nothing.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return col && col.enabled;
		}
		set
		{
			Collider col = collider;
			if(!col) return;

			if (col.enabled != value)
			{
				col.enabled = value;
				UpdateImage();
			}
		}
	}

	protected virtual void OnClick()
	{
		if (isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}

	void OnEnable () 
	{
		if (target == null) target = GetComponentInChildren<UISprite>();	
		UpdateImage();
	}

	/// <summary>
	/// Empty state names fall back to the target's current sprite.
	/// </summary>
	void OnValidate ()
	{
		if (target != null)
		{
			if (string.IsNullOrEmpty(normalSprite))		normalSprite	= target.spriteName;
			if (string.IsNullOrEmpty(hoverSprite))		hoverSprite		= target.spriteName;
			if (string.IsNullOrEmpty(pressedSprite))	pressedSprite	= target.spriteName;
			if (string.IsNullOrEmpty(disabledSprite))	disabledSprite	= target.spriteName;
		}
	}

	void UpdateImage ()
	{
		if(isHighLight)
			return;

		if (target != null)
		{
			if (isEnabled)
			{
				SetSprite( UICamera.IsHighlighted(gameObject) ? hoverSprite : normalSprite );
			}
			else
			{
				SetSprite(disabledSprite);
			}
		}
	}

	void OnHover(bool isOver)
	{
		if(isHighLight)
			return;

		if (isEnabled && target != null)
		{
			SetSprite(isOver ? hoverSprite : normalSprite);
		}
	}

	void OnPress(bool pressed)
	{
		if (pressed)
		{
			// In a group the pressed sprite is not shown; the group's highlight call sets hover or
			// normal instead.
			if(tabGroup)
				tabGroup.OnHighLightFromID(gameObject.GetInstanceID());
			else
				SetSprite(pressedSprite);
		}
		else {
			UpdateImage();
		}
	}

	public void OnHighlight(bool highlight)
	{
		// Passing false also lifts the hover and UpdateImage block.
		isHighLight	= highlight;

		if (isEnabled && target != null)
		{
			SetSprite(highlight ? hoverSprite : normalSprite);
		}
	}

	void SetSprite (string sprite)
	{
		// A name not found in the atlas leaves the sprite unchanged.
		if (target.atlas != null && target.atlas.GetSprite(sprite) != null)
		{
			target.spriteName = sprite;

			if (pixelSnap) target.MakePixelPerfect();
		}
	}
}
