/*
 * Unit tests for four helpers: the global event dispatcher's listener handling and its return
 * value, big-endian reading and writing in DataParse, encoding and decoding of CMsgHead and
 * NetMessageHead, and FileUtil.CopyDirectory on a nested tree.
 */
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void GlobalDispatcher_DeliversArgumentsUntilRemoved()
    {
        FrameLoop.Reset();
        var bus = GlobalDispatcher.GetInstance();
        object[] got = null; string type = null; int plain = 0;
        EventCallback1 onCtx = ctx => { got = ctx.m_data; type = ctx.m_type; };
        EventCallback0 onPlain = () => plain++;
        bus.AddEventListener("CoreTests_Evt", onCtx);
        bus.AddEventListener("CoreTests_Evt", onCtx); // added twice, still called once
        bus.AddEventListener("CoreTests_Evt", onPlain);

        // The arguments reach the context listener as m_data in the same order; DispatchEvent
        // returns true while a listener is registered.
        Assert.True(bus.DispatchEvent("CoreTests_Evt", 7, "a"));
        Assert.Equal(new object[] { 7, "a" }, got);
        Assert.Equal("CoreTests_Evt", type);
        Assert.Equal(1, plain);

        bus.RemoveEventListener("CoreTests_Evt", onCtx);
        bus.RemoveEventListener("CoreTests_Evt", onPlain);
        // Once both listeners are removed, a dispatch reports false, just as for an event that was
        // never registered.
        Assert.False(bus.DispatchEvent("CoreTests_Evt", 8));
        Assert.False(bus.DispatchEvent("CoreTests_NoSuchEvent"));
    }

    [Fact]
    public void DataParse_WritesBigEndianAndReadsBack()
    {
        FrameLoop.Reset();
        byte[] buf = DataParse.CreateBytes();
        // Each field lies right after the previous one: 2 + 4 + 4 + 8 + 2 bytes end at offset 20,
        // where the string slot starts.
        DataParse.HostToNetworkOrderToUInt16(buf, 0, 0xFEDC);
        DataParse.HostToNetworkOrderToInt32(buf, 2, -2);
        DataParse.HostToNetworkOrderToUInt32(buf, 6, 0xFEDCBA98u);
        DataParse.HostToNetworkOrderToInt64(buf, 10, 0x0102030405060708L);
        DataParse.HostToNetworkOrderToInt16(buf, 18, -300);
        DataParse.StringToBytes(buf, 20, "名字ab", 12);

        // The first 12 bytes, traced: FE DC for the ushort, FF FF FF FE for -2, FE DC BA 98 for
        // the uint, then 01 02, the high bytes of the long.
        Assert.Equal(new byte[] { 0xFE, 0xDC, 0xFF, 0xFF, 0xFF, 0xFE, 0xFE, 0xDC, 0xBA, 0x98, 1, 2 }, DataParse.GetBytes(buf, 12));
        Assert.Equal((ushort)0xFEDC, DataParse.NetworkToHostOrderToUInt16(buf, 0));
        Assert.Equal(-2, DataParse.NetworkToHostOrderToInt32(buf, 2));
        Assert.Equal(0xFEDCBA98u, DataParse.NetworkToHostOrderToUInt32(buf, 6));
        Assert.Equal(0x0102030405060708L, DataParse.NetworkToHostOrderToInt64(buf, 10));
        Assert.Equal((short)-300, DataParse.NetworkToHostOrderToInt16(buf, 18));
        Assert.Equal("名字ab", DataParse.BytesToString(buf, 20, 12));
        // A string longer than its slot is cut to the slot's bytes.
        DataParse.StringToBytes(buf, 40, "abcdef", 3);
        // Reading a wider window still gives "abc", so nothing past the 3-byte cut was written.
        Assert.Equal("abc", DataParse.BytesToString(buf, 40, 6));
    }

    [Fact]
    public void MessageHeads_EncodeThenDecode()
    {
        FrameLoop.Reset();
        var head = CMsgHead.CreateNew();
        head.Init();
        // 40000 is above the short range and a negative sequence is allowed, so both types are
        // tested at their edges.
        head.MsgID = 0x12345678; head.MsgType = 40000; head.MsgSeq = -5;
        head.SetSrcFE_ID(3); head.SetDstFE_ID(65535); head.SetSrcDstID(12, 34);
        byte[] buf = new byte[64];
        // Encode returns the offset just past the head.
        Assert.Equal(2 + head.GetLength(), head.Encode(buf, 2));
        // The head begins with MsgID, high byte first.
        Assert.Equal(0x12, buf[2]);

        var back = new CMsgHead();
        // Decode also returns the end offset: an 18-byte head read from offset 2 ends at 20.
        Assert.Equal(20, back.Decode(buf, 2));
        Assert.Equal((0x12345678, (ushort)40000, -5, (ushort)3, (ushort)65535, (ushort)12, (ushort)34),
            (back.MsgID, back.MsgType, back.MsgSeq, back.SrcFE, back.DstFE, back.SrcID, back.DstID));
        Assert.Equal(head.GetLength(), head.Encode(buf, 0));
        Assert.Equal(head.GetLength(), back.Decode(buf, 0)); // a head at the start of a buffer
        // An offset past the 64-byte buffer makes Encode return -1 and write nothing.
        Assert.Equal(-1, head.Encode(buf, 65));

        // Six uint fields make 24 bytes, matching both dwMessageSize and what Decode returns.
        var net = new NetMessageHead { dwMessageSize = 24, dwMainID = 0xFFFFFFF0u, dwAssistantID = 2, dwHandleCode = 3, dwClientIP = 0x7F000001u, dwCheck = 9 };
        Assert.Equal(net.GetLength(), net.Encode(buf, 0));
        var netBack = new NetMessageHead();
        Assert.Equal(24, netBack.Decode(buf, 0));
        Assert.Equal((24u, 0xFFFFFFF0u, 2u, 3u, 0x7F000001u, 9u),
            (netBack.dwMessageSize, netBack.dwMainID, netBack.dwAssistantID, netBack.dwHandleCode, netBack.dwClientIP, netBack.dwCheck));
    }

    [Fact]
    public void FileUtil_CopyDirectory_CopiesTheTree()
    {
        string from = TestHost.Temp("from"), to = TestHost.Temp("to");
        System.IO.Directory.CreateDirectory(from + "/sub");
        System.IO.File.WriteAllText(from + "/a.txt", "a");
        System.IO.File.WriteAllText(from + "/sub/b.txt", "b");

        // The copy has to include the sub folder as well as the top-level file.
        FileUtil.CopyDirectory(from, to);
        Assert.Equal("a", System.IO.File.ReadAllText(to + "/a.txt"));
        Assert.Equal("b", System.IO.File.ReadAllText(to + "/sub/b.txt"));
    }
}
