/*
 * Persistent platform helper covering device queries, clipboard access, restart, the
 * Unity–JavaScript bridge for WebGL and loading of ConfigInfo.json. Awake stores the component in
 * the static Instance and keeps its object across scene loads, so other code can reach it once it
 * has woken. The config request goes through WebDataManager with the loading message raised around
 * it, and a failure offers to retry with the same callback.
 */
using UnityEngine;
using System;
using UnityEngine.Events;
using LitJson;
using System.IO;
using UnityEngine.Networking;
using System.Text;

/// <summary>
/// 设备平台相关功能
/// </summary>
public class PhoneManager : MonoBehaviour
{
    //-------------------------------
    //字段
    public static PhoneManager Instance;

    //-------------------------------
    //属性
    public WebGLMsgData webGLMsgData;


    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    //获取配置信息
    public void GetConfigInfoLocal(Action<string> cb)
    {
        //获取本地配置信息
        string configJson = PathDefine.StreamingAssetsPath() + "/ConfigInfo.json";
        // A loading message is shown before the request. A failed request closes it and offers to
        // ask again or quit, as the other start-up failures do.
        GlobalDispatcher.GetInstance().DispatchEvent("NetWork_Msg_Info_Open", new object[] { 80 });
        Singleton<AppFacade>.Instance.GetManager<WebDataManager>("WebDataManager").BeginRequestByGet(configJson, (handler) =>
        {
            GlobalDispatcher.GetInstance().DispatchEvent("NetWork_Msg_Info_Close");

            // The byte order mark is stripped before decoding so the text given to JsonMapper
            // begins at the JSON itself; cb then gets only the ConfigInfo member, converted with
            // ToString.
            byte[] bytes = GMUtil.RemoveBOM(handler.data);
            string config = Encoding.UTF8.GetString(bytes);
            config = JsonMapper.ToObject(config)["ConfigInfo"].ToString();
            cb.Invoke(config);
        }, () =>
        {
            GlobalDispatcher.GetInstance().DispatchEvent("NetWork_Msg_Info_Close");
            // Choosing retry calls GetConfigInfoLocal again with the same cb, reopening the
            // loading message, so the request repeats until it succeeds or the user quits.
            Singleton<AppFacade>.Instance.GetManager<AppViewManager>("AppViewManager").ShowMsgBox(MILEFEN.LocalizationManager.Get("Tips", "0"),
                MILEFEN.LocalizationManager.Get("Load_Res_Failed", "0"), () => GetConfigInfoLocal(cb), Application.Quit);
        }, 10);
    }

    public void GetConfigInfo(Action<string> callBack)
    {
        GetConfigInfoLocal(callBack);
    }

    public int GetApplicationVersion()
    {
        // Application.version must be a plain integer: "105" gives 105, while "1.0.5" makes
        // int.Parse throw.
        return int.Parse(Application.version);
    }


    public string GetDeviceUniqueIdentifier()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public string GetPhoneModel()
    {
        return SystemInfo.deviceModel;
    }

    //更新资源

    public void InstallApk(string apkPath)
    {
        Debuger.Log("安装apk");
    }



    //拷贝
    public void MyClipDataToClipboard(string texts)
    {
        GUIUtility.systemCopyBuffer = texts;
    }

    //获取剪贴板数据
    public string GetClipDataFormClipboard()
    {
        return GUIUtility.systemCopyBuffer;
    }

    public void RestartApplication()
    {
		Debuger.Log("--- 准备重新启动app,先保存数据");
		// Preferences are saved first because the process quits at the end of this method.
		PlayerPrefs.Save ();
		//进程名字
		string fileName = Application.dataPath + "/../" + Application.productName + ".exe";
		// The path expects the executable next to the data folder, as in a Windows standalone
		// build; if it is missing the app just quits without relaunching.
		if (File.Exists (fileName))
        {
			//打开一个新进程
			Application.OpenURL(fileName);
		}
		//关闭旧进程
		Application.Quit ();
    }

    public string MyGetCpuInfo()
    {
        return WebPage.MyGetCpuInfo();
    }

    public void MyUnityCallJs(string typeName, string value)
    {
        Application.ExternalCall(typeName, value);
	}

    //js调用unity，webgl相关方法
    public void JsCallUnity(string message)
    {
        Debuger.Log("-------  JsCallUnity:  " + message);
        JsonData jsonObj = JsonMapper.ToObject(message);
        string type = jsonObj["type"].ToString();                //请求类型
        // A message such as {"type":"Login","msg":{"id":1}} is dispatched as the event "Login"
        // with the single argument {"id":1}, since msg is serialized back to JSON text.
        string msg = JsonMapper.ToJson(jsonObj["msg"]);        //js发送数据
        GlobalDispatcher.GetInstance().DispatchEvent(type, new object[] { msg });
    }

    public string MyGetCurrentPlatform()
    {
        return WebPage.MyGetCurrentPlatform();
    }

    public string MyGetIsSupportPlayVideo()
    {
        return WebPage.MyGetIsSupportPlayVideo();
    }

    public void SetCaptureAllKeyboardInput(bool bol)
    {
    }

    string randomCharStr = "qwertyuiopasdfghjklzxcvbnm0123456789QWERTYUIOPASDFGHJKLZXCVBNM";
    /// <summary>
    /// 获取WebGL设备识别码
    /// 第一次生成识别码时，以浏览器时间戳+随机字符的方式生成，然后已识别码存入playerPrefs，以后直接读取使用
    /// </summary>
    /// <returns></returns>
    string GetWebGLMacCard()
    {
        string md5Card = PlayerPrefs.GetString("Key_WebGL_Mac_Card", "");
        // A new code is made only when nothing is stored yet: the timestamp plus six random
        // characters, MD5-hashed and lowercased, then saved so later calls return the same value.
        if (md5Card == "")
        {
            int timeStamp = GMUtil.GetCurrentTimeStamp();
            string str = GetWebGLMacCardRandomChar(6);
            md5Card = GMUtil.GetMD5FromString(timeStamp.ToString() + str).ToLower();
            PlayerPrefs.SetString("Key_WebGL_Mac_Card", md5Card);
        }
        return md5Card;
    }

    string GetWebGLMacCardRandomChar(int len)
    {
        string str = "";
        for (int i = 0; i < len; i++)
        {
            // Range with int arguments excludes the upper bound, so the index runs from 0 to 61
            // over the 62-character alphabet.
            int randomValue = UnityEngine.Random.Range(0, randomCharStr.Length);
            str += randomCharStr.Substring(randomValue, 1);
        }
        return str;
    }



}
