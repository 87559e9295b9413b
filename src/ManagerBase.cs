/*
 * Base for the managers, giving each subclass protected properties that return the other
 * registered managers. Each property looks its manager up in AppFacade by its registered name on
 * first read and caches it in a private field. Later reads return the cached reference without
 * another lookup.
 */
using UnityEngine;

/// <summary>
/// 管理器基类
/// </summary>
public class ManagerBase : MonoBehaviour
{

	//成员
	private ConfigInfoManager m_ConfigInfoManager;
	private WebDataManager m_WebDataManager;
	private LuaManager m_LuaManager;
	private AppViewManager m_AppViewManager;

	/// <summary>
	/// Protected, so only subclasses reach other managers through these properties.
	/// </summary>
	protected ConfigInfoManager ConfigInfoManager
	{
		get
		{
			// While the field is null each read repeats the GetManager call, so the name string
			// must match the one used when the manager was added.
			if (m_ConfigInfoManager == null)
			{
				m_ConfigInfoManager = Singleton<AppFacade>.Instance.GetManager<ConfigInfoManager>("ConfigInfoManager");
			}
			return m_ConfigInfoManager;
		}
	}

	protected WebDataManager WebDataManager
	{
		get
		{
			if (m_WebDataManager == null)
			{
				m_WebDataManager = Singleton<AppFacade>.Instance.GetManager<WebDataManager>("WebDataManager");
			}
			return m_WebDataManager;
		}
	}

	protected AppViewManager AppViewManager
	{
		get
		{
			if (m_AppViewManager == null)
			{
				m_AppViewManager = Singleton<AppFacade>.Instance.GetManager<AppViewManager>("AppViewManager");
			}
			return m_AppViewManager;
		}
	}


    /// <summary>
    /// A second group of cached references, filled the same way by the properties below.
    /// </summary>
    private ThreadManager m_ThreadManager;
	private DownloadManager m_DownloadManager;
	private WebDownloadManager m_WebDownloadManager;
	private VersionUpdateManager m_VersionUpdateManager;
	private ResourceManager m_ResourceManager;

    protected ThreadManager ThreadManager
    {
        get
        {
            if (m_ThreadManager == null)
            {
                m_ThreadManager = Singleton<AppFacade>.Instance.GetManager<ThreadManager>("ThreadManager");
            }
            return m_ThreadManager;
        }
    }
	protected DownloadManager DownloadManager
	{
		get
		{
			if (m_DownloadManager == null)
			{
				m_DownloadManager = Singleton<AppFacade>.Instance.GetManager<DownloadManager>("DownloadManager");
			}
			return m_DownloadManager;
		}
	}
	protected WebDownloadManager WebDownloadManager
	{
		get
		{
			if (m_WebDownloadManager == null)
			{
				m_WebDownloadManager = Singleton<AppFacade>.Instance.GetManager<WebDownloadManager>("WebDownloadManager");
			}
			return m_WebDownloadManager;
		}
	}
	protected VersionUpdateManager VersionUpdateManager
	{
		get
		{
			if (m_VersionUpdateManager == null)
			{
				m_VersionUpdateManager = Singleton<AppFacade>.Instance.GetManager<VersionUpdateManager>("VersionUpdateManager");
			}
			return m_VersionUpdateManager;
		}
	}
	protected ResourceManager ResourceManager
	{
		get
		{
			if (m_ResourceManager == null)
			{
				m_ResourceManager = Singleton<AppFacade>.Instance.GetManager<ResourceManager>("ResourceManager");
			}
			return m_ResourceManager;
		}
	}
	protected LuaManager LuaManager
	{
		get
		{
			if (m_LuaManager == null)
			{
				// LuaManager derives from this MonoBehaviour, so the null test uses Unity's
				// equality: a destroyed LuaManager counts as null and is fetched again.
				m_LuaManager = Singleton<AppFacade>.Instance.GetManager<LuaManager>("LuaManager");
			}
			return m_LuaManager;
		}
	}

    protected StartVideoManager StartVideoManager
    {
        get
        {
            if (m_StartVideoManager == null)
            {
                m_StartVideoManager = Singleton<AppFacade>.Instance.GetManager<StartVideoManager>("StartVideoManager");
            }
            return m_StartVideoManager;
        }
    }

    /// <summary>
    /// Backing field for StartVideoManager, cached the same way as the other private fields.
    /// </summary>
    StartVideoManager m_StartVideoManager;
}
