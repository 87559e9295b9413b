// Stand-in for the game's server (game and broadcast servers): speaks the client's framing on 127.0.0.1.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace StandInServer
{
    /// <summary>One packet as the client frames it: CCSHead, CMsgHead, body (all big-endian).</summary>
    public sealed class Packet
    {
        public bool WebSocket;
        // CCSHead
        public short Version; public int MsgTime; public ushort AreaID, AgentID; public uint Uin; public byte BodyFlag;
        public byte[] LoginState = new byte[16], MID = new byte[0], CheckCode = new byte[33];
        public int CheckNum1; public ushort CheckNum2;
        // CMsgHead
        public int MsgID, MsgSeq; public ushort MsgType, SrcFE, DstFE, SrcID, DstID;
        public byte[] Body = new byte[0];

        public const int MinLength = 73 + 18; // CCSHead without MID + CMsgHead

        public static Packet Decode(byte[] p)
        {
            var k = new Packet { Version = (short)U16(p, 2), MsgTime = I32(p, 4), AreaID = U16(p, 8), AgentID = U16(p, 10),
                Uin = (uint)I32(p, 12), BodyFlag = p[16], LoginState = Sub(p, 17, 16) };
            int mid = p[33];
            if (mid > 64 || p.Length < MinLength + mid) throw new InvalidDataException("bad MID length " + mid);
            k.MID = Sub(p, 34, mid);
            int o = 34 + mid;
            k.CheckNum1 = I32(p, o); k.CheckNum2 = U16(p, o + 4); k.CheckCode = Sub(p, o + 6, 33); o += 39;
            k.MsgID = I32(p, o); k.MsgType = U16(p, o + 4); k.MsgSeq = I32(p, o + 6);
            k.SrcFE = U16(p, o + 10); k.DstFE = U16(p, o + 12); k.SrcID = U16(p, o + 14); k.DstID = U16(p, o + 16);
            k.Body = Sub(p, o + 18, p.Length - o - 18);
            return k;
        }

        public byte[] Encode()
        {
            var w = new Writer();
            w.U16(MinLength + MID.Length + Body.Length).U16((ushort)Version).I32(MsgTime).U16(AreaID).U16(AgentID).I32((int)Uin);
            w.Bytes(new[] { BodyFlag }).Bytes(LoginState, 16).Bytes(new[] { (byte)MID.Length }).Bytes(MID);
            w.I32(CheckNum1).U16(CheckNum2).Bytes(CheckCode, 33);
            w.I32(MsgID).U16(MsgType).I32(MsgSeq).U16(SrcFE).U16(DstFE).U16(SrcID).U16(DstID).Bytes(Body);
            return w.ToArray();
        }

        /// <summary>The reply head: same fields, sent as a response from the FE the client addressed.</summary>
        public Packet Reply(byte[] body)
        {
            var r = (Packet)MemberwiseClone();
            r.MID = new byte[0]; r.MsgType = 1; r.SrcFE = DstFE; r.DstFE = SrcFE; r.Body = body;
            return r;
        }

        public static string StateText(byte[] s) { return string.Join("_", Array.ConvertAll(s, b => b.ToString())); }

        public override string ToString()
        {
            return "msgid=" + MsgID + " type=" + MsgType + " srcfe=" + SrcFE + " dstfe=" + DstFE + " srcid=" + SrcID + " dstid=" + DstID +
                " uin=" + Uin + " loginstate=" + StateText(LoginState) + " mid=" + MID.Length + " body=" + Body.Length + (WebSocket ? " ws" : " tcp");
        }

        internal static ushort U16(byte[] b, int o) { return (ushort)((b[o] << 8) | b[o + 1]); }
        internal static int I32(byte[] b, int o) { return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]; }
        internal static byte[] Sub(byte[] b, int o, int n) { var r = new byte[n]; Array.Copy(b, o, r, 0, n); return r; }
    }

    /// <summary>Big-endian writer.</summary>
    sealed class Writer
    {
        readonly MemoryStream m = new MemoryStream();
        public Writer U16(int v) { m.WriteByte((byte)(v >> 8)); m.WriteByte((byte)v); return this; }
        public Writer I32(int v) { U16(v >> 16); return U16(v & 0xFFFF); }
        public Writer I64(long v) { I32((int)(v >> 32)); return I32((int)v); }
        public Writer Bytes(byte[] b) { m.Write(b, 0, b.Length); return this; }
        public Writer Bytes(byte[] b, int width) { var f = new byte[width]; Array.Copy(b, f, Math.Min(b.Length, width)); return Bytes(f); }
        public byte[] ToArray() { return m.ToArray(); }
    }

    /// <summary>
    /// Answers the login request (CReqOpenLoginMsgPara, msg id 11052100 or the old 1136) with a
    /// CRspOpenLoginMsgPara, and echoes every other packet (hall or game message) back to its sender.
    /// Plain TCP and WebSocket (binary frames) clients share the one port: a connection that starts
    /// with "GET" is upgraded.
    /// </summary>
    public sealed class GameServer
    {
        public const int LoginMsgId = 11052100, OldLoginMsgId = 1136;
        public const short ResultOk = 0, ResultUnknownAccount = 1, ResultWrongPassword = 2, ResultBadCheckCode = 3;

        /// <summary>Every packet received, in order.</summary>
        public readonly ConcurrentQueue<Packet> Received = new ConcurrentQueue<Packet>();
        /// <summary>Each reply is written this many times back to back in one write (one frame).</summary>
        public int Repeat = 1;
        /// <summary>Each write is split in two halves sent 100 ms apart (two frames over WebSocket).</summary>
        public bool Split;
        public Action<string> Log = Console.WriteLine;
        public int Port { get; private set; }

        readonly Dictionary<string, string> accounts; // null: password must equal the account name
        readonly Dictionary<string, uint> uins = new Dictionary<string, uint>();
        readonly List<TcpClient> clients = new List<TcpClient>();
        readonly RandomNumberGenerator rng = RandomNumberGenerator.Create();
        TcpListener listener;

        public GameServer(IDictionary<string, string> accounts = null)
        {
            if (accounts != null) this.accounts = new Dictionary<string, string>(accounts);
        }

        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" }.Start();
            return Port;
        }

        public void Stop()
        {
            listener?.Stop();
            lock (clients) { foreach (var c in clients) c.Close(); clients.Clear(); }
        }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var c = listener.AcceptTcpClient();
                    c.NoDelay = true;
                    lock (clients) clients.Add(c);
                    new Thread(() => Serve(c)) { IsBackground = true, Name = "GameServer client" }.Start();
                }
            }
            catch (Exception) { } // listener stopped
        }

        void Serve(TcpClient c)
        {
            var conn = new Connection(c.GetStream());
            try
            {
                conn.WebSocket = conn.Reader.StartsWith("GET");
                if (conn.WebSocket && !WebSocketFraming.Handshake(conn)) return;
                Log("connect " + (conn.WebSocket ? "ws" : "tcp") + " " + c.Client.RemoteEndPoint);
                var acc = new byte[0];
                byte[] chunk;
                while ((chunk = conn.WebSocket ? WebSocketFraming.ReadMessage(conn) : conn.Reader.TakeSome()) != null)
                {
                    acc = Concat(acc, chunk, 1);
                    int len;
                    while (acc.Length >= 2 && acc.Length >= (len = Packet.U16(acc, 0)))
                    {
                        if (len < Packet.MinLength) throw new InvalidDataException("packet length " + len);
                        Handle(conn, Packet.Sub(acc, 0, len));
                        acc = Packet.Sub(acc, len, acc.Length - len);
                    }
                }
            }
            catch (Exception e)
            {
                Log("connection error: " + e.Message);
            }
            finally
            {
                Log("disconnect");
                lock (clients) clients.Remove(c);
                c.Close();
            }
        }

        void Handle(Connection conn, byte[] bytes)
        {
            var p = Packet.Decode(bytes);
            p.WebSocket = conn.WebSocket;
            Received.Enqueue(p);
            Log("recv " + p);
            if ((p.MsgID == LoginMsgId || p.MsgID == OldLoginMsgId) && p.Body.Length >= 562)
                Send(conn, Login(p).Encode());
            else
                Send(conn, p.Reply(p.Body).Encode());
        }

        /// <summary>Reads a CReqOpenLoginMsgPara body and builds the CRspOpenLoginMsgPara reply.</summary>
        Packet Login(Packet req)
        {
            byte[] b = req.Body;
            string name = Text(b, 0, 64), passwd = Text(b, 128, 32), checkCode = Text(b, 164, 32);
            int checkTime = Packet.I32(b, 160);
            string password = null;
            short result = ResultOk;
            if (name.Length == 0 || (accounts != null && !accounts.TryGetValue(name, out password))) result = ResultUnknownAccount;
            else if (passwd != Md5Hex(Encoding.UTF8, (accounts == null ? name : password) + "|*|login-secret|*|" + (checkTime / 4))) result = ResultWrongPassword;
            else if (checkCode != Md5Hex(Encoding.Default, name + "|" + (checkTime / 2) + "|new_login_secret")) result = ResultBadCheckCode;

            uint uin = 0;
            var state = new byte[16];
            if (result == ResultOk)
            {
                lock (uins) if (!uins.TryGetValue(name, out uin)) uins[name] = uin = (uint)(10001 + uins.Count);
                rng.GetBytes(state);
                Log("login ok account=" + name + " uin=" + uin + " loginstate=" + Packet.StateText(state));
            }
            else Log("login refused account=" + name + " result=" + result);

            var w = new Writer();
            w.U16((ushort)result).I32((int)uin).Bytes(new byte[2])          // result, uin, sex, image
             .Bytes(new byte[128]).Bytes(Packet.Sub(b, 64, 64))               // signature, nick name
             .I32(0).I64(0).I64(0).I64(0).I32(0)                              // experience, wallet, bank, yuanbao, jiangquan
             .Bytes(Packet.Sub(b, 0, 64)).Bytes(new byte[1])                  // account name, bind flag
             .U16(0).U16(0).U16(0).Bytes(new byte[1])                         // game, room, desk index, desk station
             .I32(0).I32(0).Bytes(new byte[2])                                // vip, user type, certificates
             .U16(Packet.U16(b, 204)).U16(Packet.U16(b, 206))                 // area, agent
             .I32(0).I32(0).I32(0).I32(0).Bytes(new byte[2])                  // trans flag/min/max/tax, bank pw, recharge
             .Bytes(state).I32(0);                                            // login state, reserve length
            var reply = req.Reply(w.ToArray());
            reply.Uin = uin; reply.LoginState = state;
            return reply;
        }

        void Send(Connection conn, byte[] packet)
        {
            byte[] data = Concat(new byte[0], packet, Math.Max(1, Repeat));
            lock (conn)
            {
                int half = Split ? data.Length / 2 : data.Length;
                conn.Write(data, 0, half);
                if (half < data.Length) { Thread.Sleep(100); conn.Write(data, half, data.Length - half); }
            }
        }

        static byte[] Concat(byte[] a, byte[] b, int times)
        {
            var r = new byte[a.Length + b.Length * times];
            Array.Copy(a, r, a.Length);
            for (int i = 0; i < times; i++) Array.Copy(b, 0, r, a.Length + i * b.Length, b.Length);
            return r;
        }

        static string Text(byte[] b, int o, int n)
        {
            int end = Array.IndexOf(b, (byte)0, o, n);
            return Encoding.UTF8.GetString(b, o, (end < 0 ? o + n : end) - o);
        }

        static string Md5Hex(Encoding e, string s)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(e.GetBytes(s))).Replace("-", "").ToLowerInvariant();
        }
    }

    /// <summary>A client's stream with a read buffer (so the first bytes can be sniffed).</summary>
    sealed class Connection
    {
        public readonly Stream Stream;
        public readonly Reader Reader;
        public bool WebSocket;
        public Connection(Stream s) { Stream = s; Reader = new Reader(s); }

        public void Write(byte[] b, int o, int n)
        {
            if (WebSocket) WebSocketFraming.WriteFrame(this, 0x2, Packet.Sub(b, o, n));
            else Stream.Write(b, o, n);
        }
    }

    sealed class Reader
    {
        readonly Stream s;
        byte[] buf = new byte[65536];
        int pos, end;
        public Reader(Stream s) { this.s = s; }

        bool Fill()
        {
            if (pos > 0) { Array.Copy(buf, pos, buf, 0, end - pos); end -= pos; pos = 0; }
            if (end == buf.Length) Array.Resize(ref buf, buf.Length * 2);
            int n = s.Read(buf, end, buf.Length - end);
            if (n <= 0) return false;
            end += n;
            return true;
        }

        public bool StartsWith(string text)
        {
            while (end - pos < text.Length) if (!Fill()) throw new EndOfStreamException();
            return Encoding.ASCII.GetString(buf, pos, text.Length) == text;
        }

        public byte[] Take(int n)
        {
            while (end - pos < n) if (!Fill()) throw new EndOfStreamException();
            var r = Packet.Sub(buf, pos, n);
            pos += n;
            return r;
        }

        /// <summary>Whatever is buffered or arrives next; null at end of stream.</summary>
        public byte[] TakeSome() { return pos < end || Fill() ? Take(end - pos) : null; }

        public string Line()
        {
            var sb = new StringBuilder();
            for (char ch; (ch = (char)Take(1)[0]) != '\n';) if (ch != '\r') sb.Append(ch);
            return sb.ToString();
        }
    }
}
