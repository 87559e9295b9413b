/*
 * Shows a frames-per-second readout in red at the top center of the screen, recomputed about once
 * per second of real time.
 */
using UnityEngine;

public class FPSManager : MonoBehaviour
{
    private float m_UpdateShowDeltaTime = 1f;

    private float m_LastUpdateShowTime;

    private int m_FrameUpdate;

    private  float m_FPS;


    GUIStyle labelFont;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        m_LastUpdateShowTime = Time.realtimeSinceStartup;
        this.labelFont = new GUIStyle();
        this.labelFont.normal.textColor = new Color(1, 0, 0);
        this.labelFont.fontSize = 25;

    }

    // Update is called once per frame
    void Update()
    {
        ++m_FrameUpdate;
        // Frames divided by the actual real time elapsed, so 58 frames over 1.02 s give about
        // 56.9.
        if ((Time.realtimeSinceStartup - m_LastUpdateShowTime) >= m_UpdateShowDeltaTime)
        {
            m_FPS = m_FrameUpdate / (Time.realtimeSinceStartup - m_LastUpdateShowTime);
            m_FrameUpdate = 0;
            m_LastUpdateShowTime = Time.realtimeSinceStartup;
        }
    }

    void OnGUI()
    {
        GUI.Label(new Rect(Screen.width / 2, 0, 500, 500), "FPS: " + m_FPS, this.labelFont);
    }
}
