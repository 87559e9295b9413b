/*
 * Boots the app: StartUp loads the asset bundles for ID 0, then EnterGame hands control to the Lua
 * GameLoader. While running it turns the Escape key and focus changes into global events for Lua.
 * On quit it saves player prefs and releases ID 0's atlases, localization data and bundles.
 */
using System;
using UnityEngine;
using XLua;

/// <summary>
/// 游戏启动
/// </summary>
public class GameManager : Manager
{
    public override void StartUp(Action cb)
    {
        base.StartUp(cb);

        ResourceManager.InitGameAssetBundle(0, EnterGame);
    }

    public override void ShutDown(Action cb)
    {
        base.ShutDown(cb);
    }

    void Update()
    {
        // 监听安卓或鸿蒙返回键
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // 具体逻辑让Lua实现，C#这里只管派发
            GlobalDispatcher.GetInstance().DispatchEvent("KEYCODE_ESCAPE");
        }
    }

    /// <summary>
    /// 进入游戏
    /// </summary>
    public void EnterGame()
    {
        DontDestroyOnLoad(gameObject);
        Application.targetFrameRate = AppConst.GameFrameRate;
        // The chunk's result is cast to a table, and that table's Init is called.
        LuaTable table = LuaManager.DoString("GameLoader", "chunk") as LuaTable;
        LuaManager.CallFunction(table, "Init");
    }

    /// <summary>
    /// 切换前台后台
    /// 注意：OnApplicationFocus 比 OnApplicationPause 早触发
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            Debuger.Log("--- 切换前台");
            GlobalDispatcher.GetInstance().DispatchEvent("BACK_TO_FRONT_STAGE");
        }
        else
        {
            Debuger.Log("--- 切换后台");
            GlobalDispatcher.GetInstance().DispatchEvent("FRONT_TO_BACK_STAGE");
        }
    }

    /// <summary>
    /// 关闭游戏
    /// </summary>
    private void OnApplicationQuit()
    {
        Debuger.Log("--- 退出应用程序,先保存数据");
        PlayerPrefs.Save();

        LuaHelperUtil.GetAtlasManager().RemoveSpriteAtlas(0);

        MILEFEN.LocalizationManager.RemoveABData("0");

        // Unloading with false leaves loaded assets in memory until Resources.UnloadUnusedAssets
        // frees those no longer used.
        ResourceManager.UnloadAllAssetBundle(0, false);

        Resources.UnloadUnusedAssets();
    }
}
