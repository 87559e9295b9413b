/*
 * Shows one texture from its inspector list on the sibling RawImage, chosen by asset name. With
 * localization on, LocalizationManager.Get maps Key and GameID to the texture name; otherwise Key
 * itself is the name. Changing Key, GameID or UseLocalization reapplies at once. A
 * LocalizationLanguageKeyChange event with data reapplies after a language switch, through a
 * listener added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(RawImage))]
public class RawImageSetting : MonoBehaviour
{
    [HideInInspector]
    public string m_Key = "";    // RawImage的图片id, 如果了TextSetting.cs, 则为资源名 
    [HideInInspector]
    public string m_GameID = "0";   // GameID, 当TextSetting.cs中,m_UseLocalization为true的时候, 此GameID才有意义
    /// <summary>
    /// Candidate textures, matched against the resolved name by their asset name.
    /// </summary>
    public List<Texture> AllTextureList = new List<Texture>();
    private string texKey = "";
    // 如果为true, 则调用的是多语言表的数据, 则File名为 TargetPeroid_Localization_LanguageType_GameID.lua
    // 如果为false, 则直接填入File名, TargetPeroid_Localization_LanguageType_GameID.lua
    /// <summary>
    /// 如果为true, 则调用的是多语言表的数据, 则File名为 TargetPeroid_Localization_LanguageType_GameID.lua
    /// 如果为false, 则直接填入File名, TargetPeroid_Localization_LanguageType_GameID.lua
    /// </summary>
    [HideInInspector]
    public bool m_UseLocalization = true;          

    private RawImage m_RawImg;
    /// <summary>
    /// Makes the getter call GetComponent at most once, so a missing RawImage stays null without
    /// repeated lookups.
    /// </summary>
    private bool IsHasGetUIRawImg = false;
    private RawImage RawImg
    {
        get
        {
            if (m_RawImg == null && IsHasGetUIRawImg == false)
            {
                m_RawImg = GetComponent<RawImage>();
                IsHasGetUIRawImg = true;
            }
            return m_RawImg;
        }
    }

    /// <summary>
    /// 语言ID(语言表的key) 或者 图片名(不包含扩展名)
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
            SetRawImg();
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
            SetRawImg();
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
            // Reassigning Key runs its setter, which reapplies the texture under the new mode.
            Key = m_Key;
        }
    }
     Texture  temp_Texture;
    void Start()
    {
        AddEvent();
        // Runs after AddEvent, so a language change arriving later is not missed.
        SetRawImg();
    }

    void SetRawImg()
    {
        if (m_UseLocalization)
        {
            if (RawImg != null)
            {
                // The localized value names a texture, not display text.
                texKey = MILEFEN.LocalizationManager.Get(Key, GameID);
                SetTexture(texKey);
            }
        }
        else
        {
            if (RawImg != null)
            {
                SetTexture(Key);
            }

        }
    }

    void SetTexture(string texKey)
    {
        temp_Texture = GetTexture(texKey);
        if (temp_Texture != null)
        {
            // Unlike the sprite variant, the RectTransform size is left unchanged.
            RawImg.texture = temp_Texture;
        }
        else
        {
            // An unmatched name only logs; the previous texture stays.
            Debug.LogError("--- 图片不存在: go.name == " + gameObject.name + "  spriteKey == " + texKey);
        }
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

    private void LocalizationLanguageKeyChange(EventContext context)
    {
        // Events without data are ignored and do not trigger a reload.
        if (context == null || context.m_data == null) { return; }

        SetRawImg();
    }

    /// <summary>
    /// 得到texture
    /// </summary>
    /// <returns>The texture.</returns>
    /// <param name="texKey">Tex key.</param>
    private Texture GetTexture(string texKey)
    {
        // Linear search by name; if names repeat, the first match wins. No match returns null.
        for (int i = 0; i < AllTextureList.Count; i++)
        {
            if (AllTextureList[i].name == texKey)
            {
                return AllTextureList[i];
            }
        }
        return null;
    }
}
