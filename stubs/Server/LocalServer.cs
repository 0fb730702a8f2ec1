// Stand-in for the music web APIs (music identify, store top chart/search, hot tracks, previews): one loopback HTTP server answering from Server/catalogue.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// Answers music web requests from a loopback HTTP server, using the songs array of
/// Server/catalogue.json. Start runs under a lock and only once. It loads the catalogue, then finds
/// a free port by briefly opening a TCP listener on port 0. It then starts a background thread that
/// passes each request to the thread pool until the listener stops. Answer picks a handler by path:
/// song lookup, search, hot tracks, top chart or preview. Unknown paths or songs get a 404 JSON
/// error.
/// </summary>
public static class LocalServer
{
    private const int PreviewSeconds = 30;
    private const int PreviewRate = 8000;

    private static HttpListener listener;
    private static string baseAddress;
    private static JsonArray catalogue;

    /// <summary>Starts the server once and returns its base address ("http://127.0.0.1:port").</summary>
    public static string Start()
    {
        lock (typeof(LocalServer))
        {
            if (listener != null)
                return baseAddress;
            catalogue = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Server", "catalogue.json")))["songs"].AsArray();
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
        string path = context.Request.Url.AbsolutePath;
        Dictionary<string, string> query = Query(context.Request.Url.Query);
        JsonNode answer = null;
        byte[] body = null;
        if (path == "/v1/query_song")
            answer = QuerySong(Param(query, "name"), Param(query, "artist"));
        else if (path == "/search")
            answer = Results(Search(Param(query, "term")), Limit(Param(query, "limit")), false);
        else if (path == "/v1/hot_tracks")
            answer = Results(Where("hot"), 0, true);
        else if (path.Contains("/rss/topsongs/limit="))
            answer = Results(Where("rank"), Limit(path.Substring(path.IndexOf("limit=") + 6).Split('/')[0]), false);
        else if (path.StartsWith("/previews/") && FindById(Path.GetFileNameWithoutExtension(path)) != null)
            body = Preview();

        int status = answer != null || body != null ? 200 : 404;
        if (body == null)
            body = Encoding.UTF8.GetBytes(answer != null ? answer.ToJsonString() : "{\"error\":\"not found\"}");
        try
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = path.StartsWith("/previews/") ? "audio/wav" : "application/json";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>The catalogue song of that name (and artist, if given): key, tempo and chords; null (404) if unknown.</summary>
    private static JsonNode QuerySong(string name, string artist)
    {
        foreach (JsonNode song in catalogue)
        {
            if (name.Length == 0 || !Same(Text(song, "name"), name) || (artist.Length > 0 && !Same(Text(song, "artist"), artist)))
                continue;
            JsonObject answer = new JsonObject();
            foreach (string field in new[] { "name", "artist", "album", "key", "tempo" })
                answer[field] = song[field].DeepClone();
            answer["chord"] = song["chords"].DeepClone();
            JsonArray distinct = new JsonArray();
            List<string> seen = new List<string>();
            foreach (JsonNode chord in song["chords"].AsArray())
            {
                if (!seen.Contains(Text(chord, "name")))
                {
                    seen.Add(Text(chord, "name"));
                    distinct.Add(Text(chord, "name"));
                }
            }
            answer["distinct_chord"] = distinct;
            return answer;
        }
        return null;
    }

    private static List<JsonNode> Search(string term)
    {
        List<JsonNode> found = new List<JsonNode>();
        term = term.Trim().ToLowerInvariant();
        foreach (JsonNode song in catalogue)
        {
            string text = (Text(song, "name") + "\n" + Text(song, "artist") + "\n" + Text(song, "album")).ToLowerInvariant();
            if (term.Length > 0 && text.Contains(term))
                found.Add(song);
        }
        return found;
    }

    /// <summary>The songs with a "hot" flag, or a chart "rank" (in rank order).</summary>
    private static List<JsonNode> Where(string field)
    {
        List<JsonNode> songs = new List<JsonNode>();
        foreach (JsonNode song in catalogue)
        {
            if (field == "hot" ? (bool)song["hot"] : (int)song["rank"] > 0)
                songs.Add(song);
        }
        if (field == "rank")
            songs.Sort(delegate (JsonNode a, JsonNode b) { return ((int)a["rank"]).CompareTo((int)b["rank"]); });
        return songs;
    }

    /// <summary>{"resultCount", "results": [{trackId, trackName, artistName, collectionName, trackTimeMillis, previewUrl[, key]}]}.</summary>
    private static JsonNode Results(List<JsonNode> songs, int limit, bool withKey)
    {
        JsonArray results = new JsonArray();
        // A limit of zero or less returns every match, and a missing or unparsable limit also
        // becomes zero; the iTunes Search API instead returns at most 50 results unless told
        // otherwise.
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

    /// <summary>A WAV file (8-bit mono) PreviewSeconds long; the sound itself is blank.</summary>
    private static byte[] Preview()
    {
        // A real store preview carries recorded audio. Here every known song gets the same
        // 30-second, 8000 Hz, 8-bit mono WAV whose samples are all zero.
        int length = PreviewSeconds * PreviewRate;
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(Encoding.ASCII.GetBytes("RIFF"));
        writer.Write(36 + length);
        writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        writer.Write(16);
        writer.Write((short)1);
        writer.Write((short)1);
        writer.Write(PreviewRate);
        writer.Write(PreviewRate);
        writer.Write((short)1);
        writer.Write((short)8);
        writer.Write(Encoding.ASCII.GetBytes("data"));
        writer.Write(length);
        writer.Write(new byte[length]);
        return stream.ToArray();
    }

    private static Dictionary<string, string> Query(string query)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        foreach (string pair in query.TrimStart('?').Split('&'))
        {
            int equals = pair.IndexOf('=');
            if (equals > 0)
                values[Uri.UnescapeDataString(pair.Substring(0, equals))] = Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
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
}
