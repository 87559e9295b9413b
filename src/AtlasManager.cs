/*
 * Answers Unity's SpriteAtlasManager.atlasRequested callback with atlases and caches them per game
 * id in m_AllAtlasDict. An atlas name is read as prefix_rest. Prefix APK loads synchronously from
 * Resources under Atlas_APK and is cached under id 0, while a numeric prefix is the game id and
 * loads asynchronously through ResourceManager. Cached atlases go straight to the callback;
 * RemoveSpriteAtlas drops one game's entries and then unloads unused assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class AtlasManager : Manager
{
    private Dictionary<int, Dictionary<string, SpriteAtlas>> m_AllAtlasDict = new Dictionary<int, Dictionary<string, SpriteAtlas>>();

    private void OnEnable()
    {
        SpriteAtlasManager.atlasRequested += OnAtlasRequest;
    }

    private void OnDisable()
    {
        SpriteAtlasManager.atlasRequested -= OnAtlasRequest;
    }

    private void OnAtlasRequest(string atlasName, Action<SpriteAtlas> callBack)
    {
        LoadSpriteAtlas(atlasName, callBack);
    }

    public void LoadSpriteAtlas(string atlasName, Action<SpriteAtlas> action)
    {
        Debuger.Log("--- atlasName == " + atlasName);
        // A name without an underscore is logged, and the callback never runs.
        if(!atlasName.Contains("_"))
        {
            Debuger.LogError("--- 图集命名有问题: " + atlasName);
            return;
        }
        string nameSpace = atlasName.Split('_')[0];
        SpriteAtlas spriteAtlas;
        if (nameSpace == "APK")
        {
            spriteAtlas = GetSpriteAtlas(0, atlasName);
            if(spriteAtlas != null)
            {
                action(spriteAtlas);
            }
            else
            {
                spriteAtlas = Resources.Load<SpriteAtlas>("Atlas_APK/"+ atlasName);
                AddSpriteAtlas(0, atlasName, spriteAtlas);
                action(spriteAtlas);
            }
            return;
        }
        // A prefix that is neither APK nor an integer makes int.Parse throw FormatException. For
        // example, 12_Hall loads Common/Atlas/12_Hall.spriteatlas for game 12.
        int gameID = int.Parse(nameSpace);
        spriteAtlas = GetSpriteAtlas(gameID, atlasName);
        if (spriteAtlas != null)
        {           
            action(spriteAtlas);
        }
        else
        {
            string assetsUrl = "Common/Atlas/" + atlasName+".spriteatlas";
            ResourceManager.LoadSpriteAtlas(gameID, atlasName, assetsUrl, (objs)=>
            {
                // An empty result leaves the callback uncalled and caches nothing.
                if (objs == null || objs.Length == 0) return;
                spriteAtlas = (SpriteAtlas)objs[0];
                AddSpriteAtlas(gameID, atlasName, spriteAtlas);
                action(spriteAtlas);
            });
        }
    }

    public void RemoveSpriteAtlas(int gameID)
    {
        if (!m_AllAtlasDict.ContainsKey(gameID)) return;
        m_AllAtlasDict.Remove(gameID);
        Resources.UnloadUnusedAssets();
    }

    private void AddSpriteAtlas(int gameID, string atlasName, SpriteAtlas spriteAtlas)
    {
        if (!m_AllAtlasDict.ContainsKey(gameID))
        {
            m_AllAtlasDict.Add(gameID, new Dictionary<string, SpriteAtlas>());
        }
        m_AllAtlasDict[gameID][atlasName] = spriteAtlas;
    }

    private SpriteAtlas GetSpriteAtlas(int gameID, string atlasName)
    {
        if (m_AllAtlasDict.ContainsKey(gameID) && m_AllAtlasDict[gameID].ContainsKey(atlasName))
        {
            return m_AllAtlasDict[gameID][atlasName];
        }
        else
        {
            return null;
        }
    }
}
