// Stand-in for UnityEngine.Object: instance ids, names, Unity's destroyed-object null
// (`if (go)`, `go == null` after Destroy), Destroy at the end of the frame, Instantiate as a deep
// copy with the references inside the copy remapped, DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId = 1;

        [NonSerialized] internal int instanceId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public Object()
        {
            instanceId = nextInstanceId++;
        }

        public virtual string name
        {
            // Still returns the name after the object is destroyed, whereas Unity throws when a
            // destroyed object's name is read.
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            // Uses the type's short name, giving "Cube (GameObject)", where Unity prints the full
            // type name, as in "Cube (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        #region Destroy
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.QueueDestroy(obj, t);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DestroyObject(Object obj, float t)
        {
            Destroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null && obj is Component)
            {
                go = ((Component)obj).gameObject;
            }
            // A child marked so leaves its parent when the level goes, and stays.
            if (go != null)
            {
                go.keepOnLoad = true;
            }
        }
        #endregion

        #region Instantiate
        public static Object Instantiate(Object original)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }
        #endregion

        #region Find
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type == typeof(GameObject))
                {
                    return go;
                }
                Component c = go.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Only components are matched in this stub, so asking for typeof(GameObject) gives an
        /// empty array, while Unity returns the active GameObjects.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }
        #endregion
    }

    /// <summary>
    /// Only None and HideAndDontSave are defined here; Unity's HideFlags also has the single flags
    /// that HideAndDontSave combines, such as DontSave and HideInHierarchy.
    /// </summary>
    public enum HideFlags
    {
        None = 0,
        HideAndDontSave = 61
    }
}
