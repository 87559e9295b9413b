// Stand-in for Unity's UnityEngine.Networking.DownloadHandlerTexture: decodes the received bytes into a Texture2D.
namespace UnityEngine.Networking
{
    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>The decoded image; null when the bytes are not an image the stand-in reads (PNG).</summary>
        public Texture2D texture { get; private set; }

        protected override void ReceiveContent(byte[] bytes)
        {
            var tex = new Texture2D(2, 2);
            if (bytes != null && bytes.Length > 0 && tex.LoadImage(bytes)) texture = tex;
            else Object.Destroy(tex);
        }
    }
}
