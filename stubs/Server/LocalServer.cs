// Stand-in for the web APIs the game's music code reaches: the music-identify API
// (playerapi.getjamn.com/v1/query_song, MusicIdentify), the music store (itunes.apple.com: top chart
// and search), our hot tracks (playerapi.getjamn.com/v1/hot_tracks) and the store's song previews.
// One small HTTP server on loopback answers them all from the song catalogue it ships
// (Server/catalogue.json beside the build), searching it. WWW reaches it through GAME_API_URL: the
// scheme, host and port of the game's URLs are replaced, the paths below are kept.
//   GET /v1/query_song?name=&artist=&album=[&duration=]  the song's key, tempo and chords; 404 unknown
//   GET /{country}/rss/topsongs/limit={n}/json           the top chart (catalogue "rank" order)
//   GET /search?term=&country=&limit=                    songs whose name, artist or album hold term
//   GET /v1/hot_tracks?country=                          our hot tracks (catalogue "hot"), with keys
//   GET /previews/{id}.wav                               the 30 s preview (silence, 8 kHz mono)
// The store lists answer {"resultCount": n, "results": [{trackId, trackName, artistName,
// collectionName, trackTimeMillis, previewUrl[, key]}]}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Text.Json.Nodes;

public static class LocalServer
{
    public const int PreviewSeconds = 30;
    private const int PreviewRate = 8000;

    private static HttpListener listener;
    private static string baseAddress;
    private static JsonArray catalogue;

    /// <summary>
    /// Starts the server once (later calls give the same address) and returns its base address,
    /// e.g. "http://127.0.0.1:51234".
    /// </summary>
    public static string Start()
    {
        lock (typeof(LocalServer))
        {
            if (listener != null)
                return baseAddress;
            string path = Path.Combine(AppContext.BaseDirectory, "Server", "catalogue.json");
            catalogue = JsonNode.Parse(File.ReadAllText(path))["songs"].AsArray();

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            baseAddress = "http://127.0.0.1:" + port;
            listener = new HttpListener();
            listener.Prefixes.Add(baseAddress + "/");
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
            return baseAddress;
        }
    }

    private static void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(delegate { Answer(context); });
        }
    }

    private static void Answer(HttpListenerContext context)
    {
        int status = 200;
        byte[] body;
        string contentType = "application/json";
        try
        {
            string path = context.Request.Url.AbsolutePath;
            Dictionary<string, string> query = Query(context.Request.Url.Query);
            JsonNode answer = null;
            if (path == "/v1/query_song")
                answer = QuerySong(query);
            else if (path == "/search")
                answer = Results(Search(Param(query, "term")), Limit(Param(query, "limit")), false);
            else if (path == "/v1/hot_tracks")
                answer = Results(HotTracks(), 0, true);
            else if (path.EndsWith("/json") && path.Contains("/rss/topsongs/"))
                answer = Results(TopSongs(), Limit(path.Substring(path.IndexOf("limit=") + 6).Split('/')[0]), false);
            else if (path.StartsWith("/previews/"))
            {
                JsonNode song = FindById(Path.GetFileNameWithoutExtension(path));
                if (song != null)
                {
                    contentType = "audio/wav";
                    body = Preview();
                    Send(context, status, contentType, body);
                    return;
                }
            }

            if (answer == null)
            {
                status = 404;
                answer = new JsonObject();
                answer["error"] = "not found";
            }
            body = Encoding.UTF8.GetBytes(answer.ToJsonString());
        }
        catch (Exception e)
        {
            status = 500;
            body = Encoding.UTF8.GetBytes("{\"error\":\"" + e.Message.Replace("\"", "'") + "\"}");
        }
        Send(context, status, contentType, body);
    }

    private static void Send(HttpListenerContext context, int status, string contentType, byte[] body)
    {
        try
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
        catch (Exception)
        {
        }
    }

    #region Music identify
    /// <summary>
    /// The catalogue song of that name (and artist, when given): its key, tempo and chords; null
    /// (404) when the catalogue does not know it.
    /// </summary>
    private static JsonNode QuerySong(Dictionary<string, string> query)
    {
        string name = Param(query, "name");
        string artist = Param(query, "artist");
        if (name.Length == 0)
            return null;
        foreach (JsonNode song in catalogue)
        {
            if (!Same(Text(song, "name"), name) || (artist.Length > 0 && !Same(Text(song, "artist"), artist)))
                continue;
            JsonObject answer = new JsonObject();
            answer["name"] = Text(song, "name");
            answer["artist"] = Text(song, "artist");
            answer["album"] = Text(song, "album");
            answer["key"] = Text(song, "key");
            answer["tempo"] = (int)song["tempo"];
            answer["chord"] = song["chords"].DeepClone();
            JsonArray distinct = new JsonArray();
            List<string> seen = new List<string>();
            foreach (JsonNode chord in song["chords"].AsArray())
            {
                string chordName = Text(chord, "name");
                if (!seen.Contains(chordName))
                {
                    seen.Add(chordName);
                    distinct.Add(chordName);
                }
            }
            answer["distinct_chord"] = distinct;
            return answer;
        }
        return null;
    }
    #endregion

    #region Store
    private static List<JsonNode> Search(string term)
    {
        List<JsonNode> found = new List<JsonNode>();
        term = term.Trim().ToLowerInvariant();
        if (term.Length == 0)
            return found;
        foreach (JsonNode song in catalogue)
        {
            if (Text(song, "name").ToLowerInvariant().Contains(term) || Text(song, "artist").ToLowerInvariant().Contains(term)
                || Text(song, "album").ToLowerInvariant().Contains(term))
                found.Add(song);
        }
        return found;
    }

    private static List<JsonNode> TopSongs()
    {
        List<JsonNode> chart = new List<JsonNode>();
        foreach (JsonNode song in catalogue)
        {
            if ((int)song["rank"] > 0)
                chart.Add(song);
        }
        chart.Sort(delegate (JsonNode a, JsonNode b) { return ((int)a["rank"]).CompareTo((int)b["rank"]); });
        return chart;
    }

    private static List<JsonNode> HotTracks()
    {
        List<JsonNode> hot = new List<JsonNode>();
        foreach (JsonNode song in catalogue)
        {
            if ((bool)song["hot"])
                hot.Add(song);
        }
        return hot;
    }

    private static JsonNode Results(List<JsonNode> songs, int limit, bool withKey)
    {
        JsonArray results = new JsonArray();
        for (int i = 0; i < songs.Count && (limit <= 0 || i < limit); i++)
        {
            JsonNode song = songs[i];
            JsonObject track = new JsonObject();
            track["trackId"] = (int)song["id"];
            track["trackName"] = Text(song, "name");
            track["artistName"] = Text(song, "artist");
            track["collectionName"] = Text(song, "album");
            track["trackTimeMillis"] = (int)song["duration"];
            track["previewUrl"] = "https://audio.itunes.apple.com/previews/" + (int)song["id"] + ".wav";
            if (withKey)
                track["key"] = Text(song, "key");
            results.Add(track);
        }
        JsonObject answer = new JsonObject();
        answer["resultCount"] = results.Count;
        answer["results"] = results;
        return answer;
    }

    private static JsonNode FindById(string id)
    {
        foreach (JsonNode song in catalogue)
        {
            if (((int)song["id"]).ToString() == id)
                return song;
        }
        return null;
    }

    /// <summary>
    /// A WAV file of PreviewSeconds of silence.
    /// </summary>
    private static byte[] Preview()
    {
        int dataLength = PreviewSeconds * PreviewRate;
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(Encoding.ASCII.GetBytes("RIFF"));
        writer.Write(36 + dataLength);
        writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        writer.Write(16);
        writer.Write((short)1);
        writer.Write((short)1);
        writer.Write(PreviewRate);
        writer.Write(PreviewRate);
        writer.Write((short)1);
        writer.Write((short)8);
        writer.Write(Encoding.ASCII.GetBytes("data"));
        writer.Write(dataLength);
        byte[] silence = new byte[dataLength];
        for (int i = 0; i < silence.Length; i++)
            silence[i] = 128;
        writer.Write(silence);
        writer.Flush();
        return stream.ToArray();
    }
    #endregion

    #region Helpers
    private static Dictionary<string, string> Query(string query)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        foreach (string pair in query.TrimStart('?').Split('&'))
        {
            if (pair.Length == 0)
                continue;
            int equals = pair.IndexOf('=');
            string key = equals < 0 ? pair : pair.Substring(0, equals);
            string value = equals < 0 ? "" : pair.Substring(equals + 1);
            values[Uri.UnescapeDataString(key)] = Uri.UnescapeDataString(value.Replace('+', ' '));
        }
        return values;
    }

    private static string Param(Dictionary<string, string> query, string name)
    {
        string value;
        return query.TryGetValue(name, out value) ? value : "";
    }

    private static int Limit(string text)
    {
        int limit;
        return int.TryParse(text, out limit) ? limit : 0;
    }

    private static string Text(JsonNode node, string name)
    {
        return (string)node[name];
    }

    private static bool Same(string a, string b)
    {
        return string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
    }
    #endregion
}
