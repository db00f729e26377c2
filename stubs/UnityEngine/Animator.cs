// Stand-in for Unity's Animator and its controller: a plain list of states (full name, length,
// loop, the parameter conditions that enter it, the state it moves to when it ends). The
// animator switches state when its parameters change to match a state's condition, blends for
// a short transition, advances normalizedTime by its speed, and reports the state infos.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            internal string name;
            internal int hash;
            internal float length = 1f;
            internal bool loop;
            // Alternatives, each a list of (parameter, value) that must all hold.
            internal List<KeyValuePair<string, string>[]> when = new List<KeyValuePair<string, string>[]>();
            internal string next;
        }

        internal List<State> states = new List<State>();

        internal State Find(string stateName)
        {
            foreach (State s in states)
            {
                if (s.name == stateName)
                {
                    return s;
                }
            }
            return null;
        }
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time;
        internal float clipLength;
        internal bool looping;

        public int nameHash { get { return hash; } }
        public float normalizedTime { get { return time; } }
        public float length { get { return clipLength; } }
        public bool loop { get { return looping; } }
        public int tagHash { get { return 0; } }

        public bool IsName(string name)
        {
            return hash != 0 && Animator.StringToHash(name) == hash;
        }

        public bool IsTag(string tag)
        {
            return false;
        }
    }

    public struct AnimatorTransitionInfo
    {
        internal int hash;
        internal float time;

        public int nameHash { get { return hash; } }
        public float normalizedTime { get { return time; } }
        public bool IsName(string name) { return hash != 0 && Animator.StringToHash(name) == hash; }
    }

    public sealed class Animator : Behaviour
    {
        const float TransitionTime = 0.1f;

        public float speed = 1f;
        public bool applyRootMotion;
        RuntimeAnimatorController controller;
        [NonSerialized] Dictionary<string, float> parameters = new Dictionary<string, float>();
        [NonSerialized] bool dirty;
        [NonSerialized] RuntimeAnimatorController.State current;
        [NonSerialized] float currentTime;
        [NonSerialized] RuntimeAnimatorController.State next;
        [NonSerialized] float nextTime;
        [NonSerialized] float blend;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                parameters.Clear();
                next = null;
                currentTime = 0f;
                current = controller != null && controller.states.Count > 0 ? controller.states[0] : null;
            }
        }

        public static int StringToHash(string name)
        {
            // FNV-1a, the same in every run.
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name)
                {
                    h = (h ^ c) * 16777619;
                }
                return h;
            }
        }

        #region Parameters
        void SetParam(string name, float value)
        {
            float old;
            if (parameters.TryGetValue(name, out old) && old == value)
            {
                return;
            }
            parameters[name] = value;
            dirty = true;
        }

        float GetParam(string name)
        {
            float v;
            return parameters.TryGetValue(name, out v) ? v : 0f;
        }

        public void SetInteger(string name, int value) { SetParam(name, value); }
        public int GetInteger(string name) { return (int)GetParam(name); }
        public void SetFloat(string name, float value) { SetParam(name, value); }
        public float GetFloat(string name) { return GetParam(name); }
        public void SetBool(string name, bool value) { SetParam(name, value ? 1f : 0f); }
        public bool GetBool(string name) { return GetParam(name) != 0f; }
        public void SetTrigger(string name) { SetParam(name, 1f); }
        #endregion

        #region State infos
        static AnimatorStateInfo Info(RuntimeAnimatorController.State s, float time)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (s != null)
            {
                info.hash = s.hash;
                info.time = time;
                info.clipLength = s.length;
                info.looping = s.loop;
            }
            return info;
        }

        /// <summary>The current state's short name, for the device's screen.</summary>
        internal string CurrentStateName()
        {
            if (current == null)
            {
                return null;
            }
            return current.name.Substring(current.name.LastIndexOf('.') + 1);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return Info(current, currentTime);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return Info(next, nextTime);
        }

        public bool IsInTransition(int layerIndex)
        {
            return next != null;
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            AnimatorTransitionInfo info = new AnimatorTransitionInfo();
            if (next != null)
            {
                info.hash = StringToHash(current.name + " -> " + next.name);
                info.time = blend / TransitionTime;
            }
            return info;
        }
        #endregion

        bool Matches(RuntimeAnimatorController.State s)
        {
            foreach (KeyValuePair<string, string>[] all in s.when)
            {
                bool ok = true;
                foreach (KeyValuePair<string, string> cond in all)
                {
                    float want;
                    if (cond.Value == "true") want = 1f;
                    else if (cond.Value == "false") want = 0f;
                    else want = float.Parse(cond.Value, System.Globalization.CultureInfo.InvariantCulture);
                    if (GetParam(cond.Key) != want)
                    {
                        ok = false;
                        break;
                    }
                }
                if (ok)
                {
                    return true;
                }
            }
            return false;
        }

        void Begin(RuntimeAnimatorController.State target)
        {
            next = target;
            nextTime = 0f;
            blend = 0f;
        }

        internal void Tick(float dt)
        {
            if (controller == null || controller.states.Count == 0)
            {
                return;
            }
            if (current == null)
            {
                current = controller.states[0];
            }
            float step = dt * speed;

            // A parameter change enters the first state whose condition now holds.
            if (dirty)
            {
                dirty = false;
                foreach (RuntimeAnimatorController.State s in controller.states)
                {
                    if (s != current && s != next && s.when.Count > 0 && Matches(s))
                    {
                        Begin(s);
                        break;
                    }
                }
            }

            currentTime += step / current.length;
            if (next != null)
            {
                nextTime += step / next.length;
                blend += step;
                if (blend >= TransitionTime)
                {
                    current = next;
                    currentTime = nextTime;
                    next = null;
                }
                return;
            }

            if (current.loop && currentTime >= 1f)
            {
                currentTime -= (float)Math.Floor(currentTime);
            }
            else if (!current.loop && currentTime >= 1f && current.next != null)
            {
                RuntimeAnimatorController.State target = controller.Find(current.next);
                if (target != null)
                {
                    Begin(target);
                }
            }
        }
    }

    /// <summary>The legacy animation component: it holds its clip and plays nothing.</summary>
    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
    }

    public sealed class AnimationClip : Object
    {
        public float length = 1f;
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>Evaluated as straight lines between its keys, held flat outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public int length { get { return keys.Length; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return Linear(timeStart, valueStart, timeEnd, valueEnd);
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; ++i)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    float span = b.time - a.time;
                    float t = span > 0f ? (time - a.time) / span : 1f;
                    return a.value + (b.value - a.value) * t;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
