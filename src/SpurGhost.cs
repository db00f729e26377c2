/*
 * Fades the object's mesh colour from mainColor toward blendColor, then destroys the object
 * through ObjectFactory once blendTime passes 1.
 */
using UnityEngine;

public class SpurGhost : MonoBehaviour {

    public Color mainColor;
    public Color blendColor;

    float blendTime;
    Material material;

    // Use this for initialization
    void Start()
    {
        blendTime = 0f;

        MeshRenderer mesh = gameObject.GetComponent<MeshRenderer>();
        // Renderer.material returns this renderer's own material instance, so recolouring it
        // leaves other objects unchanged.
        material = mesh.material;
        if (material)
            material.color = mainColor;
    }

    // Update is called once per frame
    void Update()
    {
        if (blendTime > 1.0f)
        {
            CyvaNor.Pattern.Singleton<ObjectFactory>.instance.Destroy(gameObject);
        }
        else
        {
            // At 0.75 per second the fade lasts about 1.33 seconds. Each frame lerps from the
            // already-blended colour, so the tint approaches blendColor faster than linearly.
            blendTime += Time.deltaTime * 0.75f;

            if (material)
                material.color = Color.Lerp(material.color, blendColor, blendTime);
        }
    }
}
