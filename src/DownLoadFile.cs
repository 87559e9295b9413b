/*
 * Downloads files in the background and hands every result back on the main thread. DownLoadRes
 * starts one task per file under a cancellation source shared by all downloads of the same game
 * ID. DownLoad streams the http(s) response or local file into saveDir, and Post queues each
 * progress or failure callback together with that source's token. Update runs each frame on the
 * lazily created DontDestroyOnLoad instance, drains the queue under its lock and skips callbacks
 * whose token is cancelled, so StopDownLoad also silences callbacks that its tasks had already
 * queued.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace myWebDownLoad
{
    /// <summary>
    /// 文件下载: http(s) and file:// URLs are saved to saveDir/<file name>, several at once, each on
    /// its own task. Callbacks are queued and run in Update on the main thread: progress (0..1, with
    /// the url as given) and 1 once the file is complete on disk, or onFailed(url).
    /// </summary>
    public class DownLoadFile : MonoBehaviour
    {
        private static DownLoadFile m_Instance;

        public static DownLoadFile Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    GameObject go = new GameObject("DownLoadFile");
                    DontDestroyOnLoad(go);
                    m_Instance = go.AddComponent<DownLoadFile>();
                }
                return m_Instance;
            }
        }

        private static readonly HttpClient m_Client = new HttpClient();

        //每个游戏的下载, StopDownLoad 取消
        private Dictionary<int, CancellationTokenSource> m_GameTokens = new Dictionary<int, CancellationTokenSource>();

        //主线程执行的回调
        private Queue<KeyValuePair<CancellationToken, Action>> m_Callbacks = new Queue<KeyValuePair<CancellationToken, Action>>();

        public void DownLoadRes(int gameID, string url, string saveDir, Action<float, string> onProgress, Action<string> onFailed = null)
        {
            CancellationTokenSource cts;
            // All downloads of one game share a source, so a single Cancel ends them together;
            // after StopDownLoad removes it, the next call for that game gets a fresh source, so
            // its new downloads do not start out cancelled.
            if (!m_GameTokens.TryGetValue(gameID, out cts))
            {
                cts = new CancellationTokenSource();
                m_GameTokens[gameID] = cts;
            }
            CancellationToken token = cts.Token;
            // The work runs on a pool thread, so it never invokes the callbacks itself; it hands
            // them to Post for Update to run.
            Task.Run(() => DownLoad(url, saveDir, token, onProgress, onFailed));
        }

        /// <summary>
        /// Ends the game's downloads; their callbacks not yet run are dropped.
        /// </summary>
        public void StopDownLoad(int gameID)
        {
            CancellationTokenSource cts;
            if (m_GameTokens.TryGetValue(gameID, out cts))
            {
                // The entry is removed before the cancel, so later downloads for the game create a
                // new, uncancelled source instead of reusing this one.
                m_GameTokens.Remove(gameID);
                cts.Cancel();
            }
        }

        private async Task DownLoad(string url, string saveDir, CancellationToken token, Action<float, string> onProgress, Action<string> onFailed)
        {
            try
            {
                Uri uri = new Uri(url);
                Stream source;
                long total;
                if (uri.IsFile)
                {
                    source = File.OpenRead(uri.LocalPath);
                    total = source.Length;
                }
                else
                {
                    HttpResponseMessage response = await m_Client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, token);
                    response.EnsureSuccessStatusCode();
                    // Without a Content-Length header, total is -1 and every progress in the loop
                    // is 0, so only the final 1 is reported.
                    total = response.Content.Headers.ContentLength ?? -1;
                    source = await response.Content.ReadAsStreamAsync();
                }

                Directory.CreateDirectory(saveDir);
                string savePath = Path.Combine(saveDir, Path.GetFileName(Uri.UnescapeDataString(uri.AbsolutePath)));
                using (source)
                using (FileStream target = File.Create(savePath))
                {
                    byte[] buffer = new byte[81920];
                    long done = 0;
                    int read;
                    while ((read = await source.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                    {
                        await target.WriteAsync(buffer, 0, read, token);
                        done += read;
                        // Worked example: total 200000 and a first read of 81920 bytes give
                        // 0.4096.
                        float progress = total > 0 ? (float)done / total : 0f;
                        // A progress of 1 or more is held back here, so 1 is reported only after
                        // both streams are closed and the whole file is on disk.
                        if (progress < 1f)
                        {
                            Post(token, () => onProgress?.Invoke(progress, url));
                        }
                    }
                }
                Post(token, () => onProgress?.Invoke(1f, url));
            }
            catch (Exception e)
            {
                // A cancelled download ends in an exception that is dropped silently, so onFailed
                // reports only downloads that were still wanted.
                if (!token.IsCancellationRequested)
                {
                    Debuger.LogError("--- 下载失败: " + url + "  " + e.Message);
                    Post(token, () => onFailed?.Invoke(url));
                }
            }
        }

        private void Post(CancellationToken token, Action action)
        {
            lock (m_Callbacks)
            {
                m_Callbacks.Enqueue(new KeyValuePair<CancellationToken, Action>(token, action));
            }
        }

        void Update()
        {
            while (true)
            {
                KeyValuePair<CancellationToken, Action> item;
                // The lock covers only the dequeue; each callback runs outside it, so download
                // tasks can keep posting while callbacks run. The loop drains everything queued,
                // including callbacks queued while it runs.
                lock (m_Callbacks)
                {
                    if (m_Callbacks.Count == 0)
                    {
                        return;
                    }
                    item = m_Callbacks.Dequeue();
                }
                if (!item.Key.IsCancellationRequested)
                {
                    item.Value();
                }
            }
        }
    }
}
