/*
 * At Start, requests 1920x1080 fullscreen at 60 Hz, keeps the screen awake, copies the log flag,
 * initializes localization and starts the app; destroying it shuts the app down.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    public bool m_IsEnableLog = true;

	void Start()
    {
        Screen.SetResolution(1920, 1080, true, 60);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        AppConst.IsDebug = m_IsEnableLog;

        MILEFEN.LocalizationManager.Init();
        AppFacade.Instance.StartUp();
    }

    void OnDestroy()
    {
        AppFacade.Instance.ShutDown();
    }
}
