/*
 * Shows one sprite from its inspector list on the sibling Image, chosen by asset name. With
 * localization on, LocalizationManager.Get maps Key and GameID to the sprite name; otherwise Key
 * itself is the name. Setting Key, GameID or UseLocalization reapplies the sprite at once. A
 * LocalizationLanguageKeyChange event that carries data reapplies it after a language switch. The
 * listener added in Start is removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Image))]
public class ImageSetting : MonoBehaviour
{
    [HideInInspector]
    public string m_Key = "";       // Image的图片id, 如果了TextSetting.cs, 则为资源名 
    [HideInInspector]
    public string m_GameID = "0";   // GameID, 当TextSetting.cs中,m_UseLocalization为true的时候, 此GameID才有意义
    /// <summary>
    /// Candidate sprites, matched against the resolved name by their asset name.
    /// </summary>
    public List<Sprite> AllSpriteList = new List<Sprite>();

    private string spriteKey = "";
    // 如果为true, 则调用的是多语言表的数据, 则File名为 TargetPeroid_Localization_LanguageType_GameID.lua
    // 如果为false, 则直接填入File名, TargetPeroid_Localization_LanguageType_GameID.lua
    /// <summary>
    /// 如果为true, 则调用的是多语言表的数据, 则File名为 TargetPeroid_Localization_LanguageType_GameID.lua
    /// 如果为false, 则直接填入File名, TargetPeroid_Localization_LanguageType_GameID.lua
    /// </summary>
    [HideInInspector]
    public bool m_UseLocalization = true;          

    private Image m_Img;
    /// <summary>
    /// Makes the getter call GetComponent at most once, so a missing Image stays null without
    /// repeated lookups.
    /// </summary>
    private bool IsHasGetUIImage = false;
    private Image Img
    {
        get
        {
            if (m_Img == null && IsHasGetUIImage == false)
            {
                m_Img = GetComponent<Image>();
                IsHasGetUIImage = true;
            }
            return m_Img;
        }
    }

    /// <summary>
    /// 语言ID(语言表的key) 或者 文件名(不包含扩展名)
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
            SetImage();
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
            SetImage();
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
            // Reassigning Key runs its setter, which reapplies the sprite under the new mode.
            Key = m_Key;
        }
    }
    Sprite temp_Sprite;
    void Start()
    {
        AddEvent();
        // Runs after AddEvent, so a language change arriving later is not missed.
        SetImage();
    }

    void SetImage()
    {
        if (m_UseLocalization)
        {
            if (Img != null)
            {
                // The localized value is a sprite name, not display text.
                spriteKey = MILEFEN.LocalizationManager.Get(Key, GameID);
                SetSprite(spriteKey);
            }
        }
        else
        {
            if (Img != null)
            {
                SetSprite(Key);
            }

        }
    }

    void SetSprite(string spriteKey)
    {

        temp_Sprite = GetSprite(spriteKey);
        if (temp_Sprite != null)
        {
            Img.sprite = temp_Sprite;
            // Resizes the RectTransform to the sprite's pixel size, so each swap can change
            // layout.
            Img.SetNativeSize();
        }
        else
        {
            // An unmatched name only logs; the previous sprite stays visible.
            Debug.LogError("--- 精灵图片不存在: go.name == " + gameObject.name + "  spriteKey == " + spriteKey);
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

        SetImage();
    }

    /// <summary>
    /// 得到sprite
    /// </summary>
    /// <returns>The sprite.</returns>
    /// <param name="texKey">Tex key.</param>
    private Sprite GetSprite(string texKey)
    {
        // Linear search by name; if names repeat, the first match wins. No match returns null.
        for (int i = 0; i < AllSpriteList.Count; i++)
        {
            if (AllSpriteList[i].name == texKey)
            {
                return AllSpriteList[i];
            }
        }
        return null;
    }
}
