/*
 * Drives the music features end to end: each test builds a script of host commands (wait, send,
 * click, text, ls, prefs, quit), runs it through HostRun.Run on a fresh save folder and checks the
 * printed log. OpenPlayer shows the player popup, Search fills and submits the search bar, and
 * Taps and Calibration turn pauses into timed clicks on the planet. ReturningPlayer adds a music
 * folder of blank WAV files, so those songs are imported as library songs. The network test sets
 * GAME_NETWORK in this process, which the started host inherits, and clears it afterwards.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

/// <summary>
/// The music player (built-in, library and store songs), song analysis, tapping with the beat and
/// the information bar, run through the host.
/// </summary>
public class MusicTests
{
    /// <summary>
    /// Scene paths used as click, text and ls targets; the cell prefixes take the row index as
    /// their suffix, so Library + "16" is the first row after the 16 built-in songs.
    /// </summary>
    const string Player = "PopupManager/MusicPlayerPopup/";
    const string Library = Player + "Library/Table/Content/LibraryMusicViewCell_";
    const string Store = Player + "TopSongs/Table/Content/ItunesMusicViewCell_";

    /// <summary>
    /// Every test that opens the player starts with this, so later clicks and reads find the popup
    /// already shown.
    /// </summary>
    const string OpenPlayer = "wait 2\nsend MusicPlayerNew ShowMusicPlayer\nwait 1\nclick " + Player + "decoration\n";

    /// <summary>A save folder of a returning player (no tutorial); its music folder holds the WAV files named.</summary>
    static string ReturningPlayer(params string[] librarySongs)
    {
        string dir = HostRun.ReturningPlayer();
        // The music folder is created even with no songs, so the host finds an empty library
        // rather than no folder.
        Directory.CreateDirectory(Path.Combine(dir, "music"));
        foreach (string song in librarySongs)
            WriteWav(Path.Combine(dir, "music", song + ".wav"), 90);
        return dir;
    }

    /// <summary>A WAV file of seconds of 8 kHz mono sound (blank).</summary>
    static void WriteWav(string path, int seconds)
    {
        // One byte per sample at 8 kHz mono, so 90 s gives 720000 data bytes and a RIFF size of
        // 720036; the 36 counts the header bytes after that size field, up to the data.
        int length = seconds * 8000;
        using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
        {
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(36 + length);
            writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            // The five ints fill the 16-byte fmt chunk and give 8000 bytes per second, which is
            // what makes length match seconds.
            foreach (int value in new[] { 16, 0x10001, 8000, 8000, 0x80001 })
                writer.Write(value);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(length);
            // Zero bytes make the blank sound; only the file's length matters to the tests, such
            // as the 90 s song ending within a wait of 91.
            writer.Write(new byte[length]);
        }
    }

    /// <summary>Types term in the search bar and ends the edit.</summary>
    static string Search(string term)
    {
        // The text is set on the SearchBar node, but the end of the edit is sent to the player
        // node itself, which runs the search; the wait of 1 lets the results list fill.
        return "send " + Player + "Search/SearchBar set_text " + term + "\nsend " + Player + " OnSearchBarInputEnds\nwait 1\n";
    }

    /// <summary>Taps on the planet, each after the given pause (seconds; a click itself takes a 0.05 s frame).</summary>
    static string Taps(params double[] pauses)
    {
        StringBuilder script = new StringBuilder();
        foreach (double pause in pauses)
            script.Append("wait ").Append(pause.ToString(System.Globalization.CultureInfo.InvariantCulture)).Append("\nclick ScrollInput\n");
        return script.ToString();
    }

    /// <summary>Plays the first built-in song and learns a beat of 0.5 s from 8 taps.</summary>
    const string PlayAndCalibrate = OpenPlayer + "click " + Library + "0\nback\n";

    static string Calibration()
    {
        // Each pause of 0.45 s plus the 0.05 s frame of the click spaces the eight taps 0.5 s
        // apart, which the host reports as a beat of 0.500 s.
        return Taps(0.45, 0.45, 0.45, 0.45, 0.45, 0.45, 0.45, 0.45);
    }

    /// <summary>The shipped patterns' notes in beats (PatternConfiguration), by id.</summary>
    static readonly string[] Patterns = { "112", "211", "121", "2211", "1122", "1221", "2112", "1112", "2111", "1211",
        "11211", "22112", "12121", "21211", "111122", "221111", "121212", "212121", "112112", "211211" };

    [Fact]
    public void BeatTapsCountTheComboAndEveryPatternIsUnlocked()
    {
        // after calibration: each pattern tapped after a rest of 3 beats (a pattern that starts or ends
        // another must not cut it short); then a tap half a beat late breaks the combo
        StringBuilder taps = new StringBuilder();
        foreach (string notes in Patterns)
        {
            // A pause of 1.45 s spaces this tap 1.5 s, three beats, after the previous one.
            taps.Append(Taps(1.45));
            foreach (char note in notes)
                taps.Append(Taps((note - '0') * 0.5 - 0.05));
        }
        // The final Taps(0.7) lands 0.75 s after the last tap, half a beat off the 0.5 s grid,
        // which breaks the combo.
        string output = HostRun.Run(PlayAndCalibrate + "send TapWithBeat set_TapWithPatternMode True\n" + Calibration()
            + taps + Taps(0.7) + "prefs\nquit\n", ReturningPlayer());
        Assert.Contains("[TapWithBeat] Calibrated: beat 0.500 s", output);
        Assert.Contains("[TapWithBeat] Pattern 0 tapped, bonus x2", output);
        Assert.Contains("Tap effect: cash +2", output);
        Assert.Contains("[TapWithBeat] Pattern 19 tapped, bonus x4", output);
        // 113 is the 20 rest taps plus the 93 notes of the twenty patterns (3 of three notes, 7 of
        // four, 4 of five and 6 of six).
        Assert.Contains("[TapWithBeat] Off the beat, combo 113 broken", output);
        Assert.Contains("MAX_COMBO = 113", output);
        for (int i = 0; i < Patterns.Length; i++)
            Assert.Contains("TAP_PATTERN_" + i + " = 1", output);
    }

    [Fact]
    public void MusicPlayerPlaysSearchesAndStops()
    {
        // The one library song is imported after the 16 built-in ones; searching "rover" keeps row
        // 15 and drops row 14, the song being played.
        string output = HostRun.Run(OpenPlayer + "click " + Library + "14\nwait 1\n"
            + Search("rover")
            + "ls " + Player + "Library/Table/Content\nsend MusicPlayerNew Stop\nquit\n", ReturningPlayer("Kite Parade - Static Bloom"));
        Assert.Contains("[MusicPlayer] 16 built-in songs", output);
        Assert.Contains("[MusicPlayer] Imported 1 songs from the library", output);
        Assert.Contains("[MusicPlayer] Playing Cosmic Cruise by Lightcrawler (E major)", output);
        Assert.Contains("LibraryMusicViewCell_15 [", output);
        Assert.DoesNotContain("LibraryMusicViewCell_14 [", output);
        Assert.Contains("[MusicPlayer] Stopped Cosmic Cruise", output);
    }

    [Fact]
    public void WithoutNetworkTheStoreListsShowTheNoInternetPopup()
    {
        // Set before Run, because the started host copies this process's environment.
        Environment.SetEnvironmentVariable("GAME_NETWORK", "off");
        try
        {
            // Opening the store tab with the network off must show the popup and never reach the
            // web API.
            string output = HostRun.Run(OpenPlayer + "click " + Player + "Tabs/TopSongsButton\nwait 1\ntext PopupManager/SimplePopup\nquit\n", ReturningPlayer());
            Assert.Contains("SimplePopup/descriptionText: No internet connection.", output);
            Assert.DoesNotContain("[MusicDataAPI]", output);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_NETWORK", null);
        }
    }

    [Fact]
    public void StoreListsFillFromTheWebApiAndThePreviewStreams()
    {
        // Row 0 of the library is played first, so the song can be heard resuming when the preview
        // is closed with back.
        string output = HostRun.Run(OpenPlayer + "click " + Library + "0\nclick " + Player + "Tabs/TopSongsButton\nwait 1\n"
            + "text " + Store + "0\n" + Search("juno")
            + "click " + Store + "1\nwait 2\ntext PopupManager/ItunesPreviewPopup\nwait 3\nback\nwait 1\nls PopupManager\nquit\n",
            ReturningPlayer());
        Assert.Contains("[MusicDataAPI] 8 songs from https://itunes.apple.com/us/rss/topsongs/limit=25/json", output);
        Assert.Contains("ItunesMusicViewCell_0/txtTitle: Neon Harbor", output);
        Assert.Contains("ItunesMusicViewCell_0/starBadge/starBadgeRank: 1", output);
        Assert.Contains("[MusicDataAPI] 2 songs from https://itunes.apple.com/search?term=juno", output);
        Assert.Contains("[MusicUtils] streaming https://audio.itunes.apple.com/previews/1003.wav (30 s)", output);
        Assert.Contains("ItunesPreviewPopup/SongName: Slow Comet", output);
        // back: the preview stops, the player shows again and the song that played before plays again
        Assert.Contains("[MusicUtils] stopped https://audio.itunes.apple.com/previews/1003.wav", output);
        Assert.Contains("  MusicPlayerPopup [MusicPlayerPopUp]", output);
        // Once from the first click and once after back from the preview.
        Assert.Equal(2, Count(output, "[MusicPlayer] Playing Space Duster"));
    }

    [Fact]
    public void LibrarySongGetsItsKeyFromTheApiCachedForTheNextStart()
    {
        // The artist and title in the file name, split at " - ", name the key cache file written
        // next.
        string save = ReturningPlayer("Juno Vale - Slow Comet");
        // a damaged cache of the song is read, fails and is written anew
        File.WriteAllText(Path.Combine(save, "Key_Juno Vale_Slow Comet"), "not a saved key");
        // The wait of 91 s outlasts the 90 s WAV file, so the song ends during the run.
        string first = HostRun.Run(OpenPlayer + "text " + Library + "16\nclick " + Library + "16\nwait 91\nquit\n", save);
        Assert.Contains("[MusicPlayer] Analyzed Slow Comet: E minor, 8 chords", first);
        Assert.Contains("LibraryMusicViewCell_16/keyField/major: E minor", first);
        Assert.Contains("Planet style: E minor", first);
        // the 90 s file ends and the next song plays
        Assert.Contains("[MusicPlayer] Playing Space Duster", first);

        // The second run on the same save makes no music request, because the key written by the
        // first run is read from the cache.
        string second = HostRun.Run("wait 2\nquit\n", save);
        Assert.DoesNotContain("Music request completed!", second);
    }

    [Fact]
    public void TipEveryThirtySecondsHiddenWhileThePatternMarqueeShows()
    {
        string output = HostRun.Run(PlayAndCalibrate + "wait 31\ntext InformationBarController\n"
            + "send TapWithBeat set_TapWithPatternMode True\n" + Calibration() + Taps(0.45) + "text InformationBarController\nquit\n",
            ReturningPlayer());
        Assert.Contains("InformationBarController/displayText: Tap with the beat of the song to build a combo.", output);
        // The last echoed text command is the one after the pattern taps; nothing after it may
        // show a displayText.
        int marquee = output.LastIndexOf("> text InformationBarController");
        Assert.DoesNotContain("displayText", output.Substring(marquee));
    }

    [Fact]
    public void UnknownLibrarySongKeepsNoKey()
    {
        // The API answers 404 for this song, so row 16 gets no key field at all.
        string output = HostRun.Run(OpenPlayer + "text " + Library + "16\nquit\n", ReturningPlayer("Nobody Known - Garage Demo"));
        Assert.Contains("[MusicPlayer] No key for Garage Demo: 404 Not Found", output);
        Assert.DoesNotContain("LibraryMusicViewCell_16/keyField/major", output);
    }

    [Fact]
    public void TapsTooFastForABeatCalibrateAgain()
    {
        // Eight taps with no pause are only 0.05 s apart, too fast to calibrate; the normal
        // calibration after them must still succeed.
        string output = HostRun.Run(PlayAndCalibrate + Taps(0, 0, 0, 0, 0, 0, 0, 0) + Calibration() + "quit\n", ReturningPlayer());
        Assert.Contains("[TapWithBeat] Calibration failed", output);
        Assert.Contains("[TapWithBeat] Calibrated: beat 0.500 s", output);
    }

    [Fact]
    public void EmptyStoreSearchShowsTheTopChartAgain()
    {
        // The second click on the top songs tab followed by an end of edit, with no text set, must
        // bring the chart back.
        string output = HostRun.Run(OpenPlayer + "click " + Player + "Tabs/TopSongsButton\nwait 1\n"
            + Search("juno")
            + "click " + Player + "Tabs/TopSongsButton\nsend " + Player + " OnSearchBarInputEnds\nwait 1\n"
            + "text " + Store + "7\nquit\n", ReturningPlayer());
        // The search gave 2 rows, so a row 7 shows the 8 chart songs are listed again.
        Assert.Contains("ItunesMusicViewCell_7/txtTitle: Quiet Machines", output);
    }

    [Fact]
    public void SongCoolDownIsKeptCountedDownAndShown()
    {
        string save = ReturningPlayer();
        // The cool-down file is written with BinaryFormatter as a string-to-int dictionary, the
        // form the host reads back.
        using (FileStream file = File.Create(Path.Combine(save, "SongsCoolDown")))
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file,
                new System.Collections.Generic.Dictionary<string, int> { { "Space Duster", 90 } });
        string output = HostRun.Run(OpenPlayer + "text " + Library + "0\nback\nwait 90\nsend MusicPlayerNew ShowMusicPlayer\nwait 1\n"
            + "text " + Library + "0\nquit\n", save);
        // Contains matches any "1:2x" shown after the first seconds of the run have passed.
        Assert.Contains("LibraryMusicViewCell_0/txtCoolDown: 1:2", output);
        // Only the first reading shows a cool-down; after the wait of 90 s the row has none.
        Assert.Equal(1, Count(output, "txtCoolDown"));
    }

    static int Count(string text, string part)
    {
        int count = 0;
        // Searching again from i + 1 counts overlapping matches as well.
        for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1))
            count++;
        return count;
    }
}
