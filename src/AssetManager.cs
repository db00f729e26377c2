using System.Collections.Generic;
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Helper;

/// <summary>
/// Asset cache keyed by Resources path. Initialize loads the paths of the preload list, so
/// GetAssetInCache finds them without loading; GetAsset loads and caches on first use.
/// </summary>
public class AssetManager : Singleton<AssetManager>
{
    private Dictionary<string, Object> cache = new Dictionary<string, Object>();

    public void Initialize()
    {
        cache.Clear();

        TextAsset textAsset = Resources.Load("docs/tables/share/PreloadData", typeof(TextAsset)) as TextAsset;
        if (null == textAsset) return;

        string[] paths = null;
        XmlHelpers.DeserializeObject<string[]>(textAsset.text, ref paths);
        if (null == paths) return;

        foreach (string path in paths)
        {
            GetAsset<Object>(path);
        }
    }

    /// <summary>
    /// Null when the asset was never loaded; paths are matched without case.
    /// </summary>
    public T GetAssetInCache<T>(string path) where T : Object
    {
        Object asset;
        if (!cache.TryGetValue(path.ToLower(), out asset))
            return null;

        return asset as T;
    }

    public T GetAsset<T>(string path) where T : Object
    {
        T asset = GetAssetInCache<T>(path);
        if (asset != null)
            return asset;

        asset = Resources.Load(path, typeof(T)) as T;
        if (asset != null)
        {
            cache[path.ToLower()] = asset;
        }
        return asset;
    }

    /// <summary>
    /// Cached assets stay; the engine may free the rest.
    /// </summary>
    public void UnloadUnusedAssets(bool collect)
    {
        Resources.UnloadUnusedAssets();
        if (collect)
        {
            System.GC.Collect();
        }
    }
}
