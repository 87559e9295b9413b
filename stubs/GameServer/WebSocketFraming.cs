// Stand-in for the game's server: the server side of WebSocket (RFC 6455) for its WebSocket clients.
using System;
using System.Security.Cryptography;
using System.Text;

namespace StandInServer
{
    static class WebSocketFraming
    {
        /// <summary>Reads the HTTP upgrade request and answers 101; false (after a 400) if it is not one.</summary>
        public static bool Handshake(Connection c)
        {
            string key = null;
            // Only the Sec-WebSocket-Key header is checked here, whereas an RFC 6455 server also
            // requires the GET method and the Upgrade, Connection and version 13 headers.
            for (string line; (line = c.Reader.Line()).Length > 0;)
                if (line.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase)) key = line.Substring(18).Trim();
            string reply = key == null ? "HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\n\r\n"
                : "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + Convert.ToBase64String(
                    SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11"))) + "\r\n\r\n";
            var b = Encoding.ASCII.GetBytes(reply);
            c.Stream.Write(b, 0, b.Length);
            return key != null;
        }

        /// <summary>The payload of the next binary frame (pings answered, text ignored); null once closed.</summary>
        public static byte[] ReadMessage(Connection c)
        {
            while (true)
            {
                byte[] h = c.Reader.Take(2);
                int op = h[0] & 0x0F;
                long len = h[1] & 0x7F;
                if (len == 126) len = Packet.U16(c.Reader.Take(2), 0);
                else if (len == 127) { var l = c.Reader.Take(8); len = ((long)Packet.I32(l, 0) << 32) | (uint)Packet.I32(l, 4); }
                byte[] mask = (h[1] & 0x80) != 0 ? c.Reader.Take(4) : null;
                byte[] data = c.Reader.Take((int)len);
                if (mask != null) for (int i = 0; i < data.Length; i++) data[i] ^= mask[i % 4];
                switch (op)
                {
                    // A continuation frame (0x0) is returned as a message of its own, not joined
                    // to the frames before it as RFC 6455 does.
                    case 0x0: case 0x2: return data;
                    case 0x8: lock (c) WriteFrame(c, 0x8, data.Length >= 2 ? Packet.Sub(data, 0, 2) : data); return null;
                    case 0x9: lock (c) WriteFrame(c, 0xA, data); break;
                }
            }
        }

        /// <summary>One unmasked frame with FIN set.</summary>
        public static void WriteFrame(Connection c, int op, byte[] data)
        {
            var w = new Writer();
            w.Bytes(new[] { (byte)(0x80 | op) });
            if (data.Length < 126) w.Bytes(new[] { (byte)data.Length });
            else if (data.Length <= 0xFFFF) w.Bytes(new byte[] { 126 }).U16(data.Length);
            else w.Bytes(new byte[] { 127 }).I64(data.Length);
            var f = w.Bytes(data).ToArray();
            c.Stream.Write(f, 0, f.Length);
        }
    }
}
