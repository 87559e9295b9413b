// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: HTTP through System.Net.Http.HttpClient, file:// and local paths read from disk.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly string url;
        readonly string method;
        byte[] body;
        readonly System.Collections.Generic.List<(string, string)> headers = new System.Collections.Generic.List<(string, string)>();
        CancellationTokenSource cancel;
        UnityWebRequestAsyncOperation operation;

        /// <summary>Seconds before the request is given up; 0 waits for ever.</summary>
        public int timeout { get; set; }
        /// <summary>The HTTP status (200 for a file read, 404 for a missing file); 0 when no answer came.</summary>
        public long responseCode { get; private set; }
        /// <summary>Null on success; set on a connection failure, a timeout or an HTTP status of 400 and up.</summary>
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; set; }

        UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandler();
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

        /// <summary>Posts the form's body with its Content-Type; a null form posts no body.</summary>
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, "POST");
            if (formData != null)
            {
                byte[] data = formData.data;
                r.body = data.Length == 0 ? null : data;
                foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            }
            return r;
        }

        public void SetRequestHeader(string name, string value)
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be altered");
            headers.RemoveAll(h => string.Equals(h.Item1, name, StringComparison.OrdinalIgnoreCase));
            headers.Add((name, value));
        }

        /// <summary>Starts the request on a worker; results are stored on the main thread at a frame start.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            operation = new UnityWebRequestAsyncOperation();
            cancel = new CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(timeout * 1000);
            CancellationToken token = cancel.Token;
            Task.Run(() => Run(token)).ContinueWith(t =>
            {
                var (code, err, data) = t.Result;
                FrameLoop.Post(() =>
                {
                    responseCode = code;
                    error = err;
                    downloadHandler?.Receive(data);
                    operation.done = true;
                });
            });
            return operation;
        }

        async Task<(long, string, byte[])> Run(CancellationToken token)
        {
            string path = LocalPath(url);
            try
            {
                if (path != null)
                {
                    if (!File.Exists(path)) return (404, "HTTP/1.1 404 Not Found", new byte[0]);
                    return (200, null, File.ReadAllBytes(path));
                }
                var msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (body != null || method == "POST") msg.Content = new ByteArrayContent(body ?? new byte[0]);
                foreach (var (name, value) in headers)
                    if (!msg.Headers.TryAddWithoutValidation(name, value) && msg.Content != null)
                    {
                        msg.Content.Headers.Remove(name);
                        msg.Content.Headers.TryAddWithoutValidation(name, value);
                    }
                using (HttpResponseMessage resp = await client.SendAsync(msg, token).ConfigureAwait(false))
                {
                    byte[] data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    int code = (int)resp.StatusCode;
                    string err = code >= 400 ? "HTTP/1.1 " + code + " " + resp.ReasonPhrase : null;
                    return (code, err, data);
                }
            }
            catch (OperationCanceledException)
            {
                return (0, token.IsCancellationRequested && !disposed ? "Request timeout" : "Request aborted", new byte[0]);
            }
            catch (Exception e)
            {
                return (0, "Cannot connect to destination host (" + e.GetBaseException().Message + ")", new byte[0]);
            }
        }

        /// <summary>The file a file:// URL or a rooted local path names, or null for a web address.</summary>
        static string LocalPath(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                return Uri.UnescapeDataString(url.Substring("file://".Length));
            if (url.Contains("://")) return null;
            return Path.IsPathRooted(url) ? url : null;
        }

        bool disposed;

        /// <summary>Aborts a running request and disposes the download handler, as Unity does.</summary>
        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            if (operation != null && !operation.done) cancel?.Cancel();
            downloadHandler?.Dispose();
        }
    }

    /// <summary>What SendWebRequest returns; a coroutine can yield on it until the request is done.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal volatile bool done;
        public override bool isDone => done;
    }
}
