using System;
using System.Collections.Generic;

/// <summary>
/// Named events without arguments, shared by the pages and popups.
/// </summary>
public static class Messenger
{
    static Dictionary<string, Action> m_events = new Dictionary<string, Action>();

    public static void AddListener(string eventName, Action handler)
    {
        Action current;
        m_events.TryGetValue(eventName, out current);
        m_events[eventName] = current + handler;
    }

    public static void RemoveListener(string eventName, Action handler)
    {
        Action current;
        if (!m_events.TryGetValue(eventName, out current))
            return;

        current -= handler;
        if (current == null)
            m_events.Remove(eventName);
        else
            m_events[eventName] = current;
    }

    public static void DispatchEvent(string eventName)
    {
        Action current;
        if (m_events.TryGetValue(eventName, out current) && current != null)
            current();
    }

    /// <summary>
    /// Drops every listener; the loading screens call it before the scene changes.
    /// </summary>
    public static void Cleanup()
    {
        m_events.Clear();
    }
}
