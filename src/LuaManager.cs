/*
 * Owns the xLua environment. StartUp creates it with a loader that maps "H/..." and "G/<id>/..."
 * module names to Lua bytes, taken from an already loaded asset bundle in hot-update mode or from
 * files under the project's AssetBundle folder otherwise. Update ticks the Lua garbage collector
 * about once a second and, with LateUpdate and FixedUpdate, runs the beat delegates callers
 * assign. DoString requires an "H/" module inside a fresh scope table, and the coroutine helpers
 * wait on a Unity yield object before a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using System.IO;

/// <summary>
/// lua管理器，初始化lua解析器
/// 只负责lua脚本逻辑处理部分
/// </summary>
public class LuaManager : Manager
{
    private LuaEnv luaEnv;
    private float GCInterval = 1f; //1 second 
    private float nowGCTime;
    private bool IsStartGC;



    /// <summary>
    /// 初始化方法
    /// </summary>
    /// <param name="cb"></param>
    public override void StartUp(Action cb)
    {
        base.StartUp(cb);
        luaEnv = new LuaEnv();
        luaEnv.AddLoader(CustomLoader);
        IsStartGC = true;
    }

    public override void ShutDown(Action cb)
    {
        base.ShutDown(cb);

        if (luaEnv != null)
        {
            UpdateBeat = null;
            LateUpdateBeat = null;
            FixedUpdateBeat = null;
            luaEnv.Dispose();
            luaEnv = null;
        }
    }

    /// <summary>
    /// 更新事件
    /// </summary>
    void Update()
    {
        if (luaEnv != null)
        {
            if (IsStartGC)
            {
                // Frame times add up until they reach one second, then the counter restarts at
                // zero; at 60 frames per second Tick runs about every 60 frames.
                nowGCTime += Time.deltaTime;
                if (nowGCTime >= GCInterval)
                {
                    nowGCTime = 0;
                    luaEnv.Tick();
                }
            }
            // ShutDown clears the three beats before it disposes luaEnv, so none of them runs
            // after it.
            if (UpdateBeat != null)
            {
                UpdateBeat();
            }
        }
    }
    /// <summary>
    /// 更新事件
    /// </summary>
    private void LateUpdate()
    {
        if (LateUpdateBeat != null)
        {
            LateUpdateBeat();
        }
    }

    /// <summary>
    /// 更新事件
    /// </summary>
    private void FixedUpdate()
    {
        if (FixedUpdateBeat != null)
        {
            FixedUpdateBeat();
        }
    }


    //更新每帧执行的方法
    public System.Action UpdateBeat;
    public System.Action LateUpdateBeat;
    public System.Action FixedUpdateBeat;

    /// <summary>
    /// 自定义加载器，重载自定义代码加载
    /// </summary>
    /// <param name="filepath"></param>
    ///
    private byte[] CustomLoader(ref string filepath)
    {
        return LuaByteLoader(ref filepath);
    }
    /// <summary>
    /// 处理自定义加载lua
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    private byte[] LuaByteLoader(ref string filePath)
    {
        int gameID = -1;
        string luaFilePath = string.Empty;

        // A name without '/' is no H/ or G/ module, so it is left to the other loaders.
        int index = filePath.IndexOf("/");
        if (index < 0)
        {
            return null;
        }
        string path_key = filePath.Substring(0, index);
        // For "H/ui/main" gameID is 0 and luaFilePath is "ui/main".
        if (path_key.Equals("H"))
        {
            gameID = 0;
            luaFilePath = filePath.Substring(index + 1);
        }
        else if (path_key.Equals("G"))
        {
            gameID = 0;
            luaFilePath = filePath.Substring(index + 1);
            index = luaFilePath.IndexOf("/");
            // For "G/3/ui/main" the second segment is parsed as the game ID, giving 3 and
            // "ui/main"; a G name needs that numeric segment followed by '/', or Substring or
            // int.Parse throws.
            gameID = int.Parse(luaFilePath.Substring(0, index));
            luaFilePath = luaFilePath.Substring(index + 1);
        }
        if (AppConst.IsUseHotUpdate)//是否热更新
        {
            index = luaFilePath.LastIndexOf('/');
            // In bundles only the last path segment is used, so "ui/main" becomes
            // "main.lua.bytes".
            luaFilePath = luaFilePath.Substring(index + 1);
            luaFilePath = luaFilePath + ".lua.bytes";

            //支持多游戏
            string gameNamePath = PathDefine.GetGameNamePath(gameID);
            string packageName = "lua/" + gameNamePath + "_lua.lua";
            packageName = ResourceManager.GetRealAssetPath(gameID, packageName);
            // Only an already loaded bundle is searched, so LoadLuaAssetBundle for that game must
            // finish before its scripts are required.
            AssetBundleInfo abInfo = ResourceManager.GetLoadedAssetBundle(gameID, packageName);
            if (abInfo != null)
            {
                TextAsset luaAsset = abInfo.m_AssetBundle.LoadAsset<TextAsset>(luaFilePath);
                if (luaAsset != null)
                {
                    return luaAsset.bytes;
                }
            }
        }
        else
        {
            luaFilePath = luaFilePath + ".lua"; //请检查lua资源是否存在...
            string gameNamePath = PathDefine.GetGameNamePath(gameID);
            // Without hot update, "G/3/ui/main" is read from Application.dataPath +
            // "/AssetBundle/" + the game's path + "/Lua/ui/main.lua", keeping subfolders.
            luaFilePath = Application.dataPath + @"/AssetBundle/" + gameNamePath + "/Lua/" + luaFilePath;
            if (File.Exists(luaFilePath))
            {
                return System.IO.File.ReadAllBytes(luaFilePath);
            }
        }
        return null;
    }

    /// <summary>
    /// 加载Lua AssetBundle
    /// </summary>
    /// <param name="gameID"></param>
    /// <param name="callback"></param>
    public void LoadLuaAssetBundle(int gameID, Action callback)
    {
        // Without hot update the loader reads files directly, so nothing needs loading and the
        // callback runs at once.
        if (!AppConst.IsUseHotUpdate)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        string gameNamePath = PathDefine.GetGameNamePath(gameID);
        string luaName = "lua/" + gameNamePath + "_lua" + ".lua";
        // The bundle name matches the one LuaByteLoader looks up; the loaded objects are ignored
        // and the callback only signals that the bundle is ready.
        ResourceManager.LoadAssets(gameID, null, luaName, typeof(AssetBundle), (objs) =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }


    /// <summary>
    /// 执行lua脚本
    /// </summary>
    public LuaTable DoString(string fileName, string chunkName = "chunk")
    {
        // The chunk runs with scriptScope as its environment: names it reads fall back to the
        // global table through __index, and globals it assigns land in scriptScope.
        LuaTable scriptScope = luaEnv.NewTable();
        LuaTable meta = luaEnv.NewTable();
        meta.Set<string, LuaTable>("__index", luaEnv.Global);
        scriptScope.SetMetaTable(meta);
        meta.Dispose();

        //xLua默认使用lua文件加载，修改后支持bytes文件加载.
        string luaCode = string.Format("require'H/{0}'", fileName);
        // The "H/" prefix sends the require through LuaByteLoader with game ID 0.
        luaEnv.DoString(luaCode, chunkName, scriptScope);
        return scriptScope;
    }

    /// <summary>
    /// 执行lua方法
    /// </summary>
    public void CallFunction(LuaTable lt, string funcName)
    {
        Action function = lt.Get<Action>(funcName);
        if (function != null)
        {
            function();
        }
    }


    /// <summary>
    /// Waits for the given object and then invokes the callback.
    /// </summary>
    public void YieldAndCallback(object to_yield, Action callback)
    {
        base.StartCoroutine(IYieldAndCallback(to_yield, callback));
    }


    /// <summary>
    /// Stops the coroutine Lua.
    /// </summary>
    public void StopCoroutineLua()
    {
        // Stops every coroutine on this component, including pending waits from YieldAndCallback,
        // whose callbacks then never run.
        base.StopAllCoroutines();
    }
    IEnumerator IYieldAndCallback(object to_yield, Action callback)
    {
        // An IEnumerator runs as a nested coroutine on this component and is awaited; any other
        // object, such as WaitForSeconds or null, is yielded to Unity as it is.
        if (to_yield is IEnumerator)
        {
            yield return StartCoroutine((IEnumerator)to_yield);
        }
        else
        {
            yield return to_yield;
        }
        if (callback != null)
        {
            callback();
        }
    }
}
