/*
 * Holds the listeners for one event type as two multicast delegates, one taking no arguments and
 * one taking an EventContext. Add and Remove change those delegates, and Call runs both in turn.
 */
using UnityEngine.Events;

public delegate void EventCallback0();
public delegate void EventCallback1(EventContext context);

public class EventBridge
{
    public EventDispatcher m_owner;

    private bool _dispatching;

    private EventCallback0 m_callback0;
    private EventCallback1 m_callback1;

    public EventBridge(EventDispatcher owner)
    {
        m_owner = owner;
    }

    /// <summary>
    /// Removing before adding means a callback added twice is still held once, so it runs once per
    /// Call.
    /// </summary>
    public void Add(EventCallback0 callback)
    {
        m_callback0 -= callback;
        m_callback0 += callback;
    }
    public void Remove(EventCallback0 callback)
    {
        m_callback0 -= callback;
    }
    public void Add(EventCallback1 callback)
    {
        m_callback1 -= callback;
        m_callback1 += callback;
    }
    public void Remove(EventCallback1 callback)
    {
        m_callback1 -= callback;
    }
    public void Clear()
    {
        m_callback0 = null;
        m_callback1 = null;
    }

    /// <summary>
    /// EventDispatcher checks this to skip building a context when no callback is left.
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            return m_callback0 == null && m_callback1 == null;
        }
    }

    /// <summary>
    /// Runs the no-argument callbacks before the context callbacks; an exception from any callback
    /// stops the rest and reaches the caller.
    /// </summary>
    public void Call(EventContext context)
    {
        _dispatching = true;
        try
        {
            if (m_callback0 != null)
                m_callback0();
            if (m_callback1 != null)
                m_callback1(context);
        }
        finally
        {
            _dispatching = false;
        }
    }
}
