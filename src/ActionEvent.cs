/*
 * Receives animation event callbacks that play table-indexed audio, either flat or positioned at
 * this object, and spawn named effects attached to this transform or to a named child node.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Helper;
using CyvaNor.Declarations.ClassDefine;

public class ActionEvent : MonoBehaviour {

	public int layerIndex;

	/// <summary>
	/// Indices missing from the audio table are ignored, so an event with a bad index plays nothing
	/// instead of failing on the lookup.
	/// </summary>
	void On2DAudioPlayEvent(int index)
	{
		if (Singleton<AudioTable>.instance.ContainsKey(index) == false) return;

		AudioData data = Singleton<AudioTable>.instance[index];

        Manager<AudioManager>.instance.Play2DAudio(index);
    }

	void On3DAudioPlayEvent(int index)
	{
		if (Singleton<AudioTable>.instance.ContainsKey (index) == false) return;
		AudioData data = Singleton<AudioTable>.instance[index];
        Manager<AudioManager>.instance.Play3DAudio(index, gameObject);
	}

	/// <summary>
	/// When the named child node is not found, the effect attaches to this transform.
	/// </summary>
	void OnEventCreateEffect(string res)
	{
		Transform target = transform;

		if (res.Contains ("vfx_Attack_Front_001_Yellow"))
		{
			Transform node = ObjectUtil.FindChildObject(transform, "weapon_item_link_node");
			if (node != null) target = node;
		}
		else if (res.Contains("vfx_Hit_001_Yellow"))
		{
			Transform node = ObjectUtil.FindChildObject(transform, "Bip001 Spine1");
			if (node != null) target = node;
		}
		
		Manager<EffectManager>.instance.CreateEffect(res, target);
	}
}
