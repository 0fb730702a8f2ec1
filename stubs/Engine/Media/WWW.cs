// Stand-in for Unity's WWW: a real HTTP GET made with HttpClient in the background (file:// URLs read the
// file). When the GAME_API_URL setting is set, it replaces the scheme, host and port of every http(s) URL
// (path and query kept). Reading the answer (or yielding the WWW) waits for it, so simulated time does not
// run ahead of the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient s_Client = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

        private string m_Url;
        private System.Threading.Tasks.Task m_Task;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;

        public WWW(string url)
        {
            m_Url = url;
            m_Task = System.Threading.Tasks.Task.Run(() => Fetch(RequestUrl(url)));
        }

        private static string RequestUrl(string url)
        {
            string apiUrl = Environment.GetEnvironmentVariable("GAME_API_URL");
            Uri uri;
            if (string.IsNullOrEmpty(apiUrl) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                return url;
            return apiUrl.TrimEnd('/') + uri.PathAndQuery;
        }

        private void Fetch(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    m_Bytes = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                using (HttpResponseMessage response = s_Client.GetAsync(uri).Result)
                {
                    m_Bytes = response.Content.ReadAsByteArrayAsync().Result;
                    if ((int)response.StatusCode >= 400)
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                // Unreachable host, refused connection, time-out, bad URL, missing file: the message is the error.
                while (e.InnerException != null)
                    e = e.InnerException;
                m_Error = e.Message;
            }
        }

        public override bool keepWaiting
        {
            get
            {
                m_Task.Wait();
                return false;
            }
        }

        /// <summary>Null on success; the HTTP status ("404 Not Found") or the connection error otherwise.</summary>
        public string error
        {
            get
            {
                m_Task.Wait();
                return m_Error;
            }
        }

        public byte[] bytes
        {
            get
            {
                m_Task.Wait();
                return m_Bytes;
            }
        }

        /// <summary>The answer as UTF-8 text.</summary>
        public string text
        {
            get
            {
                byte[] data = bytes;
                int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, bom, data.Length - bom);
            }
        }

        /// <summary>A silent placeholder clip named after the URL, as long as a WAV file's sound (the sound is not decoded here; other files keep the placeholder's length).</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            m_Task.Wait();
            AudioClip clip = AudioClip.Placeholder(m_Url);
            double seconds = MusicUtils.WavSeconds(m_Bytes);
            if (seconds > 0)
                clip.m_Length = (float)seconds;
            return clip;
        }

        /// <summary>As Unity's: spaces as '+', unsafe bytes as %xx.</summary>
        public static string EscapeURL(string s)
        {
            StringBuilder result = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == ' ')
                    result.Append('+');
                else if (b < 33 || b > 126 || "@&;:<>=?\"'/\\!#%+$,{}|^[]`".IndexOf((char)b) >= 0)
                    result.Append('%').Append(b.ToString("x2"));
                else
                    result.Append((char)b);
            }
            return result.ToString();
        }

        public static string UnEscapeURL(string s)
        {
            List<byte> data = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '+')
                    data.Add((byte)' ');
                else if (s[i] == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
                {
                    data.Add(Convert.ToByte(s.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                    data.AddRange(Encoding.UTF8.GetBytes(s[i].ToString()));
            }
            return Encoding.UTF8.GetString(data.ToArray());
        }
    }
}
