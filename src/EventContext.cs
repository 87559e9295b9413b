/*
 * Pooled event payload: Get pops a pooled instance or makes a new one, and Return clears type and
 * data before pushing it back.
 */
using System.Collections;
using System.Collections.Generic;

public class EventContext
{
    public string m_type;
    public object[] m_data;

    public static Stack<EventContext> pool = new Stack<EventContext>();
    public static EventContext Get()
    {
        if (pool.Count > 0)
            return pool.Pop();

        return new EventContext();
    }

    /// <summary>
    /// Callers must not keep the object after Return, because the next Get hands it out again.
    /// </summary>
    public static void Return(EventContext value)
    {
        value.m_type = null;
        value.m_data = null;
        pool.Push(value);
    }
}
