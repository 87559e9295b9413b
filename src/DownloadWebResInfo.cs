/*
 * Carries the hall name, game, agent, version, language and file list for a web download; the
 * constructor zeroes the numbers and creates an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DownloadWebResInfo
{
    public string Name_Hall;
    public int GameID;
    public int AgentID;
    public int HallVersion;
    public string LanguageKey;
    public List<WebFileData> ResInfoDict;

    public DownloadWebResInfo()
    {
        GameID = 0;
        HallVersion = 0;
        AgentID = 0;
        ResInfoDict = new List<WebFileData>();
    }
}
