/*
 * Stacks a character as two transforms: a lower layer (the mount) parented to this object and an
 * upper layer (the body) hung on the lower layer's "upper_layer_link_node". Update pins both to
 * their parents' origins every frame, the upper one with upperRotation, so other code cannot move
 * them. Equipment drives it, setting the lower layer when a mount is equipped and removing it
 * before the old mount is destroyed. SetUpperLayerOffset sets the body's rotation while it rides a
 * mount.
 */
using UnityEngine;
using CyvaNor.Declarations;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Misc;
using CyvaNor.Helper;
using CyvaNor.Resource;
using CyvaNor.Pattern;
using CyvaNor.Msgnal;
using CyvaNor.UI;

public class LayerControl : MonoBehaviour {

    private Transform upperLayer;
    public Transform UpperLayer { get { return upperLayer; } }

    private Transform lowerLayer;
    public Transform LowerLayer { get { return lowerLayer; } }

    /// <summary>
    /// Local rotation that Update applies to the upper layer every frame; SetUpperLayerOffset
    /// changes it.
    /// </summary>
    private Quaternion upperRotation;

    // Use this for initialization
    void Awake() {
        upperRotation = Quaternion.identity;
    }

    // Update is called once per frame
    void Update () {
        // Runs every frame, so any local scale, position or rotation set elsewhere on these layers
        // lasts at most one frame.
        if (upperLayer != null)
        {
            upperLayer.localScale = Vector3.one;
            upperLayer.localPosition = Vector3.zero;
            upperLayer.localRotation = upperRotation;
        }

        if (lowerLayer != null)
        {
            lowerLayer.localScale = Vector3.one;
            lowerLayer.localPosition = Vector3.zero;
            lowerLayer.localRotation = Quaternion.identity;
        }
    }

    public bool SetLowerLayer(Transform layer)
    {
        if (layer == null)
        {
            return false;
        }

        // Setting the same mount again returns false and changes nothing.
        if(layer == lowerLayer)
        {
            return false;
        }

        Transform linkedNode = ObjectUtil.FindChildObject(layer, "upper_layer_link_node");
        if(linkedNode == null)
        {
            return false;
        }

        linkedNode.localRotation = Quaternion.identity;

        // The previous mount and the body are unparented before the new mount takes over.
        RemoveLowerLayer();
        lowerLayer = layer;
        lowerLayer.localScale = Vector3.one;
        lowerLayer.localPosition = Vector3.zero;
        lowerLayer.localRotation = Quaternion.identity;
        
        // Setting the parent keeps the world pose, so the zeroed local values are replaced until
        // Update resets them.
        lowerLayer.parent = gameObject.transform;
        
        if(upperLayer != null)
        {
            Equipment pcEquip = gameObject.GetComponent<Equipment>();
            if(pcEquip != null)
            {
                if(pcEquip.EquipIndices.ContainsKey(ItemType.Mount))
                {
                    // The argument is ignored; the offset is the same for any mount index.
                    SetUpperLayerOffset(pcEquip.EquipIndices[ItemType.Mount]);
                }
            }

            // The offset is set before reparenting, because assigning the parent keeps the world
            // pose just written.
            upperLayer.parent = linkedNode;
        }

        return true;
    }
    
    public bool SetUpperLayer(Transform layer)
    {
        if (upperLayer != null)
        {
            // The previous body is destroyed through the object factory before the new one is
            // stored.
            Singleton<ObjectFactory>.instance.Destroy(upperLayer.gameObject);
            upperLayer = null;
        }

        upperLayer = layer;
        
        if (lowerLayer != null)
        {
            Transform linkedNode = ObjectUtil.FindChildObject(lowerLayer, "upper_layer_link_node");
            if (linkedNode != null)
            {
                linkedNode.localRotation = Quaternion.identity;
            }

            Equipment pcEquip = gameObject.GetComponent<Equipment>();
            if (pcEquip != null)
            {
                if (pcEquip.EquipIndices.ContainsKey(ItemType.Mount))
                {
                    SetUpperLayerOffset(pcEquip.EquipIndices[ItemType.Mount]);
                }
            }

            // When the lower layer lacks the link node, linkedNode is null and the upper layer
            // ends up unparented. A null layer only clears the upper layer.
            if (upperLayer != null) upperLayer.parent = linkedNode;
        }

        return true;
    }

    /// <summary>
    /// Fixes the upper layer's rotation to Euler(0, -90, -90) and zeroes its world pose.
    /// </summary>
    public void SetUpperLayerOffset(int equip)
    {
        if (upperLayer == null)
        {
            return;
        }

        upperRotation = Quaternion.identity;
        upperRotation = Quaternion.Euler(0, -90, -90);
        upperLayer.localScale = Vector3.one;
        upperLayer.localPosition = Vector3.zero;
        upperLayer.localRotation = upperRotation;

        // The world pose is zeroed after the local one; Update later puts back the local position
        // and upperRotation.
        upperLayer.position = Vector3.zero;
        upperLayer.rotation = Quaternion.identity;
    }
    
    /// <summary>
    /// Only unparents; destroying the old mount is left to the caller, as Equipment does.
    /// </summary>
    public void RemoveLowerLayer()
    {
        if (upperLayer != null)
        {
            upperLayer.parent = null;
        }

        if (lowerLayer != null)
        {
            lowerLayer.parent = null;
        }
        
        lowerLayer = null;
    }
}
