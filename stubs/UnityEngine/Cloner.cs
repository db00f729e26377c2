// Stand-in for Unity's Instantiate: a deep copy of an object's hierarchy. Like Unity, it copies
// only serialized fields of the game's scripts (public or [SerializeField], not [NonSerialized],
// no delegates), every field of the stand-ins' own components, and remaps every reference to an
// object inside the copied hierarchy to its copy. Awake and OnEnable run once the copy is made.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    internal static class Cloner
    {
        sealed class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            return Clone(original, parent, place, position, rotation, false);
        }

        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation, bool keepName)
        {
            GameObject src = original as GameObject;
            if (src == null && original is Component)
            {
                src = ((Component)original).gameObject;
            }
            if (src == null)
            {
                // A plain asset (material, texture...) copies its fields only.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>(new RefComparer()));
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(new RefComparer());
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(src, map, pairs);
            if (!keepName)
            {
                root.name = src.name + "(Clone)";
            }

            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }

            if (place)
            {
                root.transform.m_localPosition = position;
                root.transform.m_localRotation = rotation;
            }
            // When both place and a parent are given, position and rotation end up local to the
            // parent because the parent is set afterwards without keeping world values, whereas
            // Unity's Instantiate with a position and a parent treats them as world values.
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
            }

            List<GameObject> tree = new List<GameObject>();
            Collect(root, tree);
            foreach (GameObject go in tree)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    Engine.Awaken(c);
                }
            }
            return (Object)map[original];
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.transform.children.ToArray())
            {
                Collect(t.gameObject, list);
            }
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name, false);
            dst.m_active = src.m_active;
            dst.layer = src.layer;
            dst.tag = src.tag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.m_localPosition = src.transform.m_localPosition;
            dst.transform.m_localRotation = src.transform.m_localRotation;
            dst.transform.m_localScale = src.transform.m_localScale;

            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = dst;
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)copy).m_enabled = b.m_enabled;
                }
                dst.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }

            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map, pairs);
                childCopy.transform.m_parent = dst.transform;
                dst.transform.children.Add(childCopy.transform);
            }
            return dst;
        }

        static bool IsStandIn(Type t)
        {
            string asm = t.Assembly.GetName().Name;
            return asm == "UnityEngine" || asm == "Plugins";
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (typeof(Delegate).IsAssignableFrom(f.FieldType))
            {
                return false;
            }
            if (IsStandIn(f.DeclaringType))
            {
                return true;
            }
            return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f))
                    {
                        continue;
                    }
                    object value = f.GetValue(src);
                    object copy;
                    if (CopyValue(value, map, 0, out copy))
                    {
                        f.SetValue(dst, copy);
                    }
                }
            }
        }

        static bool CopyValue(object value, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = value;
            if (value == null || value is string)
            {
                return true;
            }
            Type t = value.GetType();
            if (value is Object)
            {
                object mapped;
                if (map.TryGetValue(value, out mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            if (t.IsPrimitive || t.IsEnum || t.IsValueType)
            {
                return true;
            }
            if (value is Delegate || depth > 8)
            {
                return false;
            }
            if (t.IsArray)
            {
                Array a = (Array)value;
                Array b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; ++i)
                {
                    object e;
                    if (CopyValue(a.GetValue(i), map, depth + 1, out e))
                    {
                        b.SetValue(e, i);
                    }
                }
                copy = b;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList a = (IList)value;
                IList b = (IList)Activator.CreateInstance(t);
                foreach (object item in a)
                {
                    object e;
                    CopyValue(item, map, depth + 1, out e);
                    b.Add(e);
                }
                copy = b;
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType)
            {
                object b = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(value, b, map);
                copy = b;
                return true;
            }
            // Not serialized by Unity: the copy keeps what its constructor made.
            return false;
        }
    }
}
