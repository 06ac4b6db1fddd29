// Stand-in for NGUI's EventDelegate: one entry of a widget's event list (UIButton.onClick). It calls
// either a method by name on a target component, as the scene wires it, or a plain callback. A
// callback whose target is a component is stored as that component plus the method's name, so an
// Instantiate'd copy calls the method on the copied component, as in NGUI.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour m_target;
    [SerializeField] string m_methodName;

    [NonSerialized] Callback m_callback;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        MonoBehaviour target = call.Target as MonoBehaviour;
        if (target != null)
        {
            m_target = target;
            m_methodName = call.Method.Name;
        }
        else
        {
            m_callback = call;
        }
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        m_target = target;
        m_methodName = methodName;
    }

    // Calls the method or callback; a destroyed target is skipped.
    public void Execute()
    {
        if (m_callback != null)
        {
            m_callback();
            return;
        }
        if (m_target == null || string.IsNullOrEmpty(m_methodName))
        {
            return;
        }
        // Private methods of base classes are not returned for a subclass, so walk up.
        for (Type type = m_target.GetType(); type != null; type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(m_methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                null, Type.EmptyTypes, null);
            if (method != null)
            {
                ((Callback)Delegate.CreateDelegate(typeof(Callback), m_target, method))();
                return;
            }
        }
        Debug.LogWarning("EventDelegate: no method " + m_methodName + " on " + m_target.name);
    }

    bool Calls(Callback call)
    {
        if (m_callback != null)
        {
            return m_callback == call;
        }
        return m_target == (call.Target as MonoBehaviour) && m_methodName == call.Method.Name;
    }

    // Appends the callback unless the list already calls it; returns its entry.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate del in list)
        {
            if (del != null && del.Calls(callback))
            {
                return del;
            }
        }
        EventDelegate added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    // Runs every entry in order. Indexing allows a callback to add to the list.
    public static void Execute(List<EventDelegate> list)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null)
            {
                list[i].Execute();
            }
        }
    }
}
