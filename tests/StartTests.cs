using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class StartTests
{
    // The player's start with no resource server: localisation, the 14 managers, ConfigInfo.json
    // (missing at first: the box's OK reads it again), the video step, then the version check
    // against the configured address fails and the loading UI shows the retry box (BootTests
    // follows its OK); each failure closes the network message.
    [Fact]
    public void Start_WithoutResourceServer_ShowsTheVersionFailureBox()
    {
        string url = "http://127.0.0.1:" + TestHost.FreePort();
        GameObject gameManager = TestHost.StartPlayer(url);
        Transform loading = GameObject.Find("UIRoot").transform.Find("UIAnchors/LoadingPanel");
        GameObject box = loading.Find("Hall_ShowMsgBoxPanel").gameObject, net = loading.Find("Hall_NetWorkMsgPanel").gameObject;
        string config = Application.streamingAssetsPath + "/ConfigInfo.json", json = File.ReadAllText(config);
        File.Delete(config);

        Assert.True(FrameLoop.RunUntil(() => gameManager.GetComponents<Manager>().Length == 14 && box.activeSelf, 20));
        Assert.Equal(MILEFEN.LocalizationManager.Get("Load_Res_Failed", "0"), box.transform.Find("Content/Content").GetComponent<TMP_Text>().text);
        Assert.False(net.activeSelf);
        File.WriteAllText(config, json);
        box.transform.Find("Content/Btn_OK").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

        Assert.True(FrameLoop.RunUntil(() => box.activeSelf, 20));
        Assert.False(net.activeSelf);
        Assert.Equal("1", AppFacade.Instance.GetManager<ConfigInfoManager>("ConfigInfoManager").AgentID_General.ToString());
        Assert.Equal(url, AppFacade.Instance.GetManager<ConfigInfoManager>("ConfigInfoManager").DownResUrl);
        Assert.Null(GameObject.Find("UIRoot").transform.Find("VideoPanel"));
        Assert.Equal(MILEFEN.LocalizationManager.Get("Load_ServerVersion_Failed", "0"), box.transform.Find("Content/Content").GetComponent<TMP_Text>().text);
        Assert.NotEqual("Load_ServerVersion_Failed", box.transform.Find("Content/Content").GetComponent<TMP_Text>().text);
    }
}
