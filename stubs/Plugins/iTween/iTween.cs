// Stand-in for iTween: Hash, MoveTo, MoveFrom and ScaleFrom as the game calls them. Each call adds
// an iTween component that moves or scales its object over frames (time, delay, easetype,
// islocal) and, at the end, sends oncomplete to oncompletetarget (default: the object itself)
// with oncompleteparams.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutExpo,
        easeInOutQuint,
        easeOutElastic,
        easeInOutElastic,
    }

    static int launchCount = 0;

    // Run state, set by the static calls: a copy of the object does not carry it.
    [NonSerialized] Hashtable mArgs;
    [NonSerialized] bool mScale;
    [NonSerialized] bool mLocal;
    [NonSerialized] float mTime;
    [NonSerialized] float mDelay;
    [NonSerialized] EaseType mEase;
    [NonSerialized] int mOrder;
    [NonSerialized] bool mRunning;
    [NonSerialized] float mElapsed;
    [NonSerialized] Vector3 mFrom;
    [NonSerialized] Vector3 mTo;
    [NonSerialized] bool mDone;

    #region Calls
    // Pairs of name and value: Hash("time", 1f, "delay", 0.5f).
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween: Hash needs names and values in pairs.");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    // Moves to "position" or to the given "x", "y", "z" (the others kept).
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, false);
    }

    // Puts the object at "position" or the given "x", "y", "z" at once and moves it back.
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        bool local = GetBool(args, "islocal", false);
        Vector3 original = local ? target.transform.localPosition : target.transform.position;
        Vector3 from = Resolve(args, "position", original);
        if (local)
        {
            target.transform.localPosition = from;
        }
        else
        {
            target.transform.position = from;
        }

        Hashtable back = (Hashtable)args.Clone();
        back.Remove("x");
        back.Remove("y");
        back.Remove("z");
        back["position"] = original;
        Launch(target, back, false);
    }

    // Sets the local scale to "scale" or the given "x", "y", "z" at once and scales it back.
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Vector3 original = target.transform.localScale;
        target.transform.localScale = Resolve(args, "scale", original);

        Hashtable back = (Hashtable)args.Clone();
        back.Remove("x");
        back.Remove("y");
        back.Remove("z");
        back["scale"] = original;
        Launch(target, back, true);
    }

    static void Launch(GameObject target, Hashtable args, bool scale)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.mArgs = args;
        tween.mScale = scale;
        tween.mLocal = scale || GetBool(args, "islocal", false);
        tween.mTime = GetFloat(args, "time", 1f);
        tween.mDelay = GetFloat(args, "delay", 0f);
        tween.mEase = GetEase(args);
        tween.mOrder = ++launchCount;
    }
    #endregion

    #region Run
    void Update()
    {
        if (mDone)
        {
            return;
        }
        if (mArgs == null)
        {
            // A copy made while running: there is nothing to play.
            mDone = true;
            Destroy(this);
            return;
        }

        if (!mRunning)
        {
            mDelay -= Time.deltaTime;
            if (mDelay > 0f)
            {
                return;
            }
            Begin();
        }

        mElapsed += Time.deltaTime;
        float t = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
        float e = Ease(mEase, t);
        Apply(mFrom + (mTo - mFrom) * e);

        if (t >= 1f)
        {
            Apply(mTo);
            Complete();
        }
    }

    // Takes the start value, works out the end value, and stops older tweens of the same kind.
    void Begin()
    {
        mRunning = true;
        mElapsed = 0f;
        mFrom = Current();
        mTo = Resolve(mArgs, mScale ? "scale" : "position", mFrom);

        iTween[] others = GetComponents<iTween>();
        for (int i = 0; i < others.Length; i++)
        {
            iTween other = others[i];
            if (other != this && other.mRunning && other.mScale == mScale && other.mOrder < mOrder)
            {
                other.mRunning = false;
                other.mDone = true;
                Destroy(other);
            }
        }
    }

    void Complete()
    {
        mRunning = false;
        mDone = true;
        string method = mArgs["oncomplete"] as string;
        GameObject receiver = mArgs["oncompletetarget"] as GameObject;
        object param = mArgs["oncompleteparams"];
        mArgs = null;
        Destroy(this);

        if (!string.IsNullOrEmpty(method))
        {
            if (receiver == null)
            {
                receiver = gameObject;
            }
            receiver.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
        }
    }

    Vector3 Current()
    {
        if (mScale)
        {
            return transform.localScale;
        }
        return mLocal ? transform.localPosition : transform.position;
    }

    void Apply(Vector3 v)
    {
        if (mScale)
        {
            transform.localScale = v;
        }
        else if (mLocal)
        {
            transform.localPosition = v;
        }
        else
        {
            transform.position = v;
        }
    }
    #endregion

    #region Arguments
    // The vector under key, else current with any of "x", "y", "z" put in.
    static Vector3 Resolve(Hashtable args, string key, Vector3 current)
    {
        if (args.ContainsKey(key) && args[key] is Vector3)
        {
            return (Vector3)args[key];
        }
        Vector3 v = current;
        v.x = GetFloat(args, "x", v.x);
        v.y = GetFloat(args, "y", v.y);
        v.z = GetFloat(args, "z", v.z);
        return v;
    }

    static float GetFloat(Hashtable args, string key, float fallback)
    {
        if (!args.ContainsKey(key) || args[key] == null)
        {
            return fallback;
        }
        return Convert.ToSingle(args[key]);
    }

    static bool GetBool(Hashtable args, string key, bool fallback)
    {
        if (!args.ContainsKey(key) || args[key] == null)
        {
            return fallback;
        }
        return Convert.ToBoolean(args[key]);
    }

    // iTween's default ease is easeOutExpo.
    static EaseType GetEase(Hashtable args)
    {
        object value = args["easetype"];
        if (value is EaseType)
        {
            return (EaseType)value;
        }
        if (value is string)
        {
            return (EaseType)Enum.Parse(typeof(EaseType), (string)value, true);
        }
        return EaseType.easeOutExpo;
    }
    #endregion

    #region Easing
    // The eased share of the way (0..1, elastic ones overshoot) at time share t (0..1).
    static float Ease(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);

            case EaseType.easeInOutQuint:
                if (t < 0.5f)
                {
                    return 16f * t * t * t * t * t;
                }
                return 1f - Mathf.Pow(2f - 2f * t, 5f) / 2f;

            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;

            case EaseType.easeInOutElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                float s = Mathf.Sin((20f * t - 11.125f) * (2f * Mathf.PI / 4.5f));
                if (t < 0.5f)
                {
                    return -(Mathf.Pow(2f, 20f * t - 10f) * s) / 2f;
                }
                return Mathf.Pow(2f, -20f * t + 10f) * s / 2f + 1f;

            default:
                return t;
        }
    }
    #endregion
}
