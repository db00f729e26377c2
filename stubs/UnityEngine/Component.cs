// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the shortcuts to the owner
// object, `enabled` with OnEnable/OnDisable, coroutines (StartCoroutine by routine or by name),
// Invoke and InvokeRepeating. The device calls the message methods (Awake, Start, Update...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform { get { return owner.transform; } }

        public override string name
        {
            get { return owner != null ? owner.name : base.name; }
            set { if (owner != null) owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() where T : Component { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() where T : Component { return owner.GetComponentInParent<T>(); }

        public Renderer renderer { get { return owner.renderer; } }
        public Camera camera { get { return owner.camera; } }
        public Collider collider { get { return owner.collider; } }
        public AudioSource audio { get { return owner.audio; } }

        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object value) { owner.BroadcastMessage(methodName, value); }
        public bool CompareTag(string t) { return owner.CompareTag(t); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_enabled = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool onEnableCalled;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && owner != null && owner.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal List<Engine.InvokeTimer> invokes = new List<Engine.InvokeTimer>();

        public bool useGUILayout = true;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        internal Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            // The object's active state is never checked, so the routine starts even on an
            // inactive object, whereas Unity logs an error and does not start it.
            Coroutine co = new Coroutine(this, routine, methodName);
            coroutines.Add(co);
            // Unity runs the routine up to its first yield at once.
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo m = Messages.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            IEnumerator routine = m.Invoke(this, args) as IEnumerator;
            return StartCoroutine(routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.methodName == methodName)
                {
                    co.Stop();
                }
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.routine == routine)
                {
                    co.Stop();
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                co.Stop();
            }
        }
        #endregion

        #region Invoke
        public void Invoke(string methodName, float time)
        {
            invokes.Add(new Engine.InvokeTimer(methodName, Time.time + time, -1f));
            Engine.TrackInvokes(this);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new Engine.InvokeTimer(methodName, Time.time + time, repeatRate));
            Engine.TrackInvokes(this);
        }

        public void CancelInvoke()
        {
            invokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            invokes.RemoveAll(delegate(Engine.InvokeTimer t) { return t.methodName == methodName; });
        }

        public bool IsInvoking(string methodName)
        {
            foreach (Engine.InvokeTimer t in invokes)
            {
                if (t.methodName == methodName)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// A running routine. It resumes once a frame after the Updates, when what it yielded is met:
    /// null or a frame wait (next frame), WaitForSeconds (the time has passed), another Coroutine
    /// or IEnumerator (it has finished), an AsyncOperation (it is done).
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool finished;
        Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeTime;
        int startFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (waitingOn == null)
            {
                return Time.frameCount > startFrame;
            }
            if (waitingOn is WaitForSeconds)
            {
                return Time.time >= resumeTime && Time.frameCount > startFrame;
            }
            if (waitingOn is Coroutine)
            {
                return ((Coroutine)waitingOn).finished;
            }
            // ResourceRequest derives from YieldInstruction in these stubs rather than from
            // AsyncOperation as in Unity, so yielding one falls through to the one-frame wait
            // below.
            if (waitingOn is AsyncOperation)
            {
                return ((AsyncOperation)waitingOn).isDone;
            }
            // Any other value, including WaitForEndOfFrame and WaitForFixedUpdate, waits for the
            // next frame, whereas Unity resumes WaitForEndOfFrame later in the same frame and
            // WaitForFixedUpdate after the next physics step.
            return Time.frameCount > startFrame;
        }

        internal void Step()
        {
            while (!finished)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                waitingOn = current;
                startFrame = Time.frameCount;
                if (current is WaitForSeconds)
                {
                    resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                }
                return;
            }
        }
    }
}
