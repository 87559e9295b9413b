using System.Collections.Generic;
using UnityEngine;

namespace MILEFEN
{
    /// <summary>
    /// 单一项 的 多语言 数据
    /// </summary>
    public class LocalizationItemDict
    {
        /// <summary>
        /// 一项的 字典 
        /// </summary>
        public Dictionary<string, string> itemDict = new Dictionary<string, string>();
    }


    /// <summary>
    /// 一个语言表的 总语言数据
    /// </summary>
    public class LocalizationLanguageDict
    {
        /// <summary>
        /// 每个语言的 字典
        /// </summary>
        /// 
        /// 数据格式   
        /// 英文    —————    Key1  (值1)    key2(值2)
        /// 
        public Dictionary<string, LocalizationItemDict> languageDict = new Dictionary<string, LocalizationItemDict>();
    }
}
