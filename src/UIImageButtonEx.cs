using UnityEngine;

/// <summary>
/// The project's image button: a UIImageButton (isEnabled on the collider, normal and disabled
/// sprites) under its own name, used by the message box buttons.
/// </summary>
public class UIImageButtonEx : UIImageButton
{
}
