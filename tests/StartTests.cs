using TMPro;
using UnityEngine;
using Xunit;

public class StartTests
{
    // The player's start with no resource server: localisation, the 14 managers, ConfigInfo.json,
    // the video step, then the version check against the configured address fails and the loading
    // UI shows the retry box (BootTests follows its OK).
    [Fact]
    public void Start_WithoutResourceServer_ShowsTheVersionFailureBox()
    {
        string url = "http://127.0.0.1:" + TestHost.FreePort();
        GameObject gameManager = TestHost.StartPlayer(url);
        GameObject box = GameObject.Find("UIRoot").transform.Find("UIAnchors/LoadingPanel/Hall_ShowMsgBoxPanel").gameObject;

        Assert.True(FrameLoop.RunUntil(() => gameManager.GetComponents<Manager>().Length == 14 && box.activeSelf, 20));
        Assert.Equal("1", AppFacade.Instance.GetManager<ConfigInfoManager>("ConfigInfoManager").AgentID_General.ToString());
        Assert.Equal(url, AppFacade.Instance.GetManager<ConfigInfoManager>("ConfigInfoManager").DownResUrl);
        Assert.Null(GameObject.Find("UIRoot").transform.Find("VideoPanel"));
        Assert.Equal(MILEFEN.LocalizationManager.Get("Load_ServerVersion_Failed", "0"), box.transform.Find("Content/Content").GetComponent<TMP_Text>().text);
        Assert.NotEqual("Load_ServerVersion_Failed", box.transform.Find("Content/Content").GetComponent<TMP_Text>().text);
    }
}
