/*
 * Drives the startup loading screen under UIRoot. It has three parts: a progress bar made of a
 * reversed slider and a row of dropping images, a message box with OK, Cancel and Close buttons,
 * and a network-wait panel. Awake finds each element by fixed path and subscribes handlers to
 * GlobalDispatcher events raised during download, extraction and preload. The download and extract
 * handlers set curProgressRatio and curProgressAdd, which SetLoadingSlider uses to map each phase
 * onto its share of the bar. Failure events open the message box with retry and quit actions. The
 * all-complete event unsubscribes and destroys the loading panel.
 */
using MILEFEN;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System;

public class AppViewManager : Manager
{
    private Transform m_Trans_UIRoot;
    private GameObject m_Go_LoadingPanel;
    private Transform m_Trans_VideoPanel;
    private GameObject m_Go_ShowMsgBoxPanel;
    private UnityEngine.UI.Image m_MsgBox_Title;
    private TMPro.TMP_Text m_MsgBox_Content;
    private UnityEngine.UI.Button m_MsgBox_Ok;
    private UnityEngine.UI.Button m_MsgBox_Cancle;
    private UnityEngine.UI.Button m_MsgBox_Close;
    /// <summary>
    /// Scratch position reused by ShowMsgBox to place the OK button; only x and y are ever
    /// assigned, so z stays 0.
    /// </summary>
    private Vector3 okBtnPos = Vector3.zero;
    private System.Action m_MsgBoxBack_Enter;
    private System.Action m_MsgBoxBack_Cancle;
    private GameObject m_Go_LoadingLoadPanel;
    private Slider m_Load_Slider;
    /// <summary>
    /// The loading images in the order of their names Loading_01 onward; m_LoadPoss holds each
    /// one's local position so that later moves change only y.
    /// </summary>
    private Transform[] m_LoadImgs;
    private Vector3[] m_LoadPoss;
    /// <summary>
    /// Number of loading images; Awake sizes both arrays with it and looks up that many children,
    /// so the panel needs a matching Loading_NN child for each.
    /// </summary>
    private int loadNum = 10;
    GameObject m_Go_NetWorkMsgPanel;
    private TMPro.TMP_Text m_MsgNet_NetMsg;
    /// <summary>
    /// Replaced by a localized string each time OnOpenNetWorkMsgPanel runs.
    /// </summary>
    private string m_NetWorkMsg = "Loading ...";

    /// <summary>
    /// Set by the first download, extract and preload events. IsHasLoadDown makes extraction take
    /// the 0.3 share after a download, and IsHasLoadPreload switches SetLoadingSlider to moving
    /// images.
    /// </summary>
    private bool IsHasLoadDown = false;
    private bool IsHasLoadExtract = false;
    private bool IsHasLoadPreload = false;
    /// <summary>
    /// Shares of the bar for download and extraction; they add up to 1, so a download followed by
    /// an extraction fills it exactly.
    /// </summary>
    private float progressRatio_1 = 0.7f;
    private float progressRatio_2 = 0.3f;
    /// <summary>
    /// SetLoadingSlider maps phase progress p to p * curProgressRatio + curProgressAdd; the
    /// defaults 1 and 0 leave p unchanged.
    /// </summary>
    private float curProgressRatio = 1f;
    private float curProgressAdd = 0;

    void Awake()
    {
        // Both arrays must exist before the lookup loop below fills them.
        m_LoadImgs = new Transform[loadNum];
        m_LoadPoss = new Vector3[loadNum];
       
        // GameObject.Find only sees active objects, so an active UIRoot must exist when Awake
        // runs, or the .transform access throws.
        m_Trans_UIRoot = GameObject.Find("UIRoot").transform;
        m_Trans_VideoPanel = m_Trans_UIRoot.Find("VideoPanel");

        Transform uiAnchors = m_Trans_UIRoot.Find("UIAnchors");
        m_Go_LoadingPanel = uiAnchors.Find("LoadingPanel").gameObject;
        m_Go_ShowMsgBoxPanel = m_Go_LoadingPanel.transform.Find("Hall_ShowMsgBoxPanel").gameObject;
        // Kept hidden until ShowMsgBox opens it.
        m_Go_ShowMsgBoxPanel.SetActive(false);
        m_MsgBox_Title = m_Go_ShowMsgBoxPanel.transform.Find("Content/Title").GetComponent<UnityEngine.UI.Image>();
        m_MsgBox_Content = m_Go_ShowMsgBoxPanel.transform.Find("Content/Content").GetComponent<TMPro.TMP_Text>();
        m_MsgBox_Ok = m_Go_ShowMsgBoxPanel.transform.Find("Content/Btn_OK").GetComponent<UnityEngine.UI.Button>();
        m_MsgBox_Cancle = m_Go_ShowMsgBoxPanel.transform.Find("Content/Btn_Cancle").GetComponent<UnityEngine.UI.Button>();
        m_MsgBox_Close = m_Go_ShowMsgBoxPanel.transform.Find("Content/Btn_Close").GetComponent<UnityEngine.UI.Button>();

        m_Go_LoadingLoadPanel = m_Go_LoadingPanel.transform.Find("LoadingLoadPanel").gameObject;
        m_Go_LoadingLoadPanel.SetActive(false);
        m_Load_Slider = m_Go_LoadingLoadPanel.transform.Find("Content/Loading_Slider").GetComponent<Slider>();
        m_Load_Slider.value = 0;

        for (int i = 1; i <= loadNum; i++)
        {
            Transform loadImg = null;
            // Pads single digits to two places, so i = 3 finds Loading_03 and i = 10 finds
            // Loading_10.
            if (i < 10)
            {
                loadImg = m_Go_LoadingLoadPanel.transform.Find("Content/Mask/Loading_0" + i.ToString());
            }
            else
            {
                loadImg = m_Go_LoadingLoadPanel.transform.Find("Content/Mask/Loading_" + i.ToString());
            }
            m_LoadImgs[i - 1] = loadImg;
            // The starting position from the scene is kept, so later moves overwrite only y.
            m_LoadPoss[i - 1] = loadImg.localPosition;
        }
        // With value 0, fullCount and partFill are 0, so image 1 lands at 42 and the first loop
        // resets the rest to 42: every image starts raised.
        SetNewLoadingImagePos(0);
        m_Go_NetWorkMsgPanel = m_Go_LoadingPanel.transform.Find("Hall_NetWorkMsgPanel").gameObject;
        m_Go_NetWorkMsgPanel.SetActive(false);
        m_MsgNet_NetMsg = m_Go_NetWorkMsgPanel.transform.Find("Content/NetMsg").GetComponent<TMPro.TMP_Text>();
        // Subscribing last ensures that every field the handlers use is already assigned.
        AddEvent();
    }

    /// <summary>
    /// Button listeners are attached only here; RemoveEvent detaches only the dispatcher listeners,
    /// and the buttons belong to m_Go_LoadingPanel, which OnLoadResAllComplete destroys.
    /// </summary>
    private void AddEvent()
    {
        m_MsgBox_Ok.onClick.AddListener(OnClickMsgBoxOK);
        m_MsgBox_Cancle.onClick.AddListener(OnClickMsgBoxCancle);
        m_MsgBox_Close.onClick.AddListener(OnClickMsgBoxClose);

        GlobalDispatcher.GetInstance().AddEventListener("DOWNLOAD_RES",OnDownloadRes);
        GlobalDispatcher.GetInstance().AddEventListener("DOWNLOAD_RES_COMPLETE", OnDownloadResComplete);
        GlobalDispatcher.GetInstance().AddEventListener("EXTRACT_RES", OnExtractFile);
        GlobalDispatcher.GetInstance().AddEventListener("EXTRACT_RES_COMPLETE", OnExtractFileComplete);
        GlobalDispatcher.GetInstance().AddEventListener("UPDATE_PROGRESS", OnUpdateProgress);
        GlobalDispatcher.GetInstance().AddEventListener("UPDATE_RES_ALL_COMPLETE", OnUpdateResAllComplete);
        GlobalDispatcher.GetInstance().AddEventListener("PRELOAD_RES_START", OnPreloadResStart);
        GlobalDispatcher.GetInstance().AddEventListener("PRELOAD_RES_SET_LOADING_INFO", OnPreloadResSetLoadingInfo);
        GlobalDispatcher.GetInstance().AddEventListener("PRELOAD_RES_COMPLETE", OnPreloadResComplete);
        GlobalDispatcher.GetInstance().AddEventListener("LOAD_RES_ALL_COMPLETE", OnLoadResAllComplete);

        GlobalDispatcher.GetInstance().AddEventListener("Load_Res_Failed_To_Reload", OnLoadResFailedToReload);
        GlobalDispatcher.GetInstance().AddEventListener("Load_ServerVersion_Failed", OnLoadServerVersionFailed);
        GlobalDispatcher.GetInstance().AddEventListener("Down_Res_ServerPackage_Failed", OnDownResServerPackageFailed);
        GlobalDispatcher.GetInstance().AddEventListener("Extract_LocalPackage_Failed", OnExtractLocalPackageFailed);
        GlobalDispatcher.GetInstance().AddEventListener("Down_Res_IncrementRes_Failed", OnDownResIncrementResFailed);
        GlobalDispatcher.GetInstance().AddEventListener("Down_Res_DownloadWebRes_Failed", OnDownResWebCacheResFailed);
        GlobalDispatcher.GetInstance().AddEventListener("DecodeUpdateVersion_Failed", OnDecodeUpdateVersionFailed);


        GlobalDispatcher.GetInstance().AddEventListener("NetWork_Msg_Info_Open", OnOpenNetWorkMsgPanel);
        GlobalDispatcher.GetInstance().AddEventListener("NetWork_Msg_Info_Close", OnCloseNetWorkMsgPanel);
    }

    /// <summary>
    /// Runs from both OnLoadResAllComplete and OnDestroy and mirrors each dispatcher registration
    /// in AddEvent, so an event added there needs its removal added here.
    /// </summary>
    private void RemoveEvent()
    {
        GlobalDispatcher.GetInstance().RemoveEventListener("DOWNLOAD_RES", OnDownloadRes);
        GlobalDispatcher.GetInstance().RemoveEventListener("DOWNLOAD_RES_COMPLETE", OnDownloadResComplete);
        GlobalDispatcher.GetInstance().RemoveEventListener("EXTRACT_RES", OnExtractFile);
        GlobalDispatcher.GetInstance().RemoveEventListener("EXTRACT_RES_COMPLETE", OnExtractFileComplete);
        GlobalDispatcher.GetInstance().RemoveEventListener("UPDATE_PROGRESS", OnUpdateProgress);
        GlobalDispatcher.GetInstance().RemoveEventListener("UPDATE_RES_ALL_COMPLETE", OnUpdateResAllComplete);
        GlobalDispatcher.GetInstance().RemoveEventListener("PRELOAD_RES_START", OnPreloadResStart);
        GlobalDispatcher.GetInstance().RemoveEventListener("PRELOAD_RES_SET_LOADING_INFO", OnPreloadResSetLoadingInfo);
        GlobalDispatcher.GetInstance().RemoveEventListener("PRELOAD_RES_COMPLETE", OnPreloadResComplete);
        GlobalDispatcher.GetInstance().RemoveEventListener("LOAD_RES_ALL_COMPLETE", OnLoadResAllComplete);

        GlobalDispatcher.GetInstance().RemoveEventListener("Load_Res_Failed_To_Reload", OnLoadResFailedToReload);
        GlobalDispatcher.GetInstance().RemoveEventListener("Load_ServerVersion_Failed", OnLoadServerVersionFailed);
        GlobalDispatcher.GetInstance().RemoveEventListener("Down_Res_ServerPackage_Failed", OnDownResServerPackageFailed);
        GlobalDispatcher.GetInstance().RemoveEventListener("Extract_LocalPackage_Failed", OnExtractLocalPackageFailed);
        GlobalDispatcher.GetInstance().RemoveEventListener("Down_Res_IncrementRes_Failed", OnDownResIncrementResFailed);
        GlobalDispatcher.GetInstance().RemoveEventListener("Down_Res_DownloadWebRes_Failed", OnDownResWebCacheResFailed);
        GlobalDispatcher.GetInstance().RemoveEventListener("DecodeUpdateVersion_Failed", OnDecodeUpdateVersionFailed);

        GlobalDispatcher.GetInstance().RemoveEventListener("NetWork_Msg_Info_Open", OnOpenNetWorkMsgPanel);
        GlobalDispatcher.GetInstance().RemoveEventListener("NetWork_Msg_Info_Close", OnCloseNetWorkMsgPanel);
    }

    //显示加载进度界面，并更新加载进度（进度值范围为0到1）
    public void ShowLoadingLoadPanel(string info, float value = 0)
    {
        // Out-of-range input is clamped: -0.2 becomes 0 and 1.5 becomes 1.
        if(value <= 0)
        {
            value = 0;
        }else if (value >= 1)
        {
            value = 1;
        }
        SetNewLoadingImagePos(value);
        // The slider runs backward: progress 0.25 leaves it at 0.75, and full progress sets it to
        // 0.
        m_Load_Slider.value = 1f - value;
        if (!(m_Go_LoadingLoadPanel.activeSelf)) m_Go_LoadingLoadPanel.SetActive(true);
    }

    //显示加载进度界面
    public void SetLoadingInfo(string info)
    {
        if (!(m_Go_LoadingLoadPanel.activeSelf)) m_Go_LoadingLoadPanel.SetActive(true);
    }

    //设置加载进度
    public void SetLoadingSlider(float value)
    {
        if (value <= 0)
        {
            value = 0;
        }
        else if (value >= 1)
        {
            value = 1;
        }
        // Once preload has started, progress drives only the images and the slider keeps its last
        // value; the phase mapping below is skipped.
        if (IsHasLoadPreload)
        {
            SetNewLoadingImagePos(value);
            return;
        }
       
        // Maps one phase onto its share of the bar. An extraction after a download has ratio 0.3
        // and offset 0.7, so progress 0.5 gives 0.85 and the slider shows 0.15. A download without
        // preload has ratio 0.7 and offset 0, so 0.5 gives 0.35.
        value = value * curProgressRatio + curProgressAdd;

        m_Load_Slider.value = 1f - value;
    }

    private float fullCount;
    private float partFill;
    /// <summary>
    /// Local y of an image that has not dropped yet.
    /// </summary>
    float start_Y = 42;

    /// <summary>
    /// Moves the loading images to show progress: the first fullCount images drop to y 0, the
    /// next one drops partway by the fraction partFill, and the rest stay at start_Y. Example with
    /// 10 images and value 0.35: fullCount = 3 and partFill = 0.5, so images 1 to 3 sit at 0,
    /// image 4 sits at 21, and images 5 to 10 sit at 42.
    /// </summary>
    private void SetNewLoadingImagePos(float value)
    {
        fullCount = Mathf.Floor(value * loadNum);
        partFill = value * loadNum - fullCount;
        for (int i = 1; i <= m_LoadImgs.Length; i++)
        {
            // Images past the partly dropped one are pushed back up first, so a call with a lower
            // value than the previous one raises them again.
            if (i > fullCount + 1)
            {
                m_LoadPoss[i - 1].y = start_Y;
                m_LoadImgs[i - 1].localPosition = m_LoadPoss[i - 1];
            }
        }
        for (int i = 1; i <= m_LoadImgs.Length; i++)
        {
            if (i <= fullCount)
            {
                m_LoadPoss[i - 1].y = 0;
                m_LoadImgs[i - 1].localPosition = m_LoadPoss[i - 1];
            }
            else
            {
                // At value 1, fullCount equals the image count, so this branch is never reached
                // and every image sits at 0.
                m_LoadPoss[i - 1].y = start_Y * (1 - partFill);
                m_LoadImgs[i - 1].localPosition = m_LoadPoss[i - 1];
                break;
            }
        }
    }

    //隐藏加载进度界面
    public void HideLoadingLoadPanel()
    {
        m_Go_LoadingLoadPanel.SetActive(false);
    }

    //显示信息提示框
    public void ShowMsgBox(string title, string content, System.Action actionYes, System.Action actionNo,bool IsUseClose = false)
    {
        // Both callbacks are replaced on every call, so only the latest box's actions fire.
        m_MsgBoxBack_Enter = null;
        m_MsgBoxBack_Cancle = null;
        m_MsgBox_Content.text = content;
        m_MsgBoxBack_Enter = actionYes;
        m_MsgBoxBack_Cancle = actionNo;
        // With no cancel action, the Cancel button is hidden and OK moves to x 0 at Cancel's
        // height. Otherwise OK mirrors Cancel across the centre: Cancel at x 150 puts OK at x
        // -150.
        if (m_MsgBoxBack_Cancle == null)
        {
            m_MsgBox_Cancle.gameObject.SetActive(false);
            okBtnPos.x = 0;
            okBtnPos.y = m_MsgBox_Cancle.transform.localPosition.y;
            m_MsgBox_Ok.transform.localPosition = okBtnPos;
        }
        else
        {
            m_MsgBox_Cancle.gameObject.SetActive(true);
            okBtnPos.x = -m_MsgBox_Cancle.transform.localPosition.x;
            okBtnPos.y = m_MsgBox_Cancle.transform.localPosition.y;
            m_MsgBox_Ok.transform.localPosition = okBtnPos;
        }
        // Every caller in this class passes false, so the Close button stays hidden for them.
        m_MsgBox_Close.gameObject.SetActive(IsUseClose);
        m_Go_ShowMsgBoxPanel.SetActive(true);
    }

    private void HideMsgBox()
    {
        m_Go_ShowMsgBoxPanel.SetActive(false);
    }

    private void OnClickMsgBoxOK()
    {
        // The callback runs before the box is hidden, so a box that the callback opens
        // synchronously is hidden right after by HideMsgBox.
        if(m_MsgBoxBack_Enter != null) m_MsgBoxBack_Enter();
        HideMsgBox();
    }

    private void OnClickMsgBoxCancle()
    {
        if (m_MsgBoxBack_Cancle != null) m_MsgBoxBack_Cancle();
        HideMsgBox();
    }

    private void OnClickMsgBoxClose()
    {
        // Closes the box without running either action.
        HideMsgBox();
    }

    //显示网络消息提示框提示框
    public void ShowNetWorkMsgPanel(string info)
    {
        m_MsgNet_NetMsg.text = info;
        m_Go_NetWorkMsgPanel.SetActive(true);
    }

    //隐藏网络消息提示框提示框
    public void HideNetWorkMsgPanel()
    {
        m_Go_NetWorkMsgPanel.SetActive(false);
    }

    private void OnDownloadRes(EventContext context)
    {
        // m_data[0] goes through ToString and int.Parse, while m_data[1] is unboxed and must be a
        // bool.
        if (context == null || context.m_data == null) return;
        int gameID = int.Parse(context.m_data[0].ToString());
        bool isHasPreload = (bool)context.m_data[1];
        // When the flag is true the download maps onto the whole bar; otherwise it maps onto the
        // first 0.7, leaving 0.3 for extraction.
        if(isHasPreload)
        {
            curProgressRatio = 1;
        }
        else
        {
            curProgressRatio = progressRatio_1;
        }
        IsHasLoadDown = true;
        // Opening at 0 sets the reversed slider to full and raises every image.
        AppViewManager.ShowLoadingLoadPanel(LocalizationManager.Get("Download_Res", "0"), 0);
    }

    private void OnDownloadResComplete(EventContext context)
    {
        AppViewManager.SetLoadingInfo(LocalizationManager.Get("Download_Res_Complete", "0"));
        // Later progress is offset by 0.7, so extraction continues from where the download share
        // ends.
        curProgressAdd = progressRatio_1;
    }

    private void OnExtractFile(EventContext context)
    {
        IsHasLoadExtract = true;
        // Extraction takes the last 0.3 after a download, or the whole bar when nothing was
        // downloaded; in that second case curProgressAdd stays 0 unless a download-complete event
        // came earlier.
        if (IsHasLoadDown)
        {
            curProgressRatio = progressRatio_2;
        }
        else
        {
            curProgressRatio = 1;
        }
        AppViewManager.SetLoadingInfo(LocalizationManager.Get("Extract_Res", "0"));
    }

    private void OnExtractFileComplete(EventContext context)
    {
        AppViewManager.SetLoadingInfo(LocalizationManager.Get("Extract_Res_Complete", "0"));
    }

    private void OnUpdateProgress(EventContext context)
    {
        if (context == null || context.m_data == null) return;
        // SetLoadingSlider clamps this value, so the sender is expected to report progress between
        // 0 and 1.
        float progressValue = float.Parse(context.m_data[0].ToString());
        int allNeedDownCount = int.Parse(context.m_data[1].ToString());
        AppViewManager.SetLoadingSlider(progressValue);
    }

    private void OnUpdateResAllComplete(EventContext context)
    {
        if (context == null || context.m_data == null) return;
        // The direct (int) cast, used here and in the failure handlers below, needs a boxed int; a
        // long or a string in m_data throws InvalidCastException.
        int gameId = (int)context.m_data[0];
    }

    private void OnPreloadResStart(EventContext context)
    {
        if (context == null || context.m_data == null) return;
        // Nothing in this class resets this flag, so every later SetLoadingSlider call moves
        // images instead of the slider.
        IsHasLoadPreload = true;
        int gameID = int.Parse(context.m_data[0].ToString());
        string info = context.m_data[1].ToString();
        AppViewManager.SetLoadingInfo(info);
    }

    private void OnPreloadResSetLoadingInfo(EventContext context)
    {
        if (context == null || context.m_data == null) return;
        int gameID = int.Parse(context.m_data[0].ToString());
        string info = context.m_data[1].ToString();
        AppViewManager.SetLoadingInfo(info);
    }

    private void OnPreloadResComplete(EventContext context)
    {
        if (context == null || context.m_data == null) return;
        int gameID = int.Parse(context.m_data[0].ToString());
        string info = context.m_data[1].ToString();
        // Value 1 drops every image and sets the slider to 0.
        AppViewManager.ShowLoadingLoadPanel(info,1);
    }

    private void OnLoadResFailedToReload(EventContext context)
    {
        if (context == null || context.m_data == null) return;
        int gameID = (int)context.m_data[0];
        string assetsName = context.m_data[1].ToString();
        string title = LocalizationManager.Get("Tips", "0");
        string content = LocalizationManager.Get("Load_Res_Failed", "0")+ ":" + "\n" + assetsName;
        // The lambdas capture gameID, so a retry targets the game that failed; No quits the
        // application.
        Action actionYes = () => ResourceManager.ReLoadAssets(gameID);
        Action actionNo = ()=> Application.Quit();
        ShowMsgBox(title, content, actionYes, actionNo,false);
    }

    private void OnLoadServerVersionFailed(EventContext context)
    {
        if (context == null || context.m_data == null) return;
        // The startup video is destroyed for any failure type, including values other than 1 and
        // 2, which show no box.
        StartVideoManager.DestroyVideo();
        int gameID = (int)context.m_data[0];
        int failedType = (int)context.m_data[1];
        // Both types retry the same way; they differ in the message key and in which cancel method
        // runs.
        if(failedType == 1)
        {
            string title = LocalizationManager.Get("Tips", "0");
            string content = LocalizationManager.Get("Load_ServerVersion_Failed", "0");
            Action actionYes = () => VersionUpdateManager.ReGetServerVersionInfo(gameID);
            Action actionNo = () => VersionUpdateManager.CancelGetServerVersionInfo1();
            ShowMsgBox(title, content, actionYes, actionNo,false);
        }else if(failedType == 2)
        {
            string title = LocalizationManager.Get("Tips", "0");
            string content = LocalizationManager.Get("Load_ServerVersion_Failed2", "0");
            Action actionYes = () => VersionUpdateManager.ReGetServerVersionInfo(gameID);
            Action actionNo = () => VersionUpdateManager.CancelGetServerVersionInfo2();
            ShowMsgBox(title, content, actionYes, actionNo,false);
        }
    }

    private void OnDownResServerPackageFailed(EventContext context)
    {       
        if (context == null || context.m_data == null) return;
        int gameID = (int)context.m_data[0];
        // isServerRes is passed on unchanged to the restart call.
        bool isServerRes = (bool)context.m_data[1];
        int downIndex = (int)context.m_data[2];
        string title = LocalizationManager.Get("Tips", "0");
        string content = LocalizationManager.Get("Down_Res_ServerPackage_Failed", "0");
        Action actionYes = () => VersionUpdateManager.ReStartCheckServerPackageVersion(gameID, isServerRes);
        Action actionNo = () => Application.Quit();
        ShowMsgBox(title, content, actionYes, actionNo,false);
    }

    private void OnExtractLocalPackageFailed(EventContext context)
    {
        if (context == null || context.m_data == null) return;
        int gameID = (int)context.m_data[0];
        string title = LocalizationManager.Get("Tips", "0");
        string content = LocalizationManager.Get("Extract_LocalPackage_Failed", "0");
        Action actionYes = () => VersionUpdateManager.ReStartExtractResPackage(gameID);
        Action actionNo = () => Application.Quit();
        ShowMsgBox(title, content, actionYes, actionNo,false);
    }

    private void OnDownResIncrementResFailed(EventContext context)
    {
        if (context == null || context.m_data == null) return;
        int gameID = (int)context.m_data[0];
        int index = (int)context.m_data[1];
        string title = LocalizationManager.Get("Tips", "0");
        string content = LocalizationManager.Get("Down_Res_IncrementRes_Failed", "0");
        Action actionYes = () => VersionUpdateManager.ReStartCheckServerVersion(gameID);
        Action actionNo = () => Application.Quit();
        ShowMsgBox(title, content, actionYes, actionNo,false);
    }

    private void OnDownResWebCacheResFailed(EventContext context)
    {
        if (context == null || context.m_data == null) return;
        int gameID = (int)context.m_data[0];
        string title = LocalizationManager.Get("Tips", "0");
        // The message key differs from the event name: Down_Res_DownloadWebRes_Failed shows the
        // Down_Res_WebCacheRes_Failed text.
        string content = LocalizationManager.Get("Down_Res_WebCacheRes_Failed", "0");
        Action actionYes = () => VersionUpdateManager.ReStartCheckWebGLServerVersion(gameID);
        Action actionNo = () => Application.Quit();
        ShowMsgBox(title, content, actionYes, actionNo, false);
    }

    private void OnDecodeUpdateVersionFailed(EventContext context)
    {
        if (context == null || context.m_data == null) return;
        int gameID = (int)context.m_data[0];
        string title = LocalizationManager.Get("Tips", "0");
        string content = LocalizationManager.Get("DecodeUpdateVersion_Failed", "0");
        Action actionYes = ()=> Application.Quit();
        // With no cancel action, ShowMsgBox shows only a centred OK button, and OK quits, so this
        // box offers no way to continue.
        Action actionNo = null;
        ShowMsgBox(title, content, actionYes, actionNo,false);
    }

    public void OnOpenNetWorkMsgPanel(EventContext context)
    {
        if (context == null || context.m_data == null) return;
        int stype = (int)context.m_data[0];
        // The text comes from the same localization key whatever stype holds.
        m_NetWorkMsg = LocalizationManager.Get("NetWork_Msg_Loading", "0");
        ShowNetWorkMsgPanel(m_NetWorkMsg);
    }

    public void OnCloseNetWorkMsgPanel()
    {
        HideNetWorkMsgPanel();
    }

    /// <summary>
    /// Registered for LOAD_RES_ALL_COMPLETE. Destroying m_Go_LoadingPanel also removes the message
    /// box, network panel and loading bar that Awake found under it, so their methods must not be
    /// called afterwards.
    /// </summary>
    public void OnLoadResAllComplete()
    {
        Debuger.Log("----- 所有资源加载完成");
        HideLoadingLoadPanel();
        RemoveEvent();
        GameObject.Destroy(m_Go_LoadingPanel);
    }

    public Transform GetVideoPanel()
    {
        // VideoPanel sits under UIRoot, not under the loading panel, so it survives
        // OnLoadResAllComplete.
        return m_Trans_VideoPanel;
    }

    void OnDestroy()
    {
        // Detaches the dispatcher listeners in case the manager is destroyed before loading
        // completes.
        RemoveEvent();
    }
}
