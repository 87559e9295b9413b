/*
 * Plays a frame animation on a UI Image by swapping in sprites taken by name from a SpriteAtlas.
 * Start gathers the frames, sets the frame interval and starts playback. Update then moves one
 * frame each time the gathered time reaches that interval, looping or stopping at the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.U2D;
using UnityEngine.UI;
/// <summary>
/// UGUI Sprite动画类
/// 动画图片集合
/// 帧率
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
    //图片集名字前缀
    public string NamePrefix = "";
    public bool Loop;
    public int Framerate = 60;
    public SpriteAtlas spriteAtlas;

    public bool SetNativeSize;
    private List<Sprite> m_SpriteList = new List<Sprite>();
    private Image m_Image;
    private Sprite m_Sprite;

    private int m_Index;
    private int m_TotalCount;

    private bool m_IsPlaying;

    private float m_NowTime;

    private float m_IntervalTime;

    public void Start()
    {
        RebuildSpriteList();

        // Framerate 60 gives about 0.0167 seconds per frame; Framerate 0 gives infinity, so no
        // frame is ever reached.
        m_IntervalTime = 1.0f / Framerate;

        ResetToBeginning();
    }

    private void RebuildSpriteList()
    {
        if (m_Image == null)
        {
            m_Image = GetComponent<Image>();
        }

        m_SpriteList.Clear();

        if (m_Image != null && spriteAtlas != null)
        {
            bool searching = true;

            int frameNumber = 0;

            while (searching)
            {
                // Names are the prefix plus a two-digit number below 10 and the plain number from
                // 10 up, so prefix walk looks up walk00 to walk09, then walk10.
                if (frameNumber < 10)
                {
                    m_Sprite = spriteAtlas.GetSprite(NamePrefix + "0"+ frameNumber);
                }
                else
                {
                    m_Sprite = spriteAtlas.GetSprite(NamePrefix + frameNumber);
                }
                
                if (m_Sprite == null)
                {
                    // A missing frame 0 is skipped so numbering may start at 1; the first missing
                    // frame after that ends the search.
                    if (frameNumber != 0)
                    {
                        searching = false;
                    }
                }
                else
                {
                    m_SpriteList.Add(m_Sprite);
                }
                frameNumber++;                
            }
            m_TotalCount = m_SpriteList.Count;
        }
    }

    /// <summary>
    /// 执行
    /// </summary>
    public void Update()
    {
        if (m_IsPlaying)
        {
            m_NowTime += Time.deltaTime;
            if (m_NowTime >= m_IntervalTime)
            {
                // Setting zero rather than subtracting the interval drops leftover time, so slow
                // frames make playback slower than Framerate.
                m_NowTime = 0;
                m_Index++;
                if (m_Index >= m_TotalCount)
                {
                    if (Loop)
                    {
                        m_Index = 0;
                    }
                    else
                    {
                        m_IsPlaying = false;
                    }
                }

                // Skipped after the last frame of a non-looping animation, so the final sprite
                // stays on screen.
                if (m_IsPlaying && m_TotalCount > 0)
                {
                    m_Image.sprite = m_SpriteList[m_Index];
                }
            }
        }
    }

    public void Play()
    {
        m_IsPlaying = true;
    }
    public void Pause()
    {
        m_IsPlaying = false;
    }

    public void ResetToBeginning()
    {
        m_Index = 0;
        m_NowTime = 0;
        // Playback restarts here, so Start plays the animation without a call to Play.
        m_IsPlaying = true;
        if (m_Image != null && m_SpriteList.Count > 0)
        {
            m_Image.sprite = m_SpriteList[m_Index];
            if (SetNativeSize)
            {
                m_Image.SetNativeSize();
            }
        }
    }
}
