// The stand-in engine's core, playing Unity's part: the live objects, the message lifecycle
// (Awake, OnEnable, Start, FixedUpdate, Update, coroutines, Invoke, animators, LateUpdate, OnGUI,
// OnDisable, OnDestroy), Destroy at the end of the frame, and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static List<GameObject> live = new List<GameObject>();
        static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static List<MonoBehaviour> invokers = new List<MonoBehaviour>();
        internal static AsyncOperation pendingLoad;
        internal static int loadedLevel = -1;
        internal static string loadedLevelName = "";

        internal sealed class InvokeTimer
        {
            internal string methodName;
            internal float time;
            internal float repeat;

            internal InvokeTimer(string methodName, float time, float repeat)
            {
                this.methodName = methodName;
                this.time = time;
                this.repeat = repeat;
            }
        }

        internal static void Reset()
        {
            live.Clear();
            pendingDestroy.Clear();
            invokers.Clear();
            pendingLoad = null;
            loadedLevel = -1;
            loadedLevelName = "";
        }

        internal static void Register(GameObject go)
        {
            live.Add(go);
        }

        internal static List<GameObject> LiveObjects()
        {
            return new List<GameObject>(live);
        }

        #region Lifecycle
        internal static void Awaken(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || c.destroyed)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Call(b, "Awake");
            }
            if (b.m_enabled && !b.onEnableCalled && !b.destroyed && b.owner.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Messages.Call(b, "OnEnable");
            }
        }

        static void Disable(Behaviour b)
        {
            if (!b.onEnableCalled)
            {
                return;
            }
            b.onEnableCalled = false;
            Messages.Call(b, "OnDisable");
        }

        static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                CollectTree(child.gameObject, list);
            }
        }

        internal static void ActivationChanged(GameObject go, bool nowLive)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                if (g.destroyed || g.isAsset)
                {
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || b.destroyed)
                    {
                        continue;
                    }
                    if (nowLive)
                    {
                        if (g.activeInHierarchy)
                        {
                            Awaken(b);
                        }
                    }
                    else
                    {
                        Disable(b);
                        MonoBehaviour mb = b as MonoBehaviour;
                        if (mb != null)
                        {
                            // Unity stops the coroutines of an object that goes inactive.
                            mb.StopAllCoroutines();
                        }
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.owner == null || b.owner.isAsset || b.destroyed || !b.owner.activeInHierarchy)
            {
                return;
            }
            if (b.m_enabled)
            {
                Awaken(b);
            }
            else
            {
                Disable(b);
            }
        }
        #endregion

        #region Destroy
        internal static void QueueDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void FlushDestroyed()
        {
            float now = Time.time;
            List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
            for (int i = pendingDestroy.Count - 1; i >= 0; --i)
            {
                if (pendingDestroy[i].Value <= now + 1e-4f)
                {
                    due.Insert(0, pendingDestroy[i]);
                    pendingDestroy.RemoveAt(i);
                }
            }
            foreach (KeyValuePair<Object, float> pair in due)
            {
                DestroyNow(pair.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                // Destroying a Transform takes its whole GameObject down here. Unity refuses
                // instead: it logs that destroying the Transform component is not allowed and
                // leaves the object in place.
                if (c is Transform)
                {
                    DestroyGameObject(c.gameObject);
                    return;
                }
                DestroyComponent(c);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && !c.owner.isAsset)
            {
                Disable(b);
                if (b.awoken)
                {
                    Messages.Call(b, "OnDestroy");
                }
                MonoBehaviour mb = b as MonoBehaviour;
                if (mb != null)
                {
                    mb.StopAllCoroutines();
                    mb.invokes.Clear();
                }
            }
            c.destroyed = true;
            c.owner.components.Remove(c);
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && !g.isAsset)
                    {
                        Disable(b);
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.awoken && !g.isAsset)
                    {
                        Messages.Call(b, "OnDestroy");
                    }
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        mb.StopAllCoroutines();
                        mb.invokes.Clear();
                    }
                }
            }
            if (go.transform.m_parent != null)
            {
                go.transform.m_parent.children.Remove(go.transform);
                go.transform.m_parent = null;
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
                g.destroyed = true;
                live.Remove(g);
            }
        }
        #endregion

        #region Frame
        internal static IEnumerable<Behaviour> ActiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in live.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.destroyed && b.m_enabled)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        static bool Runs(Behaviour b)
        {
            return !b.destroyed && b.m_enabled && b.owner != null && b.owner.activeInHierarchy;
        }

        internal static void StartPending()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Behaviour b in ActiveBehaviours())
                {
                    if (b.started || !b.awoken || !Runs(b))
                    {
                        continue;
                    }
                    b.started = true;
                    any = true;
                    object result = Messages.Call(b, "Start");
                    IEnumerator routine = result as IEnumerator;
                    if (routine != null && b is MonoBehaviour)
                    {
                        ((MonoBehaviour)b).StartCoroutine(routine);
                    }
                }
            }
        }

        internal static void CallAll(string method)
        {
            foreach (Behaviour b in ActiveBehaviours())
            {
                if (b.started && Runs(b))
                {
                    Messages.Call(b, method);
                }
            }
        }

        internal static void RunCoroutines()
        {
            List<Coroutine> all = new List<Coroutine>();
            foreach (GameObject go in live.ToArray())
            {
                if (go.destroyed)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.coroutines.Count > 0)
                    {
                        all.AddRange(mb.coroutines);
                    }
                }
            }
            foreach (Coroutine co in all)
            {
                if (!co.finished && co.Ready())
                {
                    co.Step();
                }
            }
        }

        internal static void TrackInvokes(MonoBehaviour mb)
        {
            if (!invokers.Contains(mb))
            {
                invokers.Add(mb);
            }
        }

        internal static void RunInvokes()
        {
            float now = Time.time + 1e-4f;
            foreach (MonoBehaviour mb in invokers.ToArray())
            {
                if (mb.destroyed)
                {
                    invokers.Remove(mb);
                    continue;
                }
                foreach (InvokeTimer t in mb.invokes.ToArray())
                {
                    if (t.time > now || !mb.invokes.Contains(t))
                    {
                        continue;
                    }
                    if (t.repeat >= 0f)
                    {
                        t.time += Math.Max(t.repeat, Time.deltaTime);
                    }
                    else
                    {
                        mb.invokes.Remove(t);
                    }
                    Messages.Call(mb, t.methodName);
                }
                if (mb.invokes.Count == 0)
                {
                    invokers.Remove(mb);
                }
            }
        }

        internal static void UpdateAnimators()
        {
            foreach (Behaviour b in ActiveBehaviours())
            {
                Animator a = b as Animator;
                if (a != null && Runs(a))
                {
                    a.Tick(Time.deltaTime);
                }
            }
        }
        #endregion

        #region Levels
        internal static void LoadPendingLevel()
        {
            if (pendingLoad == null)
            {
                return;
            }
            AsyncOperation op = pendingLoad;
            pendingLoad = null;
            LoadLevel(op.level);
            op.progress = 1f;
            op.isDone = true;
        }

        internal static void LoadLevel(int index)
        {
            SceneFile scene = AssetFormat.LoadScene(index);
            if (scene == null)
            {
                Debug.LogError("Level " + index + " couldn't be loaded");
                return;
            }

            // The old level goes, but for the objects kept with DontDestroyOnLoad.
            foreach (GameObject go in live.ToArray())
            {
                if (go.destroyed || go.transform.m_parent != null)
                {
                    continue;
                }
                if (!go.keepOnLoad)
                {
                    KeepMarkedChildren(go);
                    DestroyGameObject(go);
                }
            }
            pendingDestroy.RemoveAll(delegate(KeyValuePair<Object, float> p) { return Object.IsNull(p.Key); });

            loadedLevel = index;
            loadedLevelName = scene.name;
            Debug.Log("level loaded: " + scene.name + " (" + index + ")");
            foreach (GameObject root in scene.roots)
            {
                Cloner.Clone(root, null, false, Vector3.zero, Quaternion.identity, true);
            }
        }

        static void KeepMarkedChildren(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.keepOnLoad)
                {
                    child.parent = null;
                }
                else
                {
                    KeepMarkedChildren(child.gameObject);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Calls Unity message methods by name through reflection, public or not, declared on the
    /// component's class or a base class.
    /// </summary>
    internal static class Messages
    {
        static Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo found;
            if (cache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        if (found == null || m.GetParameters().Length == 0)
                        {
                            found = m;
                        }
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            cache[key] = found;
            return found;
        }

        /// <summary>A message with no value, as the engine sends Awake, Update and the rest.</summary>
        internal static object Call(Component target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null || m.GetParameters().Length != 0)
            {
                return null;
            }
            return Invoke(target, m, null);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static bool Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed)
                {
                    continue;
                }
                MethodInfo m = FindMethod(c.GetType(), name);
                if (m == null)
                {
                    continue;
                }
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    Invoke(c, m, null);
                }
                else if (!hasValue)
                {
                    Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": it requires 1 parameter.");
                }
                else if (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))
                {
                    Invoke(c, m, new object[] { value });
                }
                else
                {
                    Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": wrong parameter type.");
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
            return received;
        }
    }
}
