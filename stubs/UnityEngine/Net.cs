// Stand-in for the Unity engine (WWW, WWWForm): real HTTP through HttpClient, run asynchronously and
// polled by coroutines through isDone. Written from the game's calls, not from Unity's source.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        volatile bool done;
        byte[] body = new byte[0];
        string err;
        readonly CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>GET, or POST when postData is given; the request runs in the background.</summary>
        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            task = Task.Run(() => Fetch(url, postData, headers));
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                using var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                string contentType = null;
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
                }
                using var resp = await client.SendAsync(req, cts.Token).ConfigureAwait(false);
                body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { err = e is TaskCanceledException ? "Request timeout" : e.InnerException?.Message ?? e.Message; }
            finally { done = true; }
        }

        public bool isDone => done;
        /// <summary>Null on success; "404 Not Found" for an HTTP error status; the failure's message else.</summary>
        public string error { get { Wait(); return err; } }
        public byte[] bytes { get { Wait(); return body; } }
        public string text { get { Wait(); return Encoding.UTF8.GetString(body); } }
        public int bytesDownloaded => done ? body.Length : 0;
        // Read before done (no coroutine yield): block until the answer is in, so callers see a result.
        void Wait() { if (!done) task.Wait(); }
        public void Dispose() { if (!done) cts.Cancel(); }
    }
}
