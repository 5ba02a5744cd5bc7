// Stand-in for Unity's WWW: a real HTTP GET or POST, done when constructed. A request for a host
// under .example (the store servers the code names) goes to the setting GAME_STORE_URL instead,
// path and query kept.
using System;
using System.Collections;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>Where the .example hosts are served; the setting GAME_STORE_URL.</summary>
        public static string StoreUrl = Environment.GetEnvironmentVariable("GAME_STORE_URL") ?? "http://127.0.0.1:8765";

        public string url { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            var target = new Uri(url);
            if (target.Host.EndsWith(".example")) target = new Uri(new Uri(StoreUrl), target.PathAndQuery);
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    if (headers != null && headers["Content-Type"] is string contentType)
                    {
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                }
                var response = client.SendAsync(request).GetAwaiter().GetResult();
                bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }

        public void Dispose() { }
    }
}
