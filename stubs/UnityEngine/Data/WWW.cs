// Stands in for UnityEngine.WWW: a download that a coroutine can yield on. file:// URLs (and, as a
// convenience, plain absolute paths such as Application.streamingAssetsPath + "/page") are read
// from disk at once; http(s) URLs go through HttpClient in the background and are done when the
// response (or the failure) arrives. error is null on success, else the reason ("404 Not Found",
// "Couldn't resolve host", ...). text is bytes decoded as UTF-8.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string m_url;
        volatile bool m_done;
        byte[] m_bytes = new byte[0];
        string m_error;
        Dictionary<string, string> m_headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) {}

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_url = url;
            Start(postData, headers);
        }
        public string error { get { return m_done ? m_error : null; } }
        /// <summary>
        /// Before the download finishes, bytes and text quietly give empty values, whereas Unity
        /// also logs an error telling the caller to yield the download or wait for isDone.
        /// </summary>
        public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }

        public string text
        {
            get
            {
                if (!m_done) return "";
                string s = Encoding.UTF8.GetString(m_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override bool keepWaiting { get { return !m_done; } }

        /// <summary>
        /// Dispose does nothing here, so a running download still completes, whereas Unity's
        /// Dispose aborts an unfinished download and frees its resources.
        /// </summary>
        public void Dispose() {}

        void Start(byte[] postData, Dictionary<string, string> headers)
        {
            if (string.IsNullOrEmpty(m_url)) { Finish(null, "<url> malformed"); return; }

            string path = null;
            if (m_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try { path = new Uri(m_url).LocalPath; }
                catch (UriFormatException) { path = m_url.Substring("file://".Length); }
            }
            else if (Path.IsPathRooted(m_url) && !m_url.Contains("://"))
            {
                path = m_url;
            }
            if (path != null)
            {
                try { Finish(File.ReadAllBytes(path), null); }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { Finish(null, "Couldn't open file " + path); }
                return;
            }

            if (!m_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !m_url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Finish(null, "<url> malformed");
                return;
            }

            Task.Run(() => Download(postData, headers));
        }

        async Task Download(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                using (var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, m_url))
                {
                    if (postData != null) request.Content = new ByteArrayContent(postData);
                    if (headers != null)
                        foreach (var h in headers)
                            if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (HttpResponseMessage response = await s_http.SendAsync(request).ConfigureAwait(false))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        var hs = new Dictionary<string, string>();
                        hs["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        foreach (var h in response.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        foreach (var h in response.Content.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        m_headers = hs;
                        string err = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                        Finish(body, err);
                    }
                }
            }
            catch (HttpRequestException e)
            {
                Finish(null, e.InnerException != null && e.InnerException.Message.Length > 0 ? e.InnerException.Message : "Couldn't resolve host");
            }
            catch (TaskCanceledException)
            {
                Finish(null, "Request timeout");
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        void Finish(byte[] body, string err)
        {
            m_bytes = body ?? new byte[0];
            m_error = err;
            m_done = true;
        }
    }
}
