/*
 * Keeps the text of a sibling UI Text component in step with a key. With localization on, the text
 * is LocalizationManager.Get(Key, GameID); otherwise the key is shown as is. Setting Key, GameID
 * or UseLocalization rewrites the text immediately. A LocalizationLanguageKeyChange event carrying
 * data rewrites it after a language switch. The listener is added in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextSetting : MonoBehaviour
{
    [HideInInspector]
    public string m_Key = "";    // Text 的键, 如果了TextSetting.cs, 则为资源名 
    [HideInInspector]
    public string m_GameID = "0";   // GameID, 当TextSetting.cs中,m_UseLocalization为true的时候, 此GameID才有意义
    // 如果为true, 则调用的是多语言表的数据, 则File名为 TargetPeroid_Localization_LanguageType_GameID.lua
    // 如果为false, 则直接填入File名, TargetPeroid_Localization_LanguageType_GameID.lua
    /// <summary>
    /// 如果为true, 则调用的是多语言表的数据, 则File名为 TargetPeroid_Localization_LanguageType_GameID.lua
    /// 如果为false, 则直接填入File名, TargetPeroid_Localization_LanguageType_GameID.lua
    /// </summary>
    [HideInInspector]
    public bool m_UseLocalization = true;          

    private Text m_Text;
    /// <summary>
    /// Makes the getter call GetComponent at most once, so a missing Text stays null without
    /// repeated lookups.
    /// </summary>
    private bool IsHasGetText = false;
    private Text Text
    {
        get
        {
            if (m_Text == null && IsHasGetText == false)
            {
                m_Text = GetComponent<Text>();
                IsHasGetText = true;
            }
            return m_Text;
        }
    }

    /// <summary>
    /// 语言ID(语言表的key) 或者 文本(不包含扩展名)
    /// </summary>
    /// <value>The key.</value>
    public string Key
    {
        get
        {
            return m_Key;
        }

        set
        {
            m_Key = value;
            SetText();
        }
    }

    /// <summary>
    /// GameID
    /// </summary>
    /// <value>The game I.</value>
    public string GameID
    {
        get
        {
            return m_GameID;
        }

        set
        {
            m_GameID = value;
            SetText();
        }
    }

    public bool UseLocalization
    {
        get
        {
            return m_UseLocalization;
        }

        set
        {
            m_UseLocalization = value;
            // Reassigning Key runs its setter, which rewrites the text under the new mode.
            Key = m_Key;
        }
    }

    void Start()
    {
        AddEvent();
        // Subscribes before the first write, so a later language change is not missed.
        SetText();
    }

    private void AddEvent()
    {
        // Added in Start, so it is removed in OnDestroy.
        GlobalDispatcher.GetInstance().AddEventListener("LocalizationLanguageKeyChange", new EventCallback1(LocalizationLanguageKeyChange));
    }

    void OnDestroy()
    {
        GlobalDispatcher.GetInstance().RemoveEventListener("LocalizationLanguageKeyChange", new EventCallback1(LocalizationLanguageKeyChange));
    }

    private void SetText()
    {
        if (m_UseLocalization)
        {
            if (Text != null)
            {
                Text.text = MILEFEN.LocalizationManager.Get(Key, GameID);
            }
        }
        else
        {
            if (Text != null)
            {
                // Without localization, the key itself is the displayed string.
                Text.text = Key;
            }

        }
    }

    private void LocalizationLanguageKeyChange(EventContext context)
    {
        // Events without data are ignored and leave the text unchanged.
        if (context == null || context.m_data == null) { return; }

        SetText();
    }
}
