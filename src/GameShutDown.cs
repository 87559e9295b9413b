/*
 * Stops the thread, Lua, version update, web download and server managers in that order, each with
 * no completion callback.
 */
using UnityEngine;

public class GameShutDown : Singleton<GameShutDown>
{
    public void Execute()
    {
        Debuger.Log("---- GameShutDown");

        AppFacade.Instance.GetManager<ThreadManager>("ThreadManager").ShutDown(null);
        AppFacade.Instance.GetManager<LuaManager>("LuaManager").ShutDown(null);
        AppFacade.Instance.GetManager<VersionUpdateManager>("VersionUpdateManager").ShutDown(null);
        AppFacade.Instance.GetManager<WebDownloadManager>("WebDownloadManager").ShutDown(null);
        AppFacade.Instance.GetManager<ServerManager>("ServerManager").ShutDown(null);
    }
}
