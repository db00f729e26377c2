/*
 * Flashes a tint on a character's materials for game events. OnEquipment rebuilds the list of
 * materials that have a _BlendPow property. A battle defeat starts a red blend and a good sprint
 * spur starts a blue one. Each coroutine sets the tint color, holds the blend strength for a
 * moment, ramps it down to zero and then sets it exactly to zero. The flashes work only after the
 * materials have been collected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CyvaNor.Declarations;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;

public class RenderControl : MonoBehaviour {
    /// <summary>
    /// Only materials that expose _BlendPow; filled by CollectRenderers.
    /// </summary>
    private List<Material> meshMaterials;

    void Awake()
    {
        meshMaterials = new List<Material>();
    }

    void OnBattleResult(BattleScore score)
    {
        // Only Defeat and DrawDefeat flash; other results do nothing.
        if (score.state == BattleState.Defeat || score.state == BattleState.DrawDefeat)
        {
            StartCoroutine("HitMaterialBlend", new Color(0.7f, 0.1f, 0.1f));
        }
    }

    void OnEquipment()
    {
        // Equipment sends this after each equip, so newly spawned gear is included.
        CollectRenderers();
    }

    void OnSprintSpur(SpurType spurType)
    {
        // Every spur type except Bad flashes blue.
        if(spurType != SpurType.Bad)
        {
            StartCoroutine("SpurMaterialBlend", new Color(0.3f, 0.3f, 1.0f));
        }
    }

    void CollectRenderers()
    {
        if(meshMaterials != null)
        {
            meshMaterials.Clear();            
        }

        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        Material[] materials;
        foreach (Renderer renderer in renderers)
        {
            // Renderer.materials returns per-renderer instances, so the blend changes only this
            // character.
            materials = renderer.renderer.materials;
            for (int i = 0; i < materials.Length; ++i)
            {
                // Null slots and materials whose name contains "@alpha" are left out.
                if (materials[i] == null || materials[i].name.Contains("@alpha"))
                {
                    continue;
                }
                if (materials[i].HasProperty("_BlendPow"))
                {
                    meshMaterials.Add(materials[i]);
                }
            }
        }
    }

    IEnumerator HitMaterialBlend(Color blendColor)
    {
        if (meshMaterials == null || meshMaterials.Count == 0)
        {
            yield break;
        }

        foreach (Material material in meshMaterials)
        {
            material.SetFloat("_BlendPow", 0.7f);
            material.SetColor("_ReflectColor", blendColor);
        }

        // Holds full strength for 0.35 seconds before fading.
        yield return new WaitForSeconds(0.35f);
                
        float deltaTime = 0;
        float blendTime = 0.6f;
        while (deltaTime < blendTime)
        {
            deltaTime += Time.deltaTime;
            foreach (Material material in meshMaterials)
            {
                // Example: 0.3 seconds into the 0.6-second fade, strength is 0.7 × 0.5 = 0.35.
                material.SetFloat("_BlendPow", 0.7f * (1.0f - Mathf.Min(deltaTime / blendTime, 1)));
            }
            yield return null;
        }
        foreach (Material material in meshMaterials)
        {
            // Ensures an exact zero after the last frame of the fade.
            material.SetFloat("_BlendPow", 0.0f);
        }
    }

    IEnumerator SpurMaterialBlend(Color blendColor)
    {
        if (meshMaterials == null || meshMaterials.Count == 0)
        {
            yield break;
        }

        foreach (Material material in meshMaterials)
        {
            material.SetFloat("_BlendPow", 0.5f);
            material.SetColor("_ReflectColor", blendColor);
        }

        // Holds 0.5 for 0.2 seconds, then fades it over 0.35 seconds.
        yield return new WaitForSeconds(0.2f);

        float deltaTime = 0;
        float blendTime = 0.35f;
        while (deltaTime < blendTime)
        {
            deltaTime += Time.deltaTime;
            foreach (Material material in meshMaterials)
            {
                material.SetFloat("_BlendPow", 0.5f * (1.0f - Mathf.Min(deltaTime / blendTime, 1)));
            }
            yield return null;
        }
        foreach (Material material in meshMaterials)
        {
            material.SetFloat("_BlendPow", 0.0f);
        }
    }
}
