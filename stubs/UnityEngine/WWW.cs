// Stand-in for UnityEngine's WWW download (a real HTTP GET through the HTTP_PROXY setting, on a background task).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Yielding it in a coroutine waits until the download is done.</summary>
    public class WWW
    {
        static readonly Dictionary<string, HttpClient> s_Clients = new Dictionary<string, HttpClient>();
        readonly string m_Url;
        volatile bool m_Done;
        string m_Error;
        byte[] m_Bytes = new byte[0];

        public WWW(string url)
        {
            m_Url = url;
            Task.Run(() => Download());
        }

        async Task Download()
        {
            try
            {
                HttpClient client = Client(new Uri(m_Url));
                using (HttpResponseMessage response = await client.GetAsync(m_Url))
                {
                    m_Bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e.GetBaseException().Message;
            }
            finally
            {
                m_Done = true;
            }
        }

        // One client per proxy setting, so a changed HTTP_PROXY (each test its own) is honoured.
        static HttpClient Client(Uri uri)
        {
            string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY") ?? Environment.GetEnvironmentVariable("http_proxy") ?? "";
            if (proxy == "" && !uri.IsLoopback)
                throw new InvalidOperationException("HTTP_PROXY is not set; refusing to reach " + uri.Host + " (only loopback traffic is allowed).");
            lock (s_Clients)
            {
                if (!s_Clients.TryGetValue(proxy, out HttpClient client))
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    if (proxy == "") handler.UseProxy = false;
                    else handler.Proxy = new WebProxy(proxy) { BypassProxyOnLocal = false };
                    s_Clients[proxy] = client = new HttpClient(handler);
                }
                return client;
            }
        }

        public string url { get { return m_Url; } }

        public bool isDone { get { return m_Done; } }

        /// <summary>Null on success; the message on failure or a non-2xx status.</summary>
        public string error { get { return m_Done ? m_Error : null; } }

        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }

        public string text { get { return m_Done ? new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF') : ""; } }

        /// <summary>A new Texture2D on each read, sized from the PNG header (1x1 if the body is not a PNG).</summary>
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                bool png = b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                return png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(1, 1);
            }
        }

        static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
    }
}
