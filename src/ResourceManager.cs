/*
 * Loads and tracks Unity asset bundles per game id when hot update is on, keeping one
 * AssetBundleObject of tables per game. A game must first pass through Initialize, which loads
 * that game's AssetBundleManifest bundle. After that, each LoadAssets call normalizes the bundle
 * name, queues its request under that name and starts one OnLoadAsset coroutine per name; the
 * coroutine fetches dependencies and the bundle through OnLoadAssetAssetBundle and then answers
 * every queued request. Failed bundles are retried by HandleABRequestErrorInfo and can be retried
 * again by ReLoadAssets, and bundles are released by reference count or by force. LoadPhoneText
 * and LoadPhoneBinary fetch loose config files by URL.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.U2D;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class ResourceManager : Manager
{
    /// <summary>
    /// Game id and callback of the InitGameAssetBundle chain in progress, or -1 and null when none
    /// is pending; a second call before the chain ends overwrites both values.
    /// </summary>
    int m_GameID = -1;
    Action m_CallBack = null;
    /// <summary>
    /// Per-game tables keyed by game id: manifest, loaded bundles, pending requests, recorded
    /// dependencies and failure records. An entry lives from Initialize until UnloadAllAssetBundle
    /// removes it, and LoadAssets refuses any game without an open entry.
    /// </summary>
    Dictionary<int, AssetBundleObject> m_AllAssetBundleObjectDict = new Dictionary<int, AssetBundleObject>();
    /// <summary>
    /// Chains three steps: manifest load, then the Lua bundle load, then callBack. Without hot
    /// update the callback runs at once and nothing is stored. PRELOAD_RES_START is dispatched with
    /// the game id and an empty string before loading starts.
    /// </summary>
    public void InitGameAssetBundle(int gameID, Action callBack)
    {
        if (!AppConst.IsUseHotUpdate)
        {
            if (callBack != null)
            {
                callBack();
            }
            m_CallBack = null;
            m_GameID = -1;
            return;
        }
        m_GameID = gameID;
        m_CallBack = callBack;
        GlobalDispatcher.GetInstance().DispatchEvent("PRELOAD_RES_START", new object[] { gameID, "" });
        Initialize(gameID, OnLoadSuccessAssetBundleManifest);
    }

    /// <summary>
    /// Second step of the chain; it runs only after Initialize has stored the manifest for
    /// m_GameID.
    /// </summary>
    void OnLoadSuccessAssetBundleManifest()
    {
        LuaManager.LoadLuaAssetBundle(m_GameID, OnLoadSuccessLuaAssetBundle);
    }

    /// <summary>
    /// Last step: fires the stored callback once and clears the slot so a later InitGameAssetBundle
    /// starts fresh.
    /// </summary>
    void OnLoadSuccessLuaAssetBundle()
    {
        if (m_CallBack != null)
        {
            m_CallBack();
        }
        m_CallBack = null;
        m_GameID = -1;
    }

    /// <summary>
    /// 资源管理器初始化(确保下载后后才可以加载资源不然会报错)
    /// </summary>
    public void Initialize(int gameID, Action initOk)
    {
        // Without hot update there is no per-game entry to build, so initOk runs synchronously.
        if (!AppConst.IsUseHotUpdate)
        {
            if (initOk != null)
            {
                initOk();
            }
            return;
        }
        // A game can be initialized once until UnloadAllAssetBundle removes its entry; a repeat
        // call only logs and never calls initOk.
        if (!m_AllAssetBundleObjectDict.ContainsKey(gameID))
        {
            m_AllAssetBundleObjectDict.Add(gameID, new AssetBundleObject());
            // The entry is created and opened before the manifest request because LoadAssets
            // rejects games without an open entry.
            m_AllAssetBundleObjectDict[gameID].IsCanLoadRes = true;
        }
        else
        {
            Debuger.LogError("--- gameID == " + gameID + " Initialize 初始化失败:  重复了");
            return;
        }
        string assetName = "AssetBundleManifest";
        string gameNamePath = PathDefine.GetGameNamePath(gameID);
        // Example with game path 'hall': the name is 'manifest_hall', which GetRealAssetPath in
        // LoadAssets turns into 'hall/manifest_hall'.
        string manifestABName = "manifest_" + gameNamePath;
        // Passing type AssetBundleManifest makes OnLoadAssetAssetBundle skip the dependency
        // lookup, which needs the ABManifest that this very load provides.
        LoadAsset(gameID, assetName, manifestABName, typeof(AssetBundleManifest), (objs) =>
        {
            if (objs.Length != 0)
            {
                m_AllAssetBundleObjectDict[gameID].ABManifest = objs[0] as AssetBundleManifest;
                // AllManifests caches every bundle name the manifest knows. OnLoadAsset unloads
                // the manifest bundle right after this callback, and the manifest object kept here
                // stays usable because that unload is not thorough.
                m_AllAssetBundleObjectDict[gameID].AllManifests = m_AllAssetBundleObjectDict[gameID].ABManifest.GetAllAssetBundles();
                if (initOk != null)
                {
                    initOk();
                }
            }
            else
            {
                Debuger.LogError("--- gameID == " + gameID + " Initialize 初始化失败: AssetBundleManifest 加载失败");
            }
        });
    }

    /// <summary>
    /// 加载prefab资源
    /// </summary>
    public void LoadPrefab(int gameID, string assetName, string abName, Action<object[]> action)
    {
        // Each typed loader only fixes the Unity type passed to LoadAssetAsync; the callback
        // receives an object array holding one asset.
        LoadAsset(gameID, assetName, abName, typeof(GameObject), action);
    }

    public void LoadTextAsset(int gameID, string assetName, string abName, Action<object[]> action)
    {
        LoadAsset(gameID, assetName, abName, typeof(TextAsset), action);
    }

    public void LoadFont(int gameID, string assetName, string abName, Action<object[]> action)
    {
        LoadAsset(gameID, assetName, abName, typeof(Font), action);
    }
    public void LoadTMPFontAsset(int gameID, string assetName, string abName, Action<object[]> action)
    {
        LoadAsset(gameID, assetName, abName, typeof(TMP_FontAsset), action);
    }

    public void LoadAudio(int gameID, string assetName, string abName, Action<object[]> action)
    {
        LoadAsset(gameID, assetName, abName, typeof(AudioClip), action);
    }

    public void LoadSpriteAtlas(int gameID, string assetName, string abName, Action<object[]> action)
    {
        LoadAsset(gameID, assetName, abName, typeof(SpriteAtlas), action);
    }

    public void LoadSprite(int gameID, string assetName, string abName, Action<object[]> action)
    {
        LoadAsset(gameID, assetName, abName, typeof(Sprite), action);
    }

    /// <summary>
    /// Single-name form; the callback gets an array with exactly one entry.
    /// </summary>
    public void LoadAsset(int gameID, string assetName, string abName, Type type, Action<object[]> action = null)
    {
        LoadAssets(gameID, new string[] { assetName }, abName, type, action);

    }

    /// <summary>
    /// Coalesces requests per normalized bundle name: the first request creates the pending list
    /// and starts one OnLoadAsset coroutine, and later ones for the same name join that list until
    /// the coroutine removes it.
    /// </summary>
    public void LoadAssets(int gameID, string[] assetNames, string abName, Type type, Action<object[]> action = null)
    {
        if (AppConst.IsUseHotUpdate)
        {
            // Also rejects games closed by UnloadAllAssetBundle (IsCanLoadRes false); the callback
            // is then never called.
            if (!m_AllAssetBundleObjectDict.ContainsKey(gameID) || !m_AllAssetBundleObjectDict[gameID].IsCanLoadRes)
            {
                Debuger.LogError("--- gameID == " + gameID + " 加载资源未先初始化 Initialize");
                return;
            }
            // Normalizing here lets 'UI/Login.prefab' and 'hall/ui/login.unity3d' share one
            // pending list and one loaded entry.
            abName = GetRealAssetPath(gameID, abName);
            LoadABRequest abRequest = new LoadABRequest();
            abRequest.AssetType = type;
            abRequest.AssetNames = assetNames;
            abRequest.Func = action;
            List<LoadABRequest> abRequestList = null;
            if (!m_AllAssetBundleObjectDict[gameID].AllLoadABRequestDict.TryGetValue(abName, out abRequestList))
            {
                abRequestList = new List<LoadABRequest>();
                abRequestList.Add(abRequest);
                m_AllAssetBundleObjectDict[gameID].AllLoadABRequestDict[abName] = abRequestList;
                // StartCoroutine runs OnLoadAsset up to its first yield right away, so the list
                // has to be registered before this call.
                StartCoroutine(OnLoadAsset(gameID, abName, type));
            }
            else
            {
                abRequestList.Add(abRequest);
            }
        }
        else
        {
            LoadAsset_Editor(gameID, assetNames, abName, type, action);
        }
    }

    IEnumerator OnLoadAsset(int gameID, string abName, Type type)
    {
        // The game's tables are held from the start, so an UnloadAllAssetBundle during the load
        // leaves them readable and closed (IsCanLoadRes false).
        AssetBundleObject assetBundleObject = m_AllAssetBundleObjectDict[gameID];
        // Null unless the bundle and every dependency recorded for it are in AllABInfoDict.
        AssetBundleInfo bundleInfo = GetLoadedAssetBundle(gameID, abName);
        if (bundleInfo == null)
        {
            // Waits until the dependencies and the bundle itself have downloaded.
            yield return StartCoroutine(OnLoadAssetAssetBundle(gameID, abName, type));

            bundleInfo = GetLoadedAssetBundle(gameID, abName);
            if (bundleInfo == null)
            {
                Debuger.LogError("--- ab OnLoadAsset failed: gameID = " + gameID + "  abName = " + abName);
                // Retries only while the game is still open; after UnloadAllAssetBundle the
                // pending requests are dropped.
                if (assetBundleObject.IsCanLoadRes)
                {
                    HandleABRequestErrorInfo(gameID, abName);
                }
                yield break;
            }
        }

        List<LoadABRequest> abRequestList = null;
        if (!assetBundleObject.AllLoadABRequestDict.TryGetValue(abName, out abRequestList))
        {
            assetBundleObject.AllLoadABRequestDict.Remove(abName);
            yield break;
        }

        // Count is re-read on each pass, so requests that LoadAssets appends while this loop
        // yields on LoadAssetAsync are served here too, because the list stays registered until
        // the loop ends.
        for (int i = 0; i < abRequestList.Count; ++i)
        {
            List<object> result = new List<object>();
            AssetBundle ab = bundleInfo.m_AssetBundle;
            // A request without asset names receives the AssetBundle itself.
            if (abRequestList[i].AssetNames == null)
            {
                result.Add(ab);
            }
            else
            {
                foreach (var name in abRequestList[i].AssetNames)
                {
                    // The asset name is the part after the last '/', minus '.unity3d':
                    // 'ui/login/LoginPanel.unity3d' becomes 'LoginPanel'.
                    string assetName = name.Substring(name.LastIndexOf('/') + 1).Replace(".unity3d", "");
                    AssetBundleRequest request = ab.LoadAssetAsync(assetName, abRequestList[i].AssetType);
                    yield return request;
                    // One entry is added per name even when no asset was found, so the result
                    // order matches AssetNames.
                    result.Add(request.asset);
                    GMUtil.ResetShader(request.asset);
                }
            }
            if (abRequestList[i].Func != null)
            {
                abRequestList[i].Func(result.ToArray());
                abRequestList[i].Func = null;
            }
            // Each answered request adds one reference; UnloadAssetBundle takes one away.
            ++bundleInfo.m_ReferencedCount;
            result.Clear();
        }

        // Removing the pending list first lets the next LoadAssets start a fresh coroutine and
        // lets UnloadAssetBundleInternal release this bundle; a success also clears any failure
        // record.
        assetBundleObject.AllLoadABRequestDict.Remove(abName);
        if (assetBundleObject.AllABRequestErrorInfoDict.ContainsKey(abName))
        {
            assetBundleObject.AllABRequestErrorInfoDict.Remove(abName);
        }

        //特殊处理
        if (abName.Contains("manifest_"))
        {
            // The manifest bundle is released right after its single request has taken the
            // AssetBundleManifest object, which drops the reference added above back to zero.
            string gameNamePath = PathDefine.GetGameNamePath(gameID);
            string manifestABName = "manifest_" + gameNamePath;
            if (abName.Contains(manifestABName))
            {
                UnloadAssetBundle(gameID, manifestABName);
            }
        }

    }
    /// <summary>
    /// Builds the bundle URL, loads unknown dependencies first, then downloads the bundle and
    /// registers it in AllABInfoDict. It reports nothing; callers learn the outcome by calling
    /// GetLoadedAssetBundle afterwards.
    /// </summary>
    IEnumerator OnLoadAssetAssetBundle(int gameID, string abName, Type type)
    {
        // Held from the start, as in OnLoadAsset, so the IsCanLoadRes check after the download
        // still reads this object if the game entry was removed meanwhile.
        AssetBundleObject assetBundleObject = m_AllAssetBundleObjectDict[gameID];
        string gameNamePath = PathDefine.GetGameNamePath(gameID);
        string url = PathDefine.AssetBundleLoadPath() + "/" + abName;
        if (AppConst.IsUseWebGL)
        {
            // WebGL URLs drop the game path prefix: 'hall/ui/login.unity3d' becomes
            // 'ui/login.unity3d' under the game's relative path and a 'version_N' folder, where N
            // is the game's server version.
            string replaceName = abName.Replace(gameNamePath + "/", "");
            string relativePath = PathDefine.GetRelativePathByGameID(gameID);
            int serverVersion = VersionUpdateManager.GetGameServerVersion(gameID);
            if (AppConst.IsWebGLDebug)
            {
                url = PathDefine.StreamingAssetsPath() + "/" + relativePath + "/version_" + serverVersion + "/" + replaceName;
            }
            else
            {
                url = ConfigInfoManager.DownResUrl + "/" + relativePath + "/version_" + serverVersion + "/" + replaceName;
            }
            Debuger.Log("--- url ab : " + url);

            // A non-empty per-file URL from VersionUpdateManager replaces the built one.
            string webUrl = VersionUpdateManager.GetWebVersionInfoUrl(gameID, replaceName);
            if (!string.IsNullOrEmpty(webUrl))
            {
                url = webUrl;
                Debuger.Log("--- webUrl url ab : " + url);
            }
        }
        else
        {
            Debuger.Log("--- url ab : " + url);
        }


        // The manifest load cannot query dependencies, because ABManifest is set only after it
        // finishes.
        if (type != typeof(AssetBundleManifest))
        {
            string[] dependencies = m_AllAssetBundleObjectDict[gameID].ABManifest.GetAllDependencies(abName);
            if (dependencies.Length > 0)
            {
                // Recorded so GetLoadedAssetBundle can wait for these bundles and the unload and
                // retry code can release them.
                m_AllAssetBundleObjectDict[gameID].Dependencies[abName] = dependencies;
                for (int i = 0; i < dependencies.Length; ++i)
                {
                    // One frame is yielded before each dependency is handled.
                    yield return null;

                    string depName = dependencies[i];
                    AssetBundleInfo bundleInfo = null;
                    // A dependency that is already loaded just gains a reference. One that another
                    // coroutine is already fetching is skipped, and GetLoadedAssetBundle keeps
                    // returning null until it arrives. Only unknown dependencies are fetched here,
                    // one after another, and only while the game still accepts loads.
                    if (assetBundleObject.AllABInfoDict.TryGetValue(depName, out bundleInfo))
                    {
                        bundleInfo.m_ReferencedCount++;
                    }
                    else if (assetBundleObject.IsCanLoadRes && !assetBundleObject.AllLoadABRequestDict.ContainsKey(depName))
                    {
                        // The dependency is fetched with its own dependencies, because the type
                        // passed on is not AssetBundleManifest.
                        yield return StartCoroutine(OnLoadAssetAssetBundle(gameID, depName, type));
                    }
                }
            }
        }

        // The using block disposes the request once its bytes have been handed to LoadFromMemory.
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            yield return webRequest.SendWebRequest();
            // A download that finishes after UnloadAllAssetBundle is dropped rather than
            // registered in the closed game.
            if (assetBundleObject.IsCanLoadRes)
            {

                // The downloaded bytes pass through GMUtil.PackBytes before Unity reads them; a
                // null bundle leaves no entry, which OnLoadAsset treats as a failure.
                AssetBundle bundle = AssetBundle.LoadFromMemory(GMUtil.PackBytes(webRequest.downloadHandler.data));
                if (bundle != null)
                {
                    AssetBundleInfo bundleInfo = new AssetBundleInfo(bundle);
                    assetBundleObject.AllABInfoDict[abName] = bundleInfo;
                }
            }
        }
    }

    /// <summary>
    /// Moves the pending requests of a failed bundle into AllABRequestErrorInfoDict and retries
    /// them while ErrorCount stays below 3. Past that it gives up and dispatches
    /// Load_Res_Failed_To_Reload with the game id and bundle name, leaving the record for
    /// ReLoadAssets.
    /// </summary>
    public void HandleABRequestErrorInfo(int gameID, string abName)
    {
        List<LoadABRequest> abRequestList;
        if (!m_AllAssetBundleObjectDict[gameID].AllLoadABRequestDict.TryGetValue(abName, out abRequestList))
        {
            m_AllAssetBundleObjectDict[gameID].AllLoadABRequestDict.Remove(abName);
            Debuger.LogError("---  HandleABRequestErrorInfo failed: 请求不在列表中 gameID = " + gameID + "  abName = " + abName);
            return;
        }

        ABRequestErrorInfo errorInfo;
        if (!m_AllAssetBundleObjectDict[gameID].AllABRequestErrorInfoDict.TryGetValue(abName, out errorInfo))
        {
            errorInfo = new ABRequestErrorInfo();
        }
        else
        {
            // A repeated failure of the same bundle raises the count; a new record keeps whatever
            // count ABRequestErrorInfo starts with.
            ++errorInfo.ErrorCount;
        }
        // The latest request list replaces the stored one, so ReLoadAssets re-issues exactly the
        // requests that were waiting at the last failure.
        errorInfo.LoadABRequestList = abRequestList;
        m_AllAssetBundleObjectDict[gameID].AllABRequestErrorInfoDict[abName] = errorInfo;
        // The pending list is removed before re-issuing so the first LoadAssets below starts a new
        // coroutine instead of joining the failed one.
        m_AllAssetBundleObjectDict[gameID].AllLoadABRequestDict.Remove(abName);

        // Drops any bundle registered under this name, whatever its reference count.
        UnloadAssetBundleForce(gameID, abName);
        if (errorInfo.ErrorCount < 3)
        {
            // Undoes the references this attempt added to dependencies that were already loaded,
            // since the retry adds them again.
            RemoveLoadedABDepReferencedCount(gameID, abName);
            for (int i = 0; i < abRequestList.Count; ++i)
            {
                Debuger.Log("--- 准备重新下载 i == " + i + "  gameID = " + gameID + "  abName = " + abName);
                LoadABRequest abRequest = abRequestList[i];
                LoadAssets(gameID, abRequest.AssetNames, abName, abRequest.AssetType, abRequest.Func);
            }
        }
        else
        {
            Debuger.LogError("--- HandleABRequestErrorInfo failed: 多次尝试后失败，请检查 gameID = " + gameID + "  abName = " + abName);
            GlobalDispatcher.GetInstance().DispatchEvent("Load_Res_Failed_To_Reload", new object[] { gameID, abName });
        }
    }
    /// <summary>
    /// Decrements the count of every recorded dependency of abName that is still loaded; missing
    /// ones are skipped, nothing is unloaded even at zero, and the Dependencies entry stays.
    /// </summary>
    void RemoveLoadedABDepReferencedCount(int gameID, string abName)
    {
        string[] dependencies = null;
        if (!m_AllAssetBundleObjectDict[gameID].Dependencies.TryGetValue(abName, out dependencies))
        {
            return;
        }
        for (int i = 0; i < dependencies.Length; ++i)
        {
            AssetBundleInfo dep = null;
            m_AllAssetBundleObjectDict[gameID].AllABInfoDict.TryGetValue(dependencies[i], out dep);
            if (dep != null)
            {
                dep.m_ReferencedCount--;
            }
        }
    }
    /// <summary>
    /// Manual retry for all failed bundles of a game: the game layer is notified first with
    /// Load_Res_Failed_Click_Reload, then each record's requests are re-issued with a fresh error
    /// count.
    /// </summary>
    public void ReLoadAssets(int gameID)
    {
        //先通知游戏层销毁之前的资源 -- 比如: loading界面
        GlobalDispatcher.GetInstance().DispatchEvent("Load_Res_Failed_Click_Reload", new object[] { gameID });

        //重新下载
        if (m_AllAssetBundleObjectDict[gameID].AllABRequestErrorInfoDict.Count <= 0)
        {
            Debuger.Log("--- 不存在需要重新下载的资源");
            return;
        }
        foreach (var i in m_AllAssetBundleObjectDict[gameID].AllABRequestErrorInfoDict)
        {
            string abName = i.Key;

            // Same reset as in HandleABRequestErrorInfo: clear the pending state and any partial
            // bundle so LoadAssets starts a new download.
            m_AllAssetBundleObjectDict[gameID].AllLoadABRequestDict.Remove(abName);
            UnloadAssetBundleForce(gameID, abName);

            ABRequestErrorInfo errorInfo = i.Value;
            // Records stay in the dictionary until a successful OnLoadAsset removes them;
            // resetting the count gives each bundle a new set of automatic retries.
            errorInfo.ErrorCount = 0;
            RemoveLoadedABDepReferencedCount(gameID, abName);
            for (int j = 0; j < errorInfo.LoadABRequestList.Count; ++j)
            {
                Debuger.Log("--- 准备重新下载 i == " + j + "  gameID = " + gameID + "  abName = " + abName);
                LoadABRequest abRequest = errorInfo.LoadABRequestList[j];
                LoadAssets(gameID, abRequest.AssetNames, abName, abRequest.AssetType, abRequest.Func);
            }
        }
    }
    /// <summary>
    /// A bundle counts as loaded only together with all its recorded dependencies; a bundle with no
    /// Dependencies entry, such as the manifest, is returned as soon as it is present.
    /// </summary>
    public AssetBundleInfo GetLoadedAssetBundle(int gameID, string abName)
    {
        if (!m_AllAssetBundleObjectDict.ContainsKey(gameID))
        {
            Debuger.LogError("--- gameID == " + gameID + " 加载资源未先初始化 Initialize");
            return null;
        }
        AssetBundleInfo bundle = null;
        m_AllAssetBundleObjectDict[gameID].AllABInfoDict.TryGetValue(abName, out bundle);
        if (bundle == null)
        {
            return null;
        }

        string[] dependencies = null;
        if (!m_AllAssetBundleObjectDict[gameID].Dependencies.TryGetValue(abName, out dependencies))
        {
            return bundle;
        }
        for (int i = 0; i < dependencies.Length; ++i)
        {
            AssetBundleInfo dependentBundle;
            m_AllAssetBundleObjectDict[gameID].AllABInfoDict.TryGetValue(dependencies[i], out dependentBundle);
            if (dependentBundle == null)
            {
                return null;
            }
        }
        return bundle;
    }
    /// <summary>
    /// Example with game path 'hall': 'UI/Login.prefab' gets the prefix, is lowercased and has
    /// everything from the first '.' replaced, giving 'hall/ui/login.unity3d'. 'a.b.c' ends as
    /// 'hall/a.unity3d', and a name without '.' gets no extension.
    /// </summary>
    public string GetRealAssetPath(int gameID, string abName)
    {
        string gameNamePath = PathDefine.GetGameNamePath(gameID);
        // The prefix test runs before lowercasing, so it compares against the name as given.
        if (!abName.StartsWith(gameNamePath))
        {
            abName = gameNamePath + "/" + abName;
        }
        abName = abName.ToLower();
        if (abName.Contains("."))
        {
            abName = abName.Split('.')[0] + ".unity3d";
        }
        return abName;
    }
    /// <summary>
    /// 卸载资源  ab
    /// </summary>
    /// <param name="isThorough">是否完全卸载，该参数为true会清空assetbundle的内存镜像，如果纹理和网格被实例化并放置在场景中则会导致纹理和网格的确实,如果独立于AssetBundle进行加载它不会影响已经实例化的对象。</param>
    public void UnloadAssetBundle(int gameID, string abName, bool isThorough = false)
    {
        // Releases one reference on each recorded dependency and then on the bundle itself; each
        // is unloaded only when its count reaches zero.
        if (AppConst.IsUseHotUpdate)
        {
            if (!m_AllAssetBundleObjectDict.ContainsKey(gameID))
            {
                Debuger.LogError("--- gameID == " + gameID + " 卸载资源未先初始化 Initialize");
                return;
            }
            abName = GetRealAssetPath(gameID, abName);
            Debuger.Log(m_AllAssetBundleObjectDict[gameID].AllABInfoDict.Count + " assetbundle(s) in memory before unloading " + abName);
            UnloadAssetBundleDependencies(gameID, abName, isThorough);
            UnloadAssetBundleInternal(gameID, abName, isThorough);
            Debuger.Log(m_AllAssetBundleObjectDict[gameID].AllABInfoDict.Count + " assetbundle(s) in memory after unloading " + abName);
        }
    }
    /// <summary>
    /// Unloads and forgets the bundle at once, ignoring its reference count and leaving
    /// dependencies and pending requests untouched; an unknown name returns quietly.
    /// </summary>
    public void UnloadAssetBundleForce(int gameID, string abName, bool isThorough = false)
    {
        if (AppConst.IsUseHotUpdate)
        {
            if (!m_AllAssetBundleObjectDict.ContainsKey(gameID))
            {
                Debuger.LogError("--- gameID == " + gameID + " 卸载资源未先初始化 Initialize");
                return;
            }
            abName = GetRealAssetPath(gameID, abName);
            AssetBundleInfo bundle = null;
            if (!m_AllAssetBundleObjectDict[gameID].AllABInfoDict.TryGetValue(abName, out bundle))
            {
                return;
            }
            Debuger.Log(m_AllAssetBundleObjectDict[gameID].AllABInfoDict.Count + " assetbundle(s) in memory before unloading " + abName);
            bundle.m_AssetBundle.Unload(isThorough);
            m_AllAssetBundleObjectDict[gameID].AllABInfoDict.Remove(abName);
            Debuger.Log(abName + " has been unloaded successfully");
            Debuger.Log(m_AllAssetBundleObjectDict[gameID].AllABInfoDict.Count + " assetbundle(s) in memory after unloading " + abName);
        }
    }
    /// <summary>
    /// Closes the game first so running coroutines stop registering bundles, then unloads every
    /// loaded bundle and removes the game's entry, after which Initialize may run again for that
    /// id.
    /// </summary>
    public void UnloadAllAssetBundle(int gameID, bool isThorough = false)
    {
        if (AppConst.IsUseHotUpdate)
        {
            if (!m_AllAssetBundleObjectDict.ContainsKey(gameID))
            {
                Debuger.LogError("--- gameID == " + gameID + " 卸载资源未先初始化 Initialize");
                return;
            }
            m_AllAssetBundleObjectDict[gameID].IsCanLoadRes = false;
            int count = m_AllAssetBundleObjectDict[gameID].AllABInfoDict.Count;
            Debuger.Log(count + " assetbundle(s) in memory before unloading GameID " + gameID);
            foreach (KeyValuePair<string, AssetBundleInfo> i in m_AllAssetBundleObjectDict[gameID].AllABInfoDict)
            {
                AssetBundleInfo bundle = i.Value;
                bundle.m_AssetBundle.Unload(isThorough);
                --count;
                Debuger.Log(i.Key + " has been unloaded successfully");
            }
            Debuger.Log(count + " assetbundle(s) in memory after unloading GameID " + gameID);
            m_AllAssetBundleObjectDict[gameID].AllABInfoDict.Clear();
            m_AllAssetBundleObjectDict.Remove(gameID);
        }
    }
    /// <summary>
    /// Takes one reference away. At zero or below, the bundle stays loaded while a request for it
    /// is pending, because OnLoadAsset will use it.
    /// </summary>
    void UnloadAssetBundleInternal(int gameID, string abName, bool isThorough)
    {
        AssetBundleInfo bundleInfo = null;
        m_AllAssetBundleObjectDict[gameID].AllABInfoDict.TryGetValue(abName, out bundleInfo);
        if (bundleInfo == null)
        {
            return;
        }

        if (--bundleInfo.m_ReferencedCount <= 0)
        {
            if (m_AllAssetBundleObjectDict[gameID].AllLoadABRequestDict.ContainsKey(abName))
            {
                return;
            }
            bundleInfo.m_AssetBundle.Unload(isThorough);
            m_AllAssetBundleObjectDict[gameID].AllABInfoDict.Remove(abName);
            Debuger.Log(abName + " has been unloaded successfully");
        }
    }
    /// <summary>
    /// The Dependencies entry is removed after the loop, so a second UnloadAssetBundle of the same
    /// name does not release the dependencies again.
    /// </summary>
    void UnloadAssetBundleDependencies(int gameID, string abName, bool isThorough)
    {
        string[] dependencies = null;
        if (!m_AllAssetBundleObjectDict[gameID].Dependencies.TryGetValue(abName, out dependencies))
        {
            return;
        }
        for (int i = 0; i < dependencies.Length; ++i)
        {
            UnloadAssetBundleInternal(gameID, dependencies[i], isThorough);
        }
        m_AllAssetBundleObjectDict[gameID].Dependencies.Remove(abName);
    }

    /// <summary>
    /// Builds the project path under Assets/AssetBundle for the game and writes it to the log.
    /// </summary>
    void LoadAsset_Editor(int gameID, string[] assetNames, string abName, Type type, Action<object[]> action = null)
    {
        string gameNamePath = PathDefine.GetGameNamePath(gameID);
        string assetPath = "Assets/AssetBundle/" + gameNamePath + "/" + abName;
        Debuger.Log("--- LoadAsset_Editor assetPath: " + assetPath);
    }


    //Phone text
    public void LoadPhoneText(int gameID, string filePath, Action<string> action)
    {
        // Resolves the file under the hall folder or the game folder, picks a local, bundle-path
        // or WebGL URL, and fetches the file as UTF-8 text.
        string url;
        string webPhoneZipName = AppConst.WebPhoneZipName_Hall + "/" + filePath;
        // Game id 0 selects the hall folder name; any other id selects the per-game one.
        if (gameID != 0)
        {
            webPhoneZipName = AppConst.WebPhoneZipName_Game + "/" + filePath;
        }
        if (AppConst.IsUseHotUpdate == false)
        {
            // Without hot update the file is read from the project under 'Res Internal', by hall
            // name or by numeric game id.
            url = Application.dataPath + "/Res Internal/HallRes/" + AppConst.Name_Hall + "/ConfigFile/" + webPhoneZipName;
            if (gameID != 0)
            {
                url = Application.dataPath + "/Res Internal/GameRes/" + gameID + "/ConfigFile/" + webPhoneZipName;
            }
        }
        else
        {
            string gameNamePath = PathDefine.GetGameNamePath(gameID);
            url = PathDefine.AssetBundleLoadPath() + "/" + gameNamePath + "/" + webPhoneZipName;
            if (AppConst.IsUseWebGL)
            {
                string relativePath = PathDefine.GetRelativePathByGameID(gameID);
                int serverVersion = VersionUpdateManager.GetGameServerVersion(gameID);
                // The remote URL is built first, replaced by the StreamingAssets one in debug, and
                // then by a per-file URL when VersionUpdateManager has one.
                url = ConfigInfoManager.DownResUrl + "/" + relativePath + "/version_" + serverVersion + "/" + webPhoneZipName;
                if (AppConst.IsWebGLDebug)
                {
                    url = PathDefine.StreamingAssetsPath() + "/" + relativePath + "/version_" + serverVersion + "/" + webPhoneZipName;
                }
                
                string webUrl = VersionUpdateManager.GetWebVersionInfoUrl(gameID, webPhoneZipName);
                if (!string.IsNullOrEmpty(webUrl))
                {
                    url = webUrl;
                    Debuger.Log("--- webUrl url ab : " + url);
                }
                else
                {
                    Debuger.Log("--- url ab : " + url);
                }
            }
            else
            {
                Debuger.Log("--- url ab : " + url);
            }
        }
        WebDataManager.BeginRequestByGet(url, delegate (DownloadHandler handler)
        {
            // The byte-order mark is removed before decoding so the text does not begin with it.
            byte[] data = GMUtil.RemoveBOM(handler.data);
            string content = System.Text.Encoding.UTF8.GetString(data);
            // data_hot.json is decoded into ConfigInfoManager before the caller's action sees the
            // text.
            if (filePath == "data_hot.json")
            {
                ConfigInfoManager.DecodeDataHot(content);
            }
            if (action != null)
            {
                action(content);
            }
        }, delegate ()
        {
            // On failure only the URL is logged; action is not called.
            Debuger.LogError("--- 读取Phone文件内容失败:" + url);
        }, 10);
    }
    //Phone Binary
    public void LoadPhoneBinary(int gameID, string filePath, Action<byte[]> action)
    {
        // Follows the same URL rules as LoadPhoneText; the caller gets the raw bytes after BOM
        // removal, with no decoding and no data_hot.json handling.
        string url;
        string webPhoneZipName = AppConst.WebPhoneZipName_Hall + "/" + filePath;
        if (gameID != 0)
        {
            webPhoneZipName = AppConst.WebPhoneZipName_Game + "/" + filePath;
        }
        if (AppConst.IsUseHotUpdate == false)
        {
            url = Application.dataPath + "/Res Internal/HallRes/" + AppConst.Name_Hall + "/ConfigFile/" + webPhoneZipName;
            if (gameID != 0)
            {
                url = Application.dataPath + "/Res Internal/GameRes/" + gameID + "/ConfigFile/" + webPhoneZipName;
            }
        }
        else
        {
            string gameNamePath = PathDefine.GetGameNamePath(gameID);
            url = PathDefine.AssetBundleLoadPath() + "/" + gameNamePath + "/" + webPhoneZipName;
            if (AppConst.IsUseWebGL)
            {
                string relativePath = PathDefine.GetRelativePathByGameID(gameID);
                int serverVersion = VersionUpdateManager.GetGameServerVersion(gameID);
                url = ConfigInfoManager.DownResUrl + "/" + relativePath + "/version_" + serverVersion + "/" + webPhoneZipName;
                if (AppConst.IsWebGLDebug)
                {
                    url = PathDefine.StreamingAssetsPath() + "/" + relativePath + "/version_" + serverVersion + "/" + webPhoneZipName;
                }

                string webUrl = VersionUpdateManager.GetWebVersionInfoUrl(gameID, webPhoneZipName);
                if (!string.IsNullOrEmpty(webUrl))
                {
                    url = webUrl;
                    Debuger.Log("--- webUrl url ab : " + url);
                }
                else
                {
                    Debuger.Log("--- url ab : " + url);
                }
            }
            else
            {
                Debuger.Log("--- url ab : " + url);
            }
        }
        WebDataManager.BeginRequestByGet(url, delegate (DownloadHandler handler)
        {
            byte[] data = GMUtil.RemoveBOM(handler.data);
            if (action != null)
            {
                action(data);
            }
        }, delegate ()
        {
            Debuger.LogError("--- 读取Phone文件内容失败:" + url);
        }, 10);
    }

}
