// Stand-in for Unity's WWW and WWWForm: a real HTTP request made with HttpClient in the background.
// When the GAME_API_URL setting is set, the scheme, host and port of every URL are replaced by it (path
// and query kept), so the game talks to the local stand-in server. Asking isDone (or yielding the WWW in
// a coroutine) waits for the answer, so simulated time does not run ahead of the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

        private string m_Url;
        private Task m_Task;
        private CancellationTokenSource m_Cancel = new CancellationTokenSource();
        private byte[] m_Bytes = new byte[0];
        private string m_Error;
        private Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
        private Texture2D m_Texture;
        private AudioClip m_AudioClip;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        /// <summary>POSTs postData (with the headers) when given, else GETs the URL.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            string target = RequestUrl(url);
            m_Task = Task.Run(() => Fetch(target, postData, headers));
        }

        /// <summary>The URL the request goes to: GAME_API_URL's scheme, host and port with the URL's path and query.</summary>
        private static string RequestUrl(string url)
        {
            string apiUrl = Environment.GetEnvironmentVariable("GAME_API_URL");
            Uri uri;
            if (string.IsNullOrEmpty(apiUrl) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
                return url;
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                return url;
            return apiUrl.TrimEnd('/') + uri.PathAndQuery;
        }

        private void Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    m_Error = "<url> malformed";
                    return;
                }
                if (uri.IsFile)
                {
                    m_Bytes = File.ReadAllBytes(uri.LocalPath);
                    return;
                }

                HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
                if (postData != null)
                    request.Content = new ByteArrayContent(postData);
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }

                using (HttpResponseMessage response = s_Client.Send(request, m_Cancel.Token))
                {
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                        m_ResponseHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                        m_ResponseHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    m_ResponseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;

                    MemoryStream body = new MemoryStream();
                    response.Content.ReadAsStream().CopyTo(body);
                    m_Bytes = body.ToArray();
                    if ((int)response.StatusCode >= 400)
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                // Unreachable host, refused connection, time-out, cancelled: the message is the error.
                Exception inner = e;
                while (inner.InnerException != null)
                    inner = inner.InnerException;
                m_Error = inner.Message;
            }
        }

        /// <summary>Waits for the answer (at most the request time-out).</summary>
        private void Wait()
        {
            try
            {
                m_Task.Wait();
            }
            catch (AggregateException)
            {
            }
        }

        public override bool keepWaiting { get { return !isDone; } }

        public string url { get { return m_Url; } }

        public bool isDone
        {
            get
            {
                Wait();
                return true;
            }
        }

        public float progress { get { return isDone ? 1f : 0f; } }

        /// <summary>Null on success; the HTTP status ("404 Not Found") or the connection error otherwise.</summary>
        public string error
        {
            get
            {
                Wait();
                return m_Error;
            }
        }

        public byte[] bytes
        {
            get
            {
                Wait();
                return m_Bytes;
            }
        }

        public int bytesDownloaded { get { return bytes.Length; } }

        /// <summary>The answer as UTF-8 text (without a byte-order mark).</summary>
        public string text
        {
            get
            {
                byte[] data = bytes;
                int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, start, data.Length - start);
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get
            {
                Wait();
                return m_ResponseHeaders;
            }
        }

        /// <summary>The answer as a texture of the image's size (blank pixels); 8 x 8 when it is not an image.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(8, 8);
                    m_Texture.name = m_Url;
                    m_Texture.LoadImage(bytes);
                }
                return m_Texture;
            }
        }

        public AudioClip audioClip { get { return GetAudioClip(false); } }

        public AudioClip GetAudioClip(bool threeD)
        {
            return GetAudioClip(threeD, false);
        }

        /// <summary>The answer as a clip: a silent placeholder named after the URL (the sound is not decoded).</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            if (m_AudioClip == null)
            {
                Wait();
                m_AudioClip = AudioClip.Placeholder(m_Url);
            }
            return m_AudioClip;
        }

        public void Dispose()
        {
            m_Cancel.Cancel();
        }

        #region escaping
        private const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

        /// <summary>Escapes a string for a URL as Unity does: spaces as '+', other unsafe bytes as %xx.</summary>
        public static string EscapeURL(string s)
        {
            return EscapeURL(s, Encoding.UTF8);
        }

        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null)
                return null;
            StringBuilder result = new StringBuilder();
            byte[] data = e.GetBytes(s);
            for (int i = 0; i < data.Length; i++)
            {
                byte b = data[i];
                if (b == ' ')
                    result.Append('+');
                else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0)
                    result.Append('%').Append(b.ToString("x2"));
                else
                    result.Append((char)b);
            }
            return result.ToString();
        }

        public static string UnEscapeURL(string s)
        {
            return UnEscapeURL(s, Encoding.UTF8);
        }

        public static string UnEscapeURL(string s, Encoding e)
        {
            if (s == null)
                return null;
            if (s.IndexOf('%') < 0 && s.IndexOf('+') < 0)
                return s;
            List<byte> data = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '+')
                    data.Add((byte)' ');
                else if (c == '%' && i + 2 < s.Length && IsHex(s[i + 1]) && IsHex(s[i + 2]))
                {
                    data.Add(Convert.ToByte(s.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                    data.AddRange(e.GetBytes(c.ToString()));
            }
            return e.GetString(data.ToArray());
        }

        private static bool IsHex(char c)
        {
            return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
        }
        #endregion
    }

    /// <summary>Fields for a POST, sent form-urlencoded.</summary>
    public class WWWForm
    {
        private StringBuilder m_Fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_Fields.Length > 0)
                m_Fields.Append('&');
            m_Fields.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(m_Fields.ToString()); } }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                result["Content-Type"] = "application/x-www-form-urlencoded";
                return result;
            }
        }
    }
}
