/*
 * Spawns effect prefabs from the asset cache under a parent transform and decides their lifetime:
 * effects containing a particle system are destroyed on a timer, the rest go into a list that
 * Terminate destroys. Initialize must run before CreateEffect adds to that list.
 */
using UnityEngine;
using System.Collections.Generic;
using CyvaNor.Pattern;

/// <summary>
/// 特效管理器.
/// </summary>
public sealed class EffectManager : Manager<EffectManager>
{
    // 游戏特效列表
    List<GameObject> effectList;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Initialize()
    {
        effectList = new List<GameObject>();
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public void Terminate()
    {
        if ((effectList != null) && (effectList.Count > 0))
        {
            // 销毁游戏中的特效
            foreach (GameObject go in effectList)
            {
                // An effect destroyed with its parent is skipped.
                if (go != null) Object.Destroy(go.gameObject);
            }
            effectList.Clear();
            effectList = null;
        }
    }

    #region 创建特效

    /// <summary>
    /// 创建特效
    /// </summary>
    public void CreateEffect(string res, Transform parent, float duration = 0.0f)
    {
        string dir = string.Format("prefabs/effect/{0}", res);
        GameObject prefab = AssetManager.instance.GetAssetInCache<GameObject>(dir);

        GameObject go = ObjectFactory.instance.Create(prefab, prefab.transform.position, prefab.transform.localRotation);

        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        // The prefab's world position is reused as the local offset under the parent.
        go.transform.localPosition = prefab.transform.position;
        go.transform.localRotation = prefab.transform.localRotation;

        ParticleSystem system = go.GetComponentInChildren<ParticleSystem>();
        if (system)
        {
            // 指定作用时间
            float delay = (duration > float.Epsilon) ? duration : system.duration + 1.0f;
            // Delay is duration when positive, otherwise the first child particle system's
            // duration plus one second, e.g. 2 s becomes 3 s.
            Object.Destroy(go, delay);
        }
        else
        {
            // Without a particle system the effect lives until Terminate.
            effectList.Add(go);
        }
    }
    #endregion
}
