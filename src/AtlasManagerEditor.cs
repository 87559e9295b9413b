// 图集 图标 管理器  只用于EditorMode 方便调式

using UnityEngine;
using System;
using System.Collections.Generic;



/// <summary>
/// Answers SpriteAtlasManager.atlasRequested for atlases that are not bound at build time, and
/// caches each loaded atlas by game id and atlas name. The text before the first underscore in the
/// atlas name picks the source: APK loads from Resources and is cached under id 0, while a number
/// selects that game's bundle folder.
/// </summary>
public class AtlasManagerEditor : MonoBehaviour
{
    public static AtlasManagerEditor Instance;
    private Dictionary<int, Dictionary<string, UnityEngine.U2D.SpriteAtlas>> m_AllAtlasDict = new Dictionary<int, Dictionary<string, UnityEngine.U2D.SpriteAtlas>>();


    private string Name_Hall;

    private void Awake()
    {
        Instance = this;

        // Awake runs before OnEnable on the same component, so the hall package name is set before
        // any atlas request can arrive. Trim drops a trailing newline from the text asset, e.g.
        // skin text "blue\n" gives "hall_blue".
        string skin = Resources.Load<TextAsset>("Skin").text.Trim();
        Name_Hall = "hall_" + skin;
    }




    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps one handler registered, and only while
    /// the component is enabled.
    /// </summary>
    private void OnEnable()
    {
        UnityEngine.U2D.SpriteAtlasManager.atlasRequested += OnAtlasRequest;
    }

    private void OnDisable()
    {
        UnityEngine.U2D.SpriteAtlasManager.atlasRequested -= OnAtlasRequest;
    }

    private void OnAtlasRequest(string atlasName, Action<UnityEngine.U2D.SpriteAtlas> callBack)
    {
        LoadSpriteAtlas(atlasName, callBack);
    }



    public void LoadSpriteAtlas(string atlasName, Action<UnityEngine.U2D.SpriteAtlas> action)
    {

        Debuger.LogError("--- atlasName == " + atlasName);

        // A name without an underscore is logged and the callback is never called, so the
        // requester gets no atlas.
        if (!atlasName.Contains("_"))
        {
            Debuger.LogError("--- 图集命名有问题: " + atlasName);
            return;
        }

        // E.g. "APK_common" gives "APK" and "12_icons" gives "12"; only the first segment matters.
        string gameID_Str = atlasName.Split('_')[0];



        // Any prefix other than APK goes to int.Parse, so a name like "ui_main" throws
        // FormatException there.
        if (gameID_Str == "APK")
        {
            UnityEngine.U2D.SpriteAtlas common_Atlas = GetSpriteAtlas(0, atlasName);
            if (common_Atlas != null)
            {
                action(common_Atlas);
            }
            else
            {
                // If Resources has no such atlas this is null, and the null is cached and passed
                // on. The next request gets null from GetSpriteAtlas again and tries Resources
                // once more.
                common_Atlas = Resources.Load<UnityEngine.U2D.SpriteAtlas>("Atlas_APK/" + atlasName);
                AddSpriteAtlas(0, atlasName, common_Atlas);
                action(common_Atlas);
            }

        }
        else
        {
            int gameID = int.Parse(gameID_Str);
            UnityEngine.U2D.SpriteAtlas atlas = GetSpriteAtlas(gameID, atlasName);
            if (atlas != null)
            {
                action(atlas);
            }
            else
            {
                string abName = "Common/Atlas/" + atlasName + ".spriteatlas";

                LoadAsset_Editor(gameID, atlasName, abName, typeof(UnityEngine.U2D.SpriteAtlas), (objs) =>
                {
                    if (objs != null && objs.Length > 0)
                    {
                        atlas = (UnityEngine.U2D.SpriteAtlas)objs[0];
                        AddSpriteAtlas(gameID, atlasName, atlas);
                        action(atlas);
                    }
                });
            }
        }
    }


    /// <summary>
    /// Destroys every atlas cached for the id, including id 0 for APK atlases, then unloads unused
    /// assets and drops the entry. An unknown id does nothing.
    /// </summary>
    public void RemoveSpriteAtlas(int gameID)
    {
        if (!m_AllAtlasDict.ContainsKey(gameID))
        {
            return;
        }

        foreach (var item in m_AllAtlasDict[gameID])
        {
            Destroy(item.Value);
        }

        Resources.UnloadUnusedAssets();

        m_AllAtlasDict.Remove(gameID);
    }

    /// <summary>
    /// The inner map is created on first use for an id, and storing the same name again replaces
    /// the earlier atlas.
    /// </summary>
    private void AddSpriteAtlas(int gameID, string atlasName, UnityEngine.U2D.SpriteAtlas spriteAtlas)
    {
        if (!m_AllAtlasDict.ContainsKey(gameID))
        {
            m_AllAtlasDict.Add(gameID, new Dictionary<string, UnityEngine.U2D.SpriteAtlas>());
        }

        m_AllAtlasDict[gameID][atlasName] = spriteAtlas;
    }

    /// <summary>
    /// Returns null both for an unknown id and for an unknown name, which LoadSpriteAtlas treats as
    /// not loaded yet.
    /// </summary>
    private UnityEngine.U2D.SpriteAtlas GetSpriteAtlas(int gameID, string atlasName)
    {
        if (m_AllAtlasDict.ContainsKey(gameID))
        {
            if (m_AllAtlasDict[gameID].ContainsKey(atlasName))
                return m_AllAtlasDict[gameID][atlasName];
        }

        return null;
    }



    private void LoadAsset_Editor(int gameID, string assetNames, string abName, Type type, Action<object[]> action = null)
    {
        // Id 0 maps to the hall package built in Awake and other ids to their digits: id 12 with
        // "Common/Atlas/12_icons.spriteatlas" gives
        // "Assets/AssetBundle/12/Common/Atlas/12_icons.spriteatlas".
        string packageName = gameID == 0 ? Name_Hall : gameID.ToString();

        string assetPath = "Assets/AssetBundle/" + packageName + "/" + abName;
        Debuger.Log("--- LoadAsset_Editor assetPath: " + assetPath);
    }

}
