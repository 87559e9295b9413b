/*
 * Holds startup configuration. StartUp asks PhoneManager for a '|'-separated config string, and
 * its callback fills the download addresses, agent, channel and pack code before calling the
 * startup callback, so StartUp completes asynchronously. DecodeDataHot later adds game server,
 * broadcast and web service entries from a JSON text and picks the service URL by an index saved
 * in PlayerPrefs. A two-way dictionary translates between client and server game ids.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

public class ConfigInfoManager : Manager
{
    private Action m_CallBack;
    public List<string> DownResUrlLists = new List<string>();
    public string DownResUrl = "";
    public int AgentID_General = 1;
    public int ChannelID = 1;
    public string PackCode = "";
    public List<ServerAddressInfo> GameServerInfoList = new List<ServerAddressInfo>();
    public List<ServerAddressInfo> BroadcastServerInfoList = new List<ServerAddressInfo>();
    public List<string> WebRequestList = new List<string>();
    public string WEB_SERVICE_URL = "";
    public string AndroidIndependentCode = "0";

    public int AreaID;
    public ServerAddressInfo GameServerInfo;
    public ServerAddressInfo BroadcastServerInfo;

    private Dictionary<int, int> mGameIDDic = new Dictionary<int, int>();

    public override void StartUp(Action cb)
    {
        base.StartUp(cb);
        m_CallBack = cb;
        PhoneManager.Instance.GetConfigInfo(ConfigInfoBack);
    }

    public override void ShutDown(Action cb)
    {
        base.ShutDown(cb);
    }

    private void ConfigInfoBack(string configInfo)
    {
        // Field 0 is a path suffix that may be empty, field 1 is the agent id and must be present,
        // and fields 2 and 3 are optional. Each decrypted base address gets the suffix appended:
        // bases A and B with suffix res give A/res and B/res.
        string[] configInfoArray = configInfo.Split('|');
        string[] data = EncryptUtil.DecryptStringDES(GMUtil.BinaryToString(EncryDataDefine.ResDownAddress), EncryDataDefine.PlatformName).Split('|');

        for (int i = 0, length = data.Length; i < length; i++)
        {
            if(string.IsNullOrEmpty(configInfoArray[0]))
            {
                DownResUrlLists.Add(data[i]);
            }
            else
            {
                DownResUrlLists.Add(data[i] + "/" + configInfoArray[0]);
            }
        }
        int index = PlayerPrefs.GetInt("Key_CurrentIndex_ResDownload", 0);
        // A saved index beyond the list falls back to 0, so index 3 with two URLs selects the
        // first.
        index = (index >= DownResUrlLists.Count) ? 0 : index;
        DownResUrl = DownResUrlLists[index];

        AgentID_General = int.Parse(configInfoArray[1]);
        AppConst.WebPhoneZipName_Hall = "Phone_" + AgentID_General.ToString();
        if (configInfoArray.Length >= 3) {
            ChannelID = int.Parse(configInfoArray[2]);
        }
        if (configInfoArray.Length >= 4) {
            PackCode = configInfoArray[3];
        }
        ServerUtil.ServerCode = GMUtil.BinaryToString(EncryDataDefine.ContractCode);
        if (m_CallBack != null)
            m_CallBack();
    }

    public void DecodeDataHot(string text)
    {
        JsonData data = JsonMapper.ToObject(text);
        if (data.ContainsKey("ipadress"))
        {
            string ip = data["ipadress"]["ip"].ToString();
            int port = int.Parse(data["ipadress"]["port"].ToString());
            string websocket = data["ipadress"]["webSocket"].ToString();
            ServerAddressInfo addressInfo = GMUtil.ServerAddressParse(ip, port, websocket);
            this.ConfigInfoManager.GameServerInfoList.Add(addressInfo);
        }
        if (data.ContainsKey("broadcastaddress"))
        {
            string ip = data["broadcastaddress"]["ip"].ToString();
            int port = int.Parse(data["broadcastaddress"]["port"].ToString());
            string websocket = data["broadcastaddress"]["webSocket"].ToString();
            ServerAddressInfo addressInfo = GMUtil.ServerAddressParse(ip, port, websocket);
            this.ConfigInfoManager.BroadcastServerInfoList.Add(addressInfo);
        }
        if (data.ContainsKey("service"))
        {
            string url = data["service"]["url"].ToString();
            WebRequestList.Add(url);
            // The index is checked against the list as it stands after this add, so a saved index
            // 1 takes effect only once a second URL has been added.
            int index = PlayerPrefs.GetInt("Key_CurrentIndex_WEB_SERVICE_URL", 0);
            index = (index >= WebRequestList.Count) ? 0 : index;
            this.ConfigInfoManager.WEB_SERVICE_URL = WebRequestList[index];
        }
    }

    public void AddCSGameID(int clientID, int serverID)
    {
        // Zero ids are ignored, which matches GameIDChange using 0 for an unknown id. Both
        // directions are stored: after AddCSGameID(3, 1003), GameIDChange(3) is 1003 and
        // GameIDChange(1003) is 3.
        if (clientID == 0 || serverID == 0) return;
        mGameIDDic[clientID] = serverID;
        mGameIDDic[serverID] = clientID;
    }

    public int GameIDChange(int gameID)
    {
        int result = 0;
        // TryGetValue leaves result at 0 when the id is missing.
        mGameIDDic.TryGetValue(gameID, out result);
        return result;
    }
}
