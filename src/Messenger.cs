using System;
using System.Collections.Generic;

/// <summary>
/// Named events without arguments, shared by the pages and popups.
/// </summary>
public static class Messenger
{
    static Dictionary<string, Action> s_Events = new Dictionary<string, Action>();

    public static void AddListener(string eventName, Action handler)
    {
        Action current;
        s_Events.TryGetValue(eventName, out current);
        s_Events[eventName] = current + handler;
    }

    public static void RemoveListener(string eventName, Action handler)
    {
        Action current;
        if (!s_Events.TryGetValue(eventName, out current))
            return;

        current -= handler;
        if (current == null)
            s_Events.Remove(eventName);
        else
            s_Events[eventName] = current;
    }

    public static void DispatchEvent(string eventName)
    {
        Action current;
        if (s_Events.TryGetValue(eventName, out current) && current != null)
            current();
    }

    /// <summary>
    /// Drops every listener; the loading screens call it before the scene changes.
    /// </summary>
    public static void Cleanup()
    {
        s_Events.Clear();
    }
}
