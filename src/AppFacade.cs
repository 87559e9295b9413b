/*
 * Keeps a static registry of manager components keyed by a caller-chosen string, and runs the
 * app's startup and shutdown sequences. AddManager attaches a new component to the scene object
 * named GameManager only when the key is not yet registered. GetManager and RemoveManager look up
 * the same key. RemoveManager destroys the component if it is a MonoBehaviour, then drops the
 * entry. StartUp must run before anything reads AppConst.Name_Hall.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppFacade : Singleton<AppFacade>
{
    /// <summary>
    /// Static, so every caller shares one registry for the lifetime of the domain.
    /// </summary>
    private static Dictionary<string, object> m_AllManagerDict = new Dictionary<string, object>();
    private static GameObject m_GameManager;

    private static GameObject AppGameManager
    {
        get
        {
            if (m_GameManager == null)
            {
                // The lookup repeats on each access while no GameManager object is found.
                // AddManager therefore needs a GameObject with exactly that name in the scene.
                m_GameManager = GameObject.Find("GameManager");
            }
            return m_GameManager;
        }
    }

    public T AddManager<T>(string typeName) where T : Component
    {
        object manager = null;
        m_AllManagerDict.TryGetValue(typeName, out manager);
        // A key already present returns the stored object; the cast to T throws if it was
        // registered as a different component type.
        if (manager != null)
        {
            return (T)manager;
        }
        Component newManager = AppGameManager.AddComponent<T>();
        m_AllManagerDict.Add(typeName, newManager);

        return (T)newManager;
    }

    public T GetManager<T>(string typeName) where T : class
    {
        if (!m_AllManagerDict.ContainsKey(typeName))
        {
            return null;
        }
        object manager = null;
        m_AllManagerDict.TryGetValue(typeName, out manager);
        return (T)manager;
    }

    public void RemoveManager(string typeName)
    {
        if (!m_AllManagerDict.ContainsKey(typeName))
        {
            return;
        }
        object manager = null;
        m_AllManagerDict.TryGetValue(typeName, out manager);
        // Entries that are not MonoBehaviours are only removed from the dictionary, not destroyed.
        if (manager.GetType().IsSubclassOf(typeof(MonoBehaviour)))
        {
            GameObject.Destroy((Component)manager);
        }
        m_AllManagerDict.Remove(typeName);
    }

    public void StartUp()
    {
        // The trimmed text of the Skin resource names the hall; for example, "red" followed by a
        // newline gives Name_Hall "hall_red".
        var skinName = Resources.Load<TextAsset>("Skin").text.Trim();
        AppConst.Name_Hall = string.Format("hall_{0}", skinName);

        Singleton<GameStartUp>.Instance.Execute();
    }

    public void ShutDown()
    {
        Singleton<GameShutDown>.Instance.Execute();
    }
}
