/*
 * Routes string-named events to listeners: each type gets one EventBridge, made on its first
 * AddEventListener, that holds its callbacks. DispatchEvent looks up the bridge, fills a pooled
 * EventContext with the type and arguments, calls the bridge, then returns the context to the
 * pool. Removing listeners or clearing a type leaves the bridge in the map, so entries are only
 * added here.
 */
using UnityEngine.Events;
using System.Collections.Generic;

public class EventDispatcher : IEventDispatcher
{
    /// <summary>
    /// Public, so it can be set to null from outside; every method here checks for that, and the
    /// Add methods make a new map.
    /// </summary>
    public Dictionary<string, EventBridge> m_eventsList = new Dictionary<string, EventBridge>();

    // The EventCallback1 overloads come first: a Lua function fits both, and the Lua bridge binds
    // the first declared (a Lua function with no parameters still works bound as EventCallback1).
    public void AddEventListener(string strType, EventCallback1 callback)
    {
        if (m_eventsList == null)
            m_eventsList = new Dictionary<string, EventBridge>();

        EventBridge eventBridge = null;
        // Makes the bridge when no entry exists or the stored entry is null.
        if (!m_eventsList.TryGetValue(strType, out eventBridge) || eventBridge == null)
        {
            eventBridge = new EventBridge(this);
            m_eventsList.Add(strType, eventBridge);
        }
        eventBridge.Add(callback);
    }

    public void AddEventListener(string strType, EventCallback0 callback)
    {
        if (m_eventsList == null)
            m_eventsList = new Dictionary<string, EventBridge>();

        EventBridge eventBridge = null;
        if (!m_eventsList.TryGetValue(strType, out eventBridge) || eventBridge == null)
        {
            eventBridge = new EventBridge(this);
            m_eventsList.Add(strType, eventBridge);
        }
        eventBridge.Add(callback);
    }

    public void RemoveEventListener(string strType, EventCallback1 callback)
    {
        // With no map there is nothing to remove, so the call does nothing.
        if (m_eventsList == null)
            return;

        EventBridge eventBridge = null;
        if (m_eventsList.TryGetValue(strType, out eventBridge) && eventBridge != null)
        {
            eventBridge.Remove(callback);
        }
    }

    public void RemoveEventListener(string strType, EventCallback0 callback)
    {
        if (m_eventsList == null)
            return;

        EventBridge eventBridge = null;
        if (m_eventsList.TryGetValue(strType, out eventBridge) && eventBridge != null)
        {
            eventBridge.Remove(callback);
        }
    }

    /// <summary>
    /// A null or empty type does nothing; otherwise all callbacks of that type are cleared but the
    /// bridge stays, and a later Add reuses it.
    /// </summary>
    public void RemoveAllEventListener(string strType)
    {
        if (m_eventsList == null)
            return;

        if (!string.IsNullOrEmpty(strType))
        {
            EventBridge eventBridge = null;
            if (m_eventsList.TryGetValue(strType, out eventBridge) && eventBridge != null)
            {
                eventBridge.Clear();
            }
        }
    }

    public bool DispatchEvent(EventContext context)
    {
        return false;
    }

    public bool DispatchEvent(string strType)
    {
        // The null binds as the whole params array, so listeners see m_data as null rather than an
        // empty array.
        return DispatchEvent(strType, null);
    }

    /// <summary>
    /// Returns true only when the type has a bridge with at least one callback. For example
    /// DispatchEvent("X", 1, "a") gives m_data {1, "a"}; Return then clears it, so listeners must
    /// copy data they need later.
    /// </summary>
    public bool DispatchEvent(string strType, params object[] args)
    {
        EventBridge eventBridge = TryGetEventBridge(strType);
        if (eventBridge != null && !eventBridge.IsEmpty)
        {
            EventContext context = EventContext.Get();
            context.m_type = strType;
            context.m_data = args;
            eventBridge.Call(context);
            EventContext.Return(context);
            return true;
        }
        return false;
    }

    EventBridge TryGetEventBridge(string strType)
    {
        if (m_eventsList == null)
            return null;

        EventBridge eventBridge = null;
        // Dictionary lookup throws ArgumentNullException on a null key, so strType must not be
        // null.
        m_eventsList.TryGetValue(strType, out eventBridge);
        return eventBridge;
    }
}
