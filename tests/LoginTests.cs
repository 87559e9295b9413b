/*
 * Runs the client's game-server login, message framing and broadcast connection against GameServer
 * instances started in this process. Each test calls Serve for its servers and then Start, which
 * builds fresh managers, feeds each server's address to ConfigInfoManager and starts
 * ServerManager. The test then drives BeginLogin or a send and waits on the frame loop until a
 * server records a packet or the client raises an event. Events land in m_Events in the order
 * raised, where Count and Last read them. Dispose shuts the manager down, stops every server and
 * turns WebSocket use off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using StandInServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Game-server login and messages, and the broadcast server, against the stand-in GameServer run
/// in-process on 127.0.0.1. Addresses reach the client through ConfigInfoManager.DecodeDataHot.
/// </summary>
public class LoginTests : IDisposable
{
    /// <summary>
    /// Holds every server that Serve starts, so Dispose can stop each one.
    /// </summary>
    readonly List<GameServer> m_Servers = new List<GameServer>();
    readonly List<KeyValuePair<string, object[]>> m_Events = new List<KeyValuePair<string, object[]>>();
    ServerManager m_Server;

    GameServer Serve(params string[] accounts)
    {
        // Accounts come as name=password pairs. With none, the server gets null, and the WebSocket
        // test shows it then accepts any password equal to the name.
        var server = new GameServer(accounts.Length == 0 ? null : accounts.ToDictionary(a => a.Split('=')[0], a => a.Split('=')[1])) { Log = s => { } };
        // Port 0 lets the system pick; the tests read the chosen one back from Port.
        server.Start(0);
        m_Servers.Add(server);
        return server;
    }

    static string Address(string section, int port)
    {
        // Builds one data_hot section whose port and ws URL name the same server, so both
        // transports reach it.
        return "{\"" + section + "\":{\"ip\":\"127.0.0.1\",\"port\":" + port + ",\"webSocket\":\"ws://127.0.0.1:" + port + "/\"}}";
    }

    /// <summary>Fresh state (webGL: the player's WebGL mode, hosted by the page), the config and
    /// server managers, one data_hot entry per game port and broadcast port, and a record of the
    /// events the login path raises.</summary>
    ServerManager Start(bool webGL, int[] gamePorts, params int[] broadcastPorts)
    {
        TestHost.NewDataFolder();
        if (webGL) Player.UseWebPage(null);
        new GameObject("GameManager").AddComponent<PhoneManager>();
        ConfigInfoManager config = AppFacade.Instance.AddManager<ConfigInfoManager>("ConfigInfoManager");
        // Addresses are tried in the order added here, which the refused-address test relies on.
        foreach (int port in gamePorts) config.DecodeDataHot(Address("ipadress", port));
        foreach (int port in broadcastPorts) config.DecodeDataHot(Address("broadcastaddress", port));
        foreach (string name in new[] { "LOGIN_SUCCESS", "LOGIN_FAIL", "CSTOLUA_ConnectingServer", "CSTOLUA_ConnectServerSuccess",
            "HallNetDispatchData", "GameNetDispatchData", "ConentBroadcastSuccess" })
            GlobalDispatcher.GetInstance().AddEventListener(name, c => m_Events.Add(new KeyValuePair<string, object[]>(c.m_type, c.m_data)));
        m_Server = AppFacade.Instance.AddManager<ServerManager>("ServerManager");
        // The listeners are already in place, so events raised from StartUp onward are captured.
        m_Server.StartUp(null);
        return m_Server;
    }

    int Count(string name) { return m_Events.Count(e => e.Key == name); }
    object[] Last(string name) { return m_Events.Last(e => e.Key == name).Value; }

    bool Login(string account, string password)
    {
        // Summing both outcomes first makes the wait end on this call's answer, not an earlier
        // one.
        int before = Count("LOGIN_SUCCESS") + Count("LOGIN_FAIL");
        m_Server.BeginLogin(E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_NORMAL, account, password, "nick");
        Assert.True(FrameLoop.RunUntil(() => Count("LOGIN_SUCCESS") + Count("LOGIN_FAIL") > before, 10));
        // The newest LOGIN_ event is this call's answer, since the wait saw the total grow.
        return m_Events.Last(e => e.Key.StartsWith("LOGIN_")).Key == "LOGIN_SUCCESS";
    }

    static Packet Await(GameServer server, Func<Packet, bool> match)
    {
        Packet found = null;
        // LastOrDefault takes the newest match, so after repeated sends with one id the latest
        // packet is returned.
        Assert.True(FrameLoop.RunUntil(() => (found = server.Received.LastOrDefault(match)) != null, 10));
        return found;
    }

    public void Dispose()
    {
        if (m_Server != null) m_Server.ShutDown(null);
        foreach (GameServer server in m_Servers) server.Stop();
        // The flag is static, so it is cleared for the tests that follow.
        AppConst.IsUseWebSocket = false;
    }

    [Fact]
    public void BeginLogin_RefusedThenAccepted_KeepsUinAndLoginStateForLaterPackets()
    {
        GameServer server = Serve("alice=secret");
        Start(false, new[] { server.Port });

        Assert.False(Login("alice", "wrong"));
        // The fail event carries the server's result code as a short, and a failed login saves no
        // login state.
        Assert.Equal((short)GameServer.ResultWrongPassword, Last("LOGIN_FAIL")[0]);
        Assert.Equal("", PlayerPrefs.GetString("loginstate"));

        Assert.True(Login("alice", "secret"));
        // Each attempt opens its own connection, hence two of each connection event and two login
        // messages at the server.
        Assert.Equal(2, Count("CSTOLUA_ConnectingServer"));
        Assert.Equal(2, Count("CSTOLUA_ConnectServerSuccess"));
        // A short extra run lets any further login packet land before the server's count is read.
        FrameLoop.RunUntil(() => false, 0.1f);
        Assert.Equal(2, server.Received.Count(p => p.MsgID == GameServer.LoginMsgId));

        m_Server.gameClient.SendData(new byte[] { 1 }, 1, 1234, 5, 0);
        Packet later = Await(server, p => p.MsgID == 1234);
        // Later packets carry the uin 10001 and a login state that is not all zero, and that
        // state's text equals the saved loginstate pref.
        Assert.Equal(10001u, later.Uin);
        Assert.NotEqual(new byte[16], later.LoginState);
        Assert.Equal(Packet.StateText(later.LoginState), PlayerPrefs.GetString("loginstate"));
    }

    // The player's WebGL mode logs in over WebSocket.
    [Fact]
    public void BeginLogin_OverWebSocket_RefusedThenAccepted()
    {
        GameServer server = Serve();
        Start(true, new[] { server.Port });

        Assert.False(Login("bob", "wrong"));
        Assert.True(Login("bob", "bob"));
        Assert.Equal(2, Count("CSTOLUA_ConnectServerSuccess"));
        // Every recorded packet, both logins included, came over WebSocket.
        Assert.True(server.Received.All(p => p.WebSocket));
        Assert.NotEqual("", PlayerPrefs.GetString("loginstate"));

        // A reconnect straight over an open socket: the old socket's reply (in two frames) is not
        // mixed into the new socket's stream.
        server.Split = true;
        byte[] body = Encoding.UTF8.GetBytes("this reply comes back in two frames");
        m_Server.gameClient.SendData(body, body.Length, 1236, 5, 1);
        // Reconnecting while the 1236 reply is still arriving replaces the socket; the wait is for
        // the third success event.
        m_Server.gameClient.Connect(LuaHelperUtil.GetConfigInfoManager().GameServerInfo);
        Assert.True(FrameLoop.RunUntil(() => Count("CSTOLUA_ConnectServerSuccess") == 3, 10));
        m_Server.gameClient.SendData(body, body.Length, 1237, 5, 1);
        Assert.True(FrameLoop.RunUntil(() => Count("HallNetDispatchData") > 2 && body.SequenceEqual((byte[])Last("HallNetDispatchData")[1]), 10));
        // Only the 1237 echo may follow the new connection, and no event for 1236 may be
        // dispatched from the old socket.
        Assert.DoesNotContain(m_Events, e => e.Key == "HallNetDispatchData" && (int)e.Value[0] == 1236);
    }

    [Fact]
    public void ConnectGameServer_AfterARefusedAddress_GoesToTheNextAndKeepsItsIndex()
    {
        GameServer server = Serve();
        // Nothing listens on the first free port, so the first connection is refused.
        Start(false, new[] { TestHost.FreePort(), server.Port });

        m_Server.BeginLogin(E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_NORMAL, "carol", "carol", "");
        // After a 0.3 run, the refused attempt has neither connected nor moved the saved index off
        // 0.
        FrameLoop.RunUntil(() => false, 0.3f);
        Assert.Equal(0, Count("CSTOLUA_ConnectServerSuccess"));
        Assert.Equal(0, PlayerPrefs.GetInt("Key_CurrentIndex_GameServer", 0));

        // The next call goes on to the second address, logs in there and saves index 1.
        m_Server.ConnectGameServer();
        Assert.True(FrameLoop.RunUntil(() => Count("LOGIN_SUCCESS") == 1, 10));
        Assert.Equal(1, PlayerPrefs.GetInt("Key_CurrentIndex_GameServer", 0));
    }

    [Fact]
    public void Messages_ReachTheServerWithTheirHeads_AndRepliesAreSplitIntoPackets()
    {
        GameServer server = Serve();
        Start(false, new[] { server.Port });
        // Registers the id pairing that the game and platform sends below rely on.
        AppFacade.Instance.GetManager<ConfigInfoManager>("ConfigInfoManager").AddCSGameID(3, 30);
        Assert.True(Login("dave", "dave"));
        byte[] body = Encoding.UTF8.GetBytes("hello");

        m_Server.gameClient.SendData(body, body.Length, 1234, 5, 1);
        Packet hall = Await(server, p => p.MsgID == 1234);
        // Hall sends keep their body and arrive with type 1 and destination 5, which are
        // SendData's last two arguments.
        Assert.Equal(new object[] { (ushort)1, (ushort)5, "hello" }, new object[] { hall.MsgType, hall.DstFE, Encoding.UTF8.GetString(hall.Body) });
        Assert.True(FrameLoop.RunUntil(() => Count("HallNetDispatchData") == 2, 10)); // the login reply, then the echo
        Assert.Equal(1234, Last("HallNetDispatchData")[0]);
        Assert.Equal(body, Last("HallNetDispatchData")[1]);

        m_Server.gameClient.SendGameData(body, body.Length, 100, 7, 30, 2, 4);
        Packet game = Await(server, p => p.MsgID == 3010);
        Assert.Equal(new[] { 0, 30, 2, 4 }, new int[] { game.MsgType, game.DstFE, game.SrcID, game.DstID });
        Assert.True(FrameLoop.RunUntil(() => Count("GameNetDispatchData") == 1, 10));
        var head = (NetMessageHead)Last("GameNetDispatchData")[0];
        // dwMessageSize is 24 + 5, a 24-byte head plus the five-byte body. The main and assistant
        // ids are the 100 and 7 given to SendGameData.
        Assert.Equal(new uint[] { 24 + 5, 100, 7 }, new[] { head.dwMessageSize, head.dwMainID, head.dwAssistantID });
        Assert.Equal(body, Last("GameNetDispatchData")[1]);

        m_Server.gameClient.SendPlatformGameData(body, body.Length, 3001, 30, 0, 6, 9);
        Packet platform = Await(server, p => p.MsgID == 3001);
        Assert.Equal(new[] { 30, 30, 6, 9 }, new int[] { platform.SrcFE, platform.DstFE, platform.SrcID, platform.DstID });
        Assert.True(FrameLoop.RunUntil(() => Count("HallNetDispatchData") == 3, 10));
        Assert.Equal(1, Last("HallNetDispatchData")[0]); // a platform game's 30xx comes back as its own 1

        server.Repeat = 2; // two packets in one write
        m_Server.gameClient.SendData(body, body.Length, 1234, 5, 1);
        // The count must rise from 3 to 5, so both packets are cut out of a single read.
        Assert.True(FrameLoop.RunUntil(() => Count("HallNetDispatchData") == 5, 10));
        server.Repeat = 1;
        server.Split = true; // halves past the head, so the first read holds an incomplete packet
        body = Encoding.UTF8.GetBytes("this reply comes back in two reads");
        m_Server.gameClient.SendData(body, body.Length, 1235, 5, 1);
        Assert.True(FrameLoop.RunUntil(() => Count("HallNetDispatchData") == 6, 10));
        Assert.Equal(1235, Last("HallNetDispatchData")[0]);
        // The two reads are joined before dispatch, giving one event with id 1235 and the whole
        // body.
        Assert.Equal(body, Last("HallNetDispatchData")[1]);
    }

    // The hall's Lua logs in, sends a Lua string (with a zero byte) through SendData, and reads the
    // echo's bytes as a string in its HallNetDispatchData listener.
    [Fact]
    public void HallLua_LogsIn_SendsAString_AndReadsTheEchoAsAString()
    {
        GameServer server = Serve();
        // 'fish\0net' is eight bytes including the zero, so length 8 sends it whole, and the
        // string comparison shows nothing was cut at the zero. The last delegate adds the same
        // managers Start adds, pointed at this server.
        TestHost.WithHallLua(@"
            local d, sm = CS.GlobalDispatcher.GetInstance(), CS.LuaHelperUtil.GetServerManager()
            d:AddEventListener('LOGIN_SUCCESS', function() sm.gameClient:SendData('fish\0net', 8, 1234, 5, 1) end)
            d:AddEventListener('HallNetDispatchData', function(ctx) if ctx.m_data[0] == 1234 then echo = ctx.m_data[1] end end)
            sm:BeginLogin(CS.E_ACCOUNT_TYPE.E_ACCOUNT_TYPE_NORMAL, 'ann', 'ann', '')",
            (lua, t) => Assert.True(FrameLoop.RunUntil(() => t.Get<string>("echo") == "fish\0net", 10)),
            () =>
            {
                GameObject.Find("GameManager").AddComponent<PhoneManager>();
                AppFacade.Instance.AddManager<ConfigInfoManager>("ConfigInfoManager").DecodeDataHot(Address("ipadress", server.Port));
                AppFacade.Instance.AddManager<ServerManager>("ServerManager").StartUp(null);
            });
    }

    [Fact]
    public void Broadcast_ConnectsAndLogsInWithTheGameLoginHead_SuccessKeepsTheAddress()
    {
        GameServer game = Serve(), broadcast = Serve(), spare = Serve();
        // The broadcast server comes first in the list and spare second, for the index checks at
        // the end.
        Start(false, new[] { game.Port }, broadcast.Port, spare.Port);
        Assert.True(Login("erin", "erin"));

        m_Server.ConnectBroadcastServer();
        Assert.True(FrameLoop.RunUntil(() => Count("ConentBroadcastSuccess") == 1, 10));
        byte[] body = { 9, 8, 7 };
        m_Server.BeginLoginBroadcast(body, body.Length, 4321, 12, 0);
        Packet sent = Await(broadcast, p => p.MsgID == 4321);
        // The broadcast login reuses the game login's uin and saved login state, with destination
        // 12.
        Assert.Equal(new object[] { 10001u, PlayerPrefs.GetString("loginstate"), (ushort)12 }, new object[] { sent.Uin, Packet.StateText(sent.LoginState), sent.DstFE });

        // After the success event the next connect stays at index 0; the one after it, with no
        // success between, moves to index 1.
        GlobalDispatcher.GetInstance().DispatchEvent("LOGINBroadcast_SUCCESS");
        m_Server.ConnectBroadcastServer();
        Assert.True(FrameLoop.RunUntil(() => Count("ConentBroadcastSuccess") == 2, 10));
        Assert.Equal(0, PlayerPrefs.GetInt("Key_CurrentIndex_BroadcastServer", 0));
        m_Server.ConnectBroadcastServer();
        Assert.True(FrameLoop.RunUntil(() => Count("ConentBroadcastSuccess") == 3, 10));
        Assert.Equal(1, PlayerPrefs.GetInt("Key_CurrentIndex_BroadcastServer", 0));
    }
}
