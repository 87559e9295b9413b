/*
 * Loads pipe-delimited localization tables into a static lookup keyed by game ID, then language
 * name, then text key, and returns text for the current language. Init restores the saved
 * language, clears the lookup and loads the internal table from Resources; later tables can be
 * added through HandleDataContent under other game IDs. The current language is stored in
 * PlayerPrefs, and both table loads and language changes broadcast the same event through
 * GlobalDispatcher so listeners can refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace MILEFEN
{
    public class LocalizationManager
    {
        /// <summary>
        /// Event name sent with the current language key after each successful table load and after
        /// each language change.
        /// </summary>
        public const string LocalizationLanguageKeyChange = "LocalizationLanguageKeyChange";


        /// <summary>
        /// 所有的多语言 字典   <GameId,   所有语言的字典数据 >
        /// </summary>
        private static Dictionary<string, LocalizationLanguageDict> allLanguageDict = new Dictionary<string, LocalizationLanguageDict>();

        /// <summary>
        /// 当前语言  默认 ——> 英文
        /// </summary>
        private static string LanguageKey = "English";
        /// <summary>
        /// PlayerPrefs key under which the chosen language name is saved.
        /// </summary>
        private static string Key_LanguageKey="Key_LanguageKey";
        /// <summary>
        /// 上个读取的 多语言数据表的 GameID
        /// </summary>
        private static string gameID_LastLoad = "0";


        /// <summary>
        /// 初始化多语言管理类
        /// </summary>
        public static void Init()
        {
           

            // Falls back to English when no language has been saved yet.
            LanguageKey = PlayerPrefs.GetString(Key_LanguageKey, "English");
            // Clearing before loading keeps a repeated Init from logging key conflicts against the
            // table it already loaded.
            ClearAllLanguageDictData();
            Debug.Log("-------- LocalizationManager 初始化完成");
            LoadData();
        }

        public static void LoadData()
        {
            // The internal table goes under game ID "0", the default that Get uses.
            string gameID = "0";
           
            //加载本地 数据
            TextAsset TxtAsset = Resources.Load<TextAsset>("DB/Localization_Internal");
            if (TxtAsset != null)
            {
                string content = TxtAsset.ToString();
                // Trimming keeps surrounding whitespace out of the first header cell and the last
                // value.
                content = content.Trim();
                HandleDataContent(gameID, content, "Resources/DB/Localization_Internal");
                Debug.Log("-------- LocalizationManager  LoadData 加载完成");
            }
        }

        /// <summary>
        /// 删除一个id的多语言数据
        /// </summary>
        /// <param name="gameID"></param>
        public static void RemoveABData(string gameID)
        {
            if (allLanguageDict.ContainsKey(gameID))
            {
                allLanguageDict.Remove(gameID);
            }
        }

        public static void HandleDataContent(string gameID, string contentStr, string dataPath)
        {
           
            if (!allLanguageDict.ContainsKey(gameID))
            {
                allLanguageDict.Add(gameID, new LocalizationLanguageDict());
            }

            // Splits only on CRLF, so a file with LF-only line endings is read as a single line
            // and is rejected below.
            string[] lineStrArray = Regex.Split(contentStr, "\r\n");
            // A header with no data lines is rejected without an event, but the empty game ID
            // entry added above remains.
            if (lineStrArray.Length > 1)
            {
                string[] languageKeyStrArray = lineStrArray[0].Split('|');
                // Starts at 1 because header column 0 labels the key column.
                for (int i = 1; i < languageKeyStrArray.Length; i++)
                {
                    string languageKey = languageKeyStrArray[i];
                    // 添加语言
                    if (!allLanguageDict[gameID].languageDict.ContainsKey(languageKey))
                    {
                        allLanguageDict[gameID].languageDict.Add(languageKey, new LocalizationItemDict());
                    }
                }

                for (int j = 1; j < lineStrArray.Length; j++)
                {
                    
                    string lineStr = lineStrArray[j];

                    // 去掉 空行
                    // 添加结束时不是换行 判null
                    if (!String.IsNullOrEmpty(lineStr))
                    {
                        string[] strArray = lineStr.Split('|');
                        string key = strArray[0];
                        for (int i = 1; i < strArray.Length; i++)
                        {
                            // Cells beyond the header's columns are logged and dropped. A short
                            // row simply leaves the key missing for the later languages.
                            if (i > languageKeyStrArray.Length - 1)
                            {
                                Debug.LogError("数据越界，请检查  Key == " + key + "   GameID == " + gameID);
                            }
                            else
                            {
                                string Languagestr = languageKeyStrArray[i];
                                if (!allLanguageDict[gameID].languageDict[Languagestr].itemDict.ContainsKey(key))
                                {
                                    allLanguageDict[gameID].languageDict[Languagestr].itemDict.Add(key, strArray[i]);
                                }
                                else
                                {
                                    // On a duplicate key the later row wins, including across
                                    // repeated loads into the same game ID.
                                    allLanguageDict[gameID].languageDict[Languagestr].itemDict[key] = strArray[i];
                                    Debug.LogError("------------  多语言 Key 冲突, Key == " + key + "  GameID == " + gameID);
                                }
                            }

                        }
                    }
                }
            }
            else
            {
                Debug.Log("-------- 该数据表内容有误请检查:  " + dataPath);
                return;
            }



            GlobalDispatcher.GetInstance().DispatchEvent(LocalizationLanguageKeyChange, LanguageKey);
        }

       
        public static string Get(string key,string gameID="0")
        {
            // Returns the key itself if the game ID, the language or the key is missing. For
            // example, Get("Start") while the language is "French" and no French column exists
            // returns "Start".
            string returnStr = key;
            if (allLanguageDict.ContainsKey(gameID))
            {
                if (allLanguageDict[gameID].languageDict.ContainsKey(LanguageKey))
                {
                    if(allLanguageDict[gameID].languageDict[LanguageKey].itemDict.ContainsKey(key))
                        returnStr = allLanguageDict[gameID].languageDict[LanguageKey].itemDict[key];
                }
            }
            return returnStr;
        }

        public static string GetLanguageKey()
        {
            return LanguageKey;
        }

        /// <summary>
        /// 设置语言
        /// </summary>
        /// <param name="languageKey"></param>
        public static void SetLanguageKey(string languageKey)
        {
            // Setting the same language again writes nothing and sends no event.
            if (LanguageKey != languageKey)
            {
                LanguageKey = languageKey;
                PlayerPrefs.SetString(Key_LanguageKey, LanguageKey);

                GlobalDispatcher.GetInstance().DispatchEvent(LocalizationLanguageKeyChange, LanguageKey);
                Debug.Log("------------  LanguageKeyChange == " + LanguageKey);
            }
        }

        /// <summary>
        /// After this, Get returns keys unchanged until a table is loaded again.
        /// </summary>
        public static void ClearAllLanguageDictData()
        {
            allLanguageDict.Clear();
        }

    }
}
