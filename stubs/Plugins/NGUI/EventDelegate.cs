// Stand-in for NGUI 3's EventDelegate: a call to a method by name on a component (as serialized
// in a prefab's event list), or to a delegate added from code; Execute runs a list of them.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    bool mOneShot = false;

    [NonSerialized] Callback mCallback;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    EventDelegate(Callback call)
    {
        mCallback = call;
        target = call.Target as MonoBehaviour;
        methodName = call.Method.Name;
    }

    // Adds a delegate to the list, once; a one-shot entry is removed after it has run.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null || callback == null)
        {
            return null;
        }

        for (int i = 0; i < list.Count; i++)
        {
            EventDelegate del = list[i];
            if (del != null && del.mCallback != null && del.mCallback.Equals(callback))
            {
                return del;
            }
        }

        EventDelegate added = new EventDelegate(callback);
        added.mOneShot = oneShot;
        list.Add(added);
        return added;
    }

    // Runs every entry in order; entries may add or remove entries while the list runs.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }

        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();

                if (i >= list.Count)
                {
                    break;
                }
                if (list[i] != del)
                {
                    continue;
                }
                if (del.mOneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            i++;
        }
    }

    void Execute()
    {
        if (mCallback != null)
        {
            // A delegate on a destroyed component is not called.
            if (mCallback.Target is UnityEngine.Object && (UnityEngine.Object)mCallback.Target == null)
            {
                return;
            }
            mCallback();
            return;
        }

        if (target == null || string.IsNullOrEmpty(methodName))
        {
            return;
        }

        MethodInfo method = FindMethod(target.GetType(), methodName);
        if (method == null)
        {
            Debug.LogWarning("EventDelegate: " + target.GetType().Name + " has no method " + methodName);
            return;
        }

        try
        {
            method.Invoke(target, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    // A method without parameters, public or not, declared on the type or one of its bases.
    static MethodInfo FindMethod(Type type, string name)
    {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null; t = t.BaseType)
        {
            MethodInfo method = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
            if (method != null)
            {
                return method;
            }
        }
        return null;
    }
}
