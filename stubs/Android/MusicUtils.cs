// Stand-in for com.calvinor.util.MusicUtils (Android plugin): streams a URL (WAV length = total time, game time = current time) and lists the music library folder (GAME_MUSIC_DIR, default <persistentDataPath>/music; "Artist - Title.ext", sub-folder = album).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

public class MusicUtils
{
    private const string JavaClassName = "com.calvinor.util.MusicUtils";
    private const string UnknownTag = "<unknown>";

    private static readonly string[] audioExtensions = { ".mp3", ".m4a", ".aac", ".wav", ".ogg", ".flac" };

    private string url;
    private bool playing;
    private bool paused;
    private double totalTime;
    private double playedTime;
    private float resumedAt;

    public static void Install()
    {
        AndroidDevice.Register(JavaClassName, new MusicUtils());
    }

    public void playAudio(string audioUrl)
    {
        stopCurrentAudio();
        url = audioUrl;
        WWW stream = new WWW(audioUrl);
        if (!string.IsNullOrEmpty(stream.error))
        {
            Debug.Log("[MusicUtils] cannot stream " + audioUrl + ": " + stream.error);
            Tell("PlayAudioDidFail", stream.error);
            return;
        }
        totalTime = WavSeconds(stream.bytes);
        playedTime = 0;
        resumedAt = Time.time;
        playing = true;
        paused = false;
        Debug.Log("[MusicUtils] streaming " + audioUrl + " (" + totalTime + " s)");
        Tell("PlayAudioDidSuccess", audioUrl);
    }

    public void pauseCurrentAudio()
    {
        if (!isPlaying())
            return;
        playedTime = getCurrentTime();
        paused = true;
    }

    public void resumeCurrentAudio()
    {
        if (!playing || !paused)
            return;
        paused = false;
        resumedAt = Time.time;
    }

    public void stopCurrentAudio()
    {
        if (playing)
            Debug.Log("[MusicUtils] stopped " + url);
        playing = false;
        paused = false;
        playedTime = 0;
    }

    public double getCurrentTime()
    {
        if (!playing)
            return 0;
        double time = paused ? playedTime : playedTime + (Time.time - resumedAt);
        return Math.Min(time, totalTime);
    }

    public double getTotalTime()
    {
        return playing ? totalTime : 0;
    }

    public bool isPlaying()
    {
        return playing && !paused && getCurrentTime() < totalTime;
    }

    private static void Tell(string method, string message)
    {
        GameObject bridge = GameObject.Find("PGAudioStreamPlayerBridge");
        if (bridge != null)
            bridge.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
    }
    public string getSongList()
    {
        JsonArray songs = new JsonArray();
        string folder = Environment.GetEnvironmentVariable("GAME_MUSIC_DIR");
        if (string.IsNullOrEmpty(folder))
            folder = Path.Combine(Application.persistentDataPath, "music");
        if (!Directory.Exists(folder))
            return songs.ToJsonString();
        List<string> files = new List<string>(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
        files.Sort(StringComparer.Ordinal);
        foreach (string file in files)
        {
            if (Array.IndexOf(audioExtensions, Path.GetExtension(file).ToLowerInvariant()) < 0)
                continue;
            string title = Path.GetFileNameWithoutExtension(file);
            string artist = UnknownTag;
            int dash = title.IndexOf(" - ");
            if (dash > 0)
            {
                artist = title.Substring(0, dash).Trim();
                title = title.Substring(dash + 3).Trim();
            }
            string parent = Path.GetDirectoryName(Path.GetFullPath(file));
            string album = parent == Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) ? UnknownTag : Path.GetFileName(parent);
            JsonObject song = new JsonObject();
            song["title"] = title;
            song["artist"] = artist;
            song["album"] = album;
            song["duration"] = Path.GetExtension(file).ToLowerInvariant() == ".wav" ? (int)(WavSeconds(File.ReadAllBytes(file)) * 1000) : 0;
            song["path"] = Path.GetFullPath(file);
            songs.Add(song);
        }
        return songs.ToJsonString();
    }
    /// <summary>The length of a WAV file's sound; 0 when the data is not a WAV file.</summary>
    internal static double WavSeconds(byte[] data)
    {
        if (data.Length < 44 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(data, 8, 4) != "WAVE")
            return 0;
        int byteRate = BitConverter.ToInt32(data, 28);
        int position = 12;
        while (position + 8 <= data.Length)
        {
            string chunk = Encoding.ASCII.GetString(data, position, 4);
            int size = BitConverter.ToInt32(data, position + 4);
            if (chunk == "data")
                return byteRate > 0 ? (double)size / byteRate : 0;
            position += 8 + size;
        }
        return 0;
    }
}
