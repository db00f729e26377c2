using UnityEngine;

/// <summary>
/// The project's label: an NGUI UILabel under its own name, so prefabs can tell these labels
/// apart (the button captions and the stat titles).
/// </summary>
public class UILabelEx : UILabel
{
}
