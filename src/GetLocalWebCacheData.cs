/*
 * Groups hall name, game, agent, version, language and source path fields.
 */
using UnityEngine;

public class GetLocalWebCacheData
{
    public string Name_Hall;
    public int GameID;
    public int AgentID;
    public int HallVersion;
    public string LanguageKey;
    public string SourcePath;
}
