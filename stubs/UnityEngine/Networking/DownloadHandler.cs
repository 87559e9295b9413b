// Stand-in for Unity's UnityEngine.Networking.DownloadHandler: keeps the bytes a UnityWebRequest received.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        byte[] received;
        bool disposed;

        /// <summary>The received bytes; null once the request (and so this handler) is disposed.</summary>
        public byte[] data => disposed ? null : received;
        public string text => data == null ? null : Encoding.UTF8.GetString(data);

        internal void Receive(byte[] bytes)
        {
            if (disposed) return;
            received = bytes;
            ReceiveContent(bytes);
        }

        /// <summary>Lets a subclass turn the received bytes into its content.</summary>
        protected virtual void ReceiveContent(byte[] bytes) { }

        public void Dispose()
        {
            disposed = true;
            received = null;
        }
    }
}
