/*
 * Process-wide EventDispatcher reached through GetInstance, which makes it on the first call when
 * m_Instance is null.
 */
using System;

public class GlobalDispatcher : EventDispatcher
{
    private static object m_LockObject = new object();
    public static GlobalDispatcher m_Instance = null;

    public static GlobalDispatcher GetInstance()
    {
        if (m_Instance == null)
        {
            lock (m_LockObject)
            {
                m_Instance = new GlobalDispatcher();
            }
        }
        return m_Instance;
    }

    private GlobalDispatcher()
    {
        // Throws if an instance already exists, so only a single instance can be built while
        // m_Instance stays set.
        if (m_Instance != null)
        {
            throw new Exception(" Singleton Instance is not null!");
        }
    }
}
