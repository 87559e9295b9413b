/*
 * Gives each subclass T one shared instance, created with new T() on the first read of Instance
 * and returned on every later read.
 */
using UnityEngine;

/// <summary>
/// 单例基类
/// </summary>
public abstract class Singleton<T> where T : Singleton<T>, new()
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new T();
            }
            return m_Instance;
        }
    }
}
