using UnityEngine;

namespace CyvaNor.Helper
{
    /// <summary>
    /// Finds a child by name anywhere below an object, depth first, inactive children included.
    /// The object itself is not matched. Null when absent or when the object is null.
    /// </summary>
    public static class ObjectUtil
    {
        public static GameObject FindChildObject(this GameObject go, string name)
        {
            if (go == null)
                return null;

            Transform child = FindChildObject(go.transform, name);
            if (child == null)
                return null;

            return child.gameObject;
        }

        public static Transform FindChildObject(this Transform tr, string name)
        {
            if (tr == null)
                return null;

            for (int i = 0; i < tr.childCount; ++i)
            {
                Transform child = tr.GetChild(i);
                if (child.name == name)
                    return child;

                Transform found = FindChildObject(child, name);
                if (found != null)
                    return found;
            }

            return null;
        }
    }
}
