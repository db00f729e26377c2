/*
 * Tints every MeshRenderer under the object to mainColor, then blends all of them toward
 * blendColor over blendEndTime. The object is destroyed through ObjectFactory once that time has
 * passed. The blend lasts one second, or the length of the Animation component's clip when one is
 * present.
 */
using UnityEngine;

public class SwardCharge : MonoBehaviour {
    float blendTime;
    float blendEndTime = 1.0f;

    Material[] materials;

    public Color mainColor;
    public Color blendColor;

    // Use this for initialization
    void Start()
    {
        blendTime = 0f;
        blendEndTime = 1.0f;

        MeshRenderer[] meshes = transform.GetComponentsInChildren<MeshRenderer>();
        // Holds one material instance per child renderer, taken from each renderer's material
        // property.
        materials = new Material[meshes.Length];
        for (int i = 0; i < meshes.Length; ++i)
        {
            materials[i] = meshes[i].material;
            materials[i].color = mainColor;
        }

        Animation animation = GetComponent<Animation>();
        if (animation != null)
            blendEndTime = animation.clip.length;
    }

    // Update is called once per frame
    void Update()
    {
        if (blendTime > blendEndTime)
        {
            CyvaNor.Pattern.Singleton<ObjectFactory>.instance.Destroy(gameObject);
        }
        else
        {
            blendTime += Time.deltaTime;
            if (materials != null)
                for (int i = 0; i < materials.Length; ++i)
                {
                    // The blend fraction is blendTime / blendEndTime; for example, 0.25 / 0.5
                    // gives 0.5, applied to the colour already blended on earlier frames.
                    materials[i].color = Color.Lerp(materials[i].color, blendColor, blendTime / blendEndTime);
                }
        }
    }
}
