// Stand-in for Unity's UnityEngine.Video (VideoPlayer, VideoClip, VideoSource): no picture is decoded, but
// the player's timeline is real: Prepare reads the clip or the URL's file (local path, file:// or http) and
// its length (from the MP4 'mvhd' box), raising prepareCompleted (or logging the error) on a later frame; Play
// advances time through the frame loop and raises loopPointReached at the end.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace UnityEngine.Video
{
    /// <summary>
    /// Preparing and playing share one per-frame handler: a non-null load task means "still
    /// preparing", and its result is the length in seconds, where a negative value stands for "no
    /// clip". Listen always unsubscribes before it subscribes, so the handler is never attached
    /// twice, and it detaches itself once the player is neither loading nor playing.
    /// </summary>
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public class VideoClip : Object
    {
        // Stand-in only: a clip of the given length in seconds.
        public VideoClip(string name, double length) { this.name = name; this.length = length; }

        public double length { get; private set; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;

        Task<double> m_Loading;
        bool m_PlayWhenPrepared;

        public VideoSource source { get; set; }
        public string url { get; set; }
        public VideoClip clip { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool waitForFirstFrame { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public double time { get; set; }
        public double length { get; private set; }

        public void Prepare()
        {
            if (isPrepared || m_Loading != null) return;
            if (source == VideoSource.VideoClip)
            {
                double len = clip != null ? clip.length : -1;
                m_Loading = Task.FromResult(len);
            }
            else
            {
                string u = url;
                m_Loading = Task.Run(() => Mp4Length(Load(u)));
            }
            Listen(true);
        }

        public void Play()
        {
            if (isPlaying) return;
            if (!isPrepared) { m_PlayWhenPrepared = true; Prepare(); return; }
            isPlaying = true;
            Listen(true);
        }

        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
            m_PlayWhenPrepared = false;
            m_Loading = null;
            time = 0;
            Listen(false);
        }

        void Listen(bool on)
        {
            FrameLoop.Ticked -= Tick;
            if (on) FrameLoop.Ticked += Tick;
        }

        void Tick()
        {
            if (this == null) { Listen(false); return; }
            if (m_Loading != null)
            {
                if (!m_Loading.IsCompleted) return;
                var t = m_Loading;
                m_Loading = null;
                if (t.IsFaulted || t.Result < 0)
                {
                    Listen(false);
                    // In this stub, failures only go to Debug.LogError. Unity's player reports
                    // them through its errorReceived event, which this stub does not have.
                    string why = t.IsFaulted ? t.Exception.GetBaseException().Message : "No clip to prepare";
                    Debug.LogError("VideoPlayer: " + why);
                    return;
                }
                length = t.Result;
                isPrepared = true;
                if (prepareCompleted != null) prepareCompleted(this);
                if (m_PlayWhenPrepared) { m_PlayWhenPrepared = false; isPlaying = true; }
                if (!isPlaying) Listen(false);
                return;
            }
            if (!isPlaying) { Listen(false); return; }
            time += Time.deltaTime;
            if (time < length) return;
            if (isLooping) time = length > 0 ? time % length : 0;
            else { time = 0; isPlaying = false; Listen(false); }
            if (loopPointReached != null) loopPointReached(this);
        }

        static byte[] Load(string u)
        {
            if (string.IsNullOrEmpty(u)) throw new ArgumentException("The video url is empty");
            if (u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || u.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                using (var wc = new WebClient()) return wc.DownloadData(u);
            if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) u = new Uri(u).LocalPath;
            return File.ReadAllBytes(u);
        }

        // Duration in seconds from the movie header ('moov' > 'mvhd'); a file without one is not a playable MP4.
        static double Mp4Length(byte[] d)
        {
            long end = d.Length;
            for (long p = 0; p + 8 <= end;)
            {
                long size = U32(d, p);
                string type = System.Text.Encoding.ASCII.GetString(d, (int)p + 4, 4);
                long head = 8;
                if (size == 1 && p + 16 <= end) { size = (long)((ulong)U32(d, p + 8) << 32 | (ulong)U32(d, p + 12)); head = 16; }
                else if (size == 0) size = end - p;
                if (size < head || p + size > end) break;
                if (type == "moov") { end = p + size; p += head; continue; }
                if (type == "mvhd")
                {
                    long b = p + head;
                    bool v1 = d[b] == 1;
                    long scale = U32(d, b + (v1 ? 20 : 12));
                    double dur = v1 ? (double)((ulong)U32(d, b + 24) << 32 | (ulong)U32(d, b + 28)) : U32(d, b + 16);
                    if (scale == 0) break;
                    return dur / scale;
                }
                p += size;
            }
            throw new InvalidDataException("Not a playable MP4: no movie header");
        }

        static long U32(byte[] d, long o) { return (long)((uint)d[o] << 24 | (uint)d[o + 1] << 16 | (uint)d[o + 2] << 8 | d[o + 3]); }
    }
}
