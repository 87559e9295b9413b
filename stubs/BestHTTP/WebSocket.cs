// Stand-in for BestHTTP's BestHTTP.WebSocket.WebSocket: a client over System.Net.WebSockets.ClientWebSocket whose events are raised on the stand-in engine's main thread.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public class WebSocket
    {
        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        readonly Uri uri;
        readonly ClientWebSocket socket = new ClientWebSocket();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        Task sending = Task.CompletedTask;
        readonly object sendLock = new object();
        bool open, finished;

        public WebSocket(Uri uri) { this.uri = uri; }

        /// <summary>True from OnOpen until the socket closes, fails or Close is called.</summary>
        public bool IsOpen => open;

        /// <summary>Connects in the background; OnOpen, then OnMessage/OnBinary per message, and OnClosed or OnError follow.</summary>
        public void Open()
        {
            Task.Run(async () =>
            {
                try
                {
                    await socket.ConnectAsync(uri, cancel.Token).ConfigureAwait(false);
                    FrameLoop.Post(() => { if (finished) return; open = true; OnOpen?.Invoke(this); });
                    await Receive().ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    FrameLoop.Post(() => { if (!finished) { Finish(); OnError?.Invoke(this, e); } });
                }
            });
        }

        async Task Receive()
        {
            var buffer = new byte[8192];
            var message = new MemoryStream();
            while (true)
            {
                WebSocketReceiveResult r = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancel.Token).ConfigureAwait(false);
                if (r.MessageType == WebSocketMessageType.Close)
                {
                    ushort code = (ushort)(r.CloseStatus ?? WebSocketCloseStatus.Empty);
                    string reason = r.CloseStatusDescription ?? "";
                    if (socket.State == WebSocketState.CloseReceived)
                        try { await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).ConfigureAwait(false); } catch { }
                    FrameLoop.Post(() => { if (!finished) { Finish(); OnClosed?.Invoke(this, code, reason); } });
                    return;
                }
                message.Write(buffer, 0, r.Count);
                if (!r.EndOfMessage) continue;
                byte[] data = message.ToArray();
                message.SetLength(0);
                if (r.MessageType == WebSocketMessageType.Text)
                {
                    string text = Encoding.UTF8.GetString(data);
                    FrameLoop.Post(() => { if (open) OnMessage?.Invoke(this, text); });
                }
                else
                    FrameLoop.Post(() => { if (open) OnBinary?.Invoke(this, data); });
            }
        }

        void Finish()
        {
            finished = true;
            open = false;
        }

        /// <summary>Sends count bytes of buffer from offset as one binary message; ignored unless open.</summary>
        public void Send(byte[] buffer, ulong offset, ulong count)
        {
            if (!open) return;
            var copy = new byte[count];
            Array.Copy(buffer, (long)offset, copy, 0, (long)count);
            lock (sendLock)
                sending = sending.ContinueWith(_ => socket.SendAsync(new ArraySegment<byte>(copy), WebSocketMessageType.Binary, true, cancel.Token)).Unwrap();
        }

        /// <summary>Starts the closing handshake; OnClosed follows once the server answers it.</summary>
        public void Close()
        {
            if (finished) return;
            open = false;
            if (socket.State != WebSocketState.Open)
            {
                // Not connected yet: give up the attempt, which ends in OnError as BestHTTP's abort does.
                cancel.Cancel();
                return;
            }
            lock (sendLock)
                sending = sending.ContinueWith(_ => socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Bye!", CancellationToken.None)).Unwrap();
        }
    }
}
