// Stand-in for the Unity engine: an HTTP download on a background task (hosts mapped to loopback by UNITY_HOST_MAP)
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// GET for new WWW(url), POST for new WWW(url, body, headers). UNITY_HOST_MAP ("host=127.0.0.1:PORT;..."
    /// or "*=127.0.0.1:PORT") sends a host's requests to a loopback address, over http; an unmapped host
    /// that is not loopback fails with an error and is never contacted.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
        volatile bool done;
        string failure;
        byte[] data = new byte[0];

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Interlocked.Increment(ref Engine.pendingWww);
            Task.Run(() => Fetch(url, postData, headers));
        }

        public bool isDone { get { return done; } }

        /// <summary>Null on a 2xx reply, else e.g. "404 Not Found" or the connection error.</summary>
        public string error { get { return done ? failure : null; } }

        public byte[] bytes { get { return data; } }

        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }

        /// <summary>
        /// Does nothing here, whereas Unity's Dispose stops a download still in progress and frees
        /// its data.
        /// </summary>
        public void Dispose() { }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Map(new Uri(url)));
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }
                foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
                {
                    if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null && !h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                if (request.Content != null && request.Content.Headers.ContentType == null)
                {
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
            Interlocked.Decrement(ref Engine.pendingWww);
            Engine.wwwDone.Set();
        }

        static Uri Map(Uri uri)
        {
            string[] rules = (Environment.GetEnvironmentVariable("UNITY_HOST_MAP") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string host in new[] { uri.Host, "*" })
            {
                foreach (string rule in rules)
                {
                    string[] pair = rule.Split(new[] { '=' }, 2);
                    if (pair.Length == 2 && pair[0].Trim().Equals(host, StringComparison.OrdinalIgnoreCase))
                    {
                        return new Uri("http://" + pair[1].Trim() + uri.PathAndQuery);
                    }
                }
            }
            if (uri.IsLoopback)
            {
                return uri;
            }
            throw new InvalidOperationException("Cannot connect to destination host " + uri.Host + " (not mapped to loopback by UNITY_HOST_MAP)");
        }
    }
}
