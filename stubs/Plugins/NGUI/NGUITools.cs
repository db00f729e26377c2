// Stand-in for NGUI 3's NGUITools: adding a prefab's copy under a parent, and destroying objects.
using UnityEngine;

public static class NGUITools
{
    // A copy of prefab under parent (at the top when parent is null), placed at the parent's
    // origin with the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return AddChild(parent, prefab, Vector3.zero, Quaternion.identity);
    }

    // The same at the given local position and rotation (the project's own form).
    public static GameObject AddChild(GameObject parent, GameObject prefab, Vector3 localPosition, Quaternion localRotation)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = localPosition;
            t.localRotation = localRotation;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // Destroys at the end of the frame; a GameObject leaves its parent at once, so it no longer
    // counts among the parent's children.
    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }

        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
        }
        Object.Destroy(obj);
    }
}
