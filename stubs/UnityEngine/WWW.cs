// Stand-in for Unity's WWW. Every http(s) request goes to the server that the environment setting
// STANDIN_SERVER names (default http://127.0.0.1:8765), keeping its path and query; any other url
// is read as a file. The request completes before the constructor returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, isDone is fixed at true and Dispose frees nothing. A non-success answer keeps
    /// its body in bytes and sets error to the status code and reason. LoadFromCacheOrDownload
    /// ignores the version and caches nothing, and GetAudioClip ignores its three arguments.
    /// </summary>
    public class WWW : IDisposable
    {
        private static readonly Uri server = new Uri(Environment.GetEnvironmentVariable("STANDIN_SERVER") ?? "http://127.0.0.1:8765");
        private static readonly HttpClient client = new HttpClient();

        public string url { get; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }

        public bool isDone
        {
            get { return true; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public AssetBundle assetBundle
        {
            get { return error == null ? new AssetBundle(bytes) : null; }
        }

        public WWW(string url) : this(url, (HttpContent)null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.Content())
        {
        }

        public WWW(string url, byte[] postData) : this(url, new ByteArrayContent(postData))
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, new ByteArrayContent(postData), headers)
        {
        }

        private WWW(string url, HttpContent content, Dictionary<string, string> headers = null)
        {
            this.url = url;
            if (!url.StartsWith("http"))
            {
                string path = url.StartsWith("file://") ? url.Substring(7) : url;
                if (File.Exists(path))
                {
                    bytes = File.ReadAllBytes(path);
                }
                else
                {
                    error = "Couldn't open file " + path;
                }
                return;
            }
            foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
            {
                content.Headers.Remove(header.Key);
                content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            HttpRequestMessage request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, new Uri(server, new Uri(url).PathAndQuery)) { Content = content };
            try
            {
                using (HttpResponseMessage response = client.Send(request))
                {
                    bytes = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        /// <summary>UTF-8 percent-encoding for a query value, a space as '+'.</summary>
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        /// <summary>A plain clip: the answer's bytes are taken as 16-bit mono samples at 16 kHz.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            return new AudioClip("speech", bytes.Length / 2, 1, 16000);
        }

        public void Dispose()
        {
        }
    }
}
