/*
 * Keeps one song list, built-in songs first and device-library songs after, and plays songs from
 * it by index. When the on-demand bundle arrives (OnODRLoaded) or the library is imported, the
 * list is rebuilt and the playing song is kept by reference, so songIndex follows it to its new
 * place. Each import starts AnalyzeSongs, which identifies keyless library songs one request at a
 * time and caches their key and chords in files named after artist and title. Playback runs as a
 * coroutine held in playThread, and Update moves on to the next song that is not cooling down once
 * a loaded song has ended. A repeating one-second tick counts the cool-downs down; they are saved
 * when one ends, and on pause or quit.
 */
using System.Collections;
using System.Collections.Generic;
using CalviNor;
using LitJson;
using UnityEngine;

namespace PGMusic
{
    /// <summary>
    /// The music player: the built-in songs (AssetBundleHandler's on-demand bundle) followed by the
    /// device library's songs. Library songs without a key are analysed one by one through
    /// MusicIdentify; their key and chords are cached in files. A playing song sets the planet style
    /// from its key and chords. Songs played in a boss fight cool down (SongsCoolDown, seconds per
    /// song name, kept in a file).
    /// </summary>
    public class MusicPlayerNew : MonoBehaviour
    {
        public static MusicPlayerNew Instance;

        public delegate void MusicPlayerEvent();
        public static MusicPlayerEvent OnSongPlay;
        public static MusicPlayerEvent OnSongStop;
        /// <summary>
        /// The songs' data changed: a song was analysed, or songs were added to the list.
        /// </summary>
        public static MusicPlayerEvent OnSongAnalyzed;

        public static AndroidPermissionsGetter storagePermissionGetter = new AndroidPermissionsGetter("android.permission.READ_EXTERNAL_STORAGE");

        private const string MusicUtilsClass = "com.calvinor.util.MusicUtils";
        private const string CoolDownFile = "SongsCoolDown";
        private const string ChordFilePrefix = "Chords_";
        private const string KeyFilePrefix = "Key_";

        /// <summary>
        /// Every key a song can have.
        /// </summary>
        public readonly string[] KeyList = new string[]
        {
            "C major", "Db major", "D major", "Eb major", "E major", "F major",
            "F# major", "G major", "Ab major", "A major", "Bb major", "B major",
            "C minor", "C# minor", "D minor", "Eb minor", "E minor", "F minor",
            "F# minor", "G minor", "G# minor", "A minor", "Bb minor", "B minor",
        };

        [SerializeField]
        private AudioSource audioSource;

        private List<Song> songs = new List<Song>();
        private List<Song> builtInSongs = new List<Song>();
        /// <summary>
        /// Index into songs of the playing or loading song; -1 when nothing plays. Any change to
        /// the list must reset it through IndexOf on the kept Song.
        /// </summary>
        private int songIndex = -1;
        /// <summary>
        /// A song asked for before the built-in songs were loaded; it plays once they are.
        /// </summary>
        private int playOnLoad = -1;
        /// <summary>
        /// Set while paused by the player or by music being off, so that Update does not read the
        /// silent source as a finished song.
        /// </summary>
        private bool isPaused;
        private bool audioImportInProgress;
        private bool isAnalyzing;
        /// <summary>
        /// Seconds left per song name, filled in Awake from the cool-down file, or empty. Song
        /// names are the keys, so two songs with the same name share one cool-down.
        /// </summary>
        private Dictionary<string, int> songsCoolDown;

        #region Properties
        public List<Song> Songs
        {
            get { return songs; }
        }

        public int SongIndex
        {
            get { return songIndex; }
        }

        public bool AudioImportInProgress
        {
            get { return audioImportInProgress; }
        }

        public Dictionary<string, int> SongsCoolDown
        {
            // The live dictionary is returned, so the library rows read the same counts the tick
            // lowers.
            get { return songsCoolDown; }
        }

        /// <summary>
        /// The keys no song of the list has.
        /// </summary>
        public List<string> MissingKeyList
        {
            get
            {
                List<string> missing = new List<string>();
                for (int i = 0; i < KeyList.Length; i++)
                {
                    bool found = false;
                    for (int j = 0; j < songs.Count; j++)
                    {
                        // The comparison ignores case, so a key returned as "c major" still counts
                        // for "C major". "Unknown" matches no entry, so unanalysed songs fill no
                        // key.
                        if (string.Equals(songs[j].key, KeyList[i], System.StringComparison.OrdinalIgnoreCase))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        missing.Add(KeyList[i]);
                    }
                }
                return missing;
            }
        }

        /// <summary>
        /// A song is playing and it is not cooling down.
        /// </summary>
        public bool IsCurrentSongAvailable
        {
            // Also false while a song is loading, since songIndex is set before the clip is ready.
            get { return songIndex >= 0 && songIndex < songs.Count && !songsCoolDown.ContainsKey(songs[songIndex].name); }
        }
        #endregion

        #region Init
        void Awake()
        {
            Instance = this;
            // A missing or unreadable file leaves an empty dictionary, so later code can use
            // songsCoolDown without a null check.
            if (!BaseFileManager<Dictionary<string, int>>.ReadFile(CoolDownFile, out songsCoolDown))
            {
                songsCoolDown = new Dictionary<string, int>();
            }
        }

        void OnEnable()
        {
            AssetBundleHandler.OnODRLoaded += OnODRLoaded;
        }

        void OnDisable()
        {
            AssetBundleHandler.OnODRLoaded -= OnODRLoaded;
        }

        void Start()
        {
            // The built-in songs arrive later through OnODRLoaded, so songs may hold only library
            // songs, or nothing, for a while.
            AssetBundleHandler.Instance.GetODR();
            // From Android 23 the library needs the storage permission, asked for by the music
            // player popup.
            if (PluginWrapper.getAndroidOSVersion() < 23)
            {
                ImportSongsFromLibrary(false);
            }
            // The first tick comes after one second and then one every second, each taking one
            // second off every cool-down.
            InvokeRepeating("CountDownCoolDown", 1, 1);
        }

        /// <summary>
        /// The built-in songs go first in the list, before the library's.
        /// </summary>
        void OnODRLoaded()
        {
            // The Song is kept by reference before the list changes. Example: two library songs,
            // index 1 playing, four built-in songs loaded; they are put in front, and IndexOf
            // finds the same song at 5.
            Song current = GetSongAtIndex(songIndex);
            // Any earlier built-in songs are removed first, so a second load replaces them instead
            // of adding copies.
            songs.RemoveAll(IsBuiltInSong);
            builtInSongs = new List<Song>(AssetBundleHandler.Instance.ODRSongList);
            songs.InsertRange(0, builtInSongs);
            songIndex = current != null ? songs.IndexOf(current) : -1;
            Debug.Log("[MusicPlayer] " + builtInSongs.Count + " built-in songs");
            // A Play call that came before any built-in song existed runs now, with the index it
            // was given, read against the new list.
            if (playOnLoad >= 0)
            {
                Play(playOnLoad);
                playOnLoad = -1;
            }
            if (OnSongAnalyzed != null)
            {
                OnSongAnalyzed();
            }
        }

        bool IsBuiltInSong(Song song)
        {
            return builtInSongs.Contains(song);
        }

        /// <summary>
        /// The music player button: shows the music player popup.
        /// </summary>
        public void ShowMusicPlayer()
        {
            PopupManager.Instance.showPopup(new PopupParams(PopupManager.PopupPrefab.MusicPlayerPopup));
        }
        #endregion

        #region Library
        /// <summary>
        /// Reads the device's music library (again) and analyses the songs without a key.
        /// </summary>
        public void ImportSongsFromLibrary(bool showLoadingPopup)
        {
            if (audioImportInProgress)
            {
                return;
            }
            StartCoroutine(ImportSongs(showLoadingPopup));
        }

        IEnumerator ImportSongs(bool showLoadingPopup)
        {
            audioImportInProgress = true;
            if (showLoadingPopup)
            {
                PopupManager.Instance.showLoadingPopup(false, null, false, 0);
            }
            // A frame passes before the blocking native call, so the loading popup is shown before
            // the wait.
            yield return null;

            AndroidJavaClass musicUtils = new AndroidJavaClass(MusicUtilsClass);
            string libraryJson = musicUtils.CallStatic<string>("getSongList");
            List<Song> librarySongs = new List<Song>();
            // An empty answer still goes on below and drops every library song from the list.
            if (!string.IsNullOrEmpty(libraryJson))
            {
                JsonData list = JsonMapper.ToObject(libraryJson);
                for (int i = 0; i < list.Count; i++)
                {
                    Song song = new Song((string)list[i]["path"], (string)list[i]["title"], (string)list[i]["artist"],
                        (string)list[i]["album"], list[i]["duration"].ToString());
                    // A song analysed in an earlier session takes its cached key and chords here
                    // and is not sent for analysis again.
                    LoadAnalysis(song);
                    librarySongs.Add(song);
                }
            }

            Song current = GetSongAtIndex(songIndex);
            // Songs already in the list keep their place (and their analysis).
            for (int i = 0; i < librarySongs.Count; i++)
            {
                for (int j = 0; j < songs.Count; j++)
                {
                    // Matching by file path reuses the Song already in the list, keeping its
                    // analysis and letting IndexOf find the playing song below.
                    if (!IsBuiltInSong(songs[j]) && songs[j].filepath == librarySongs[i].filepath)
                    {
                        librarySongs[i] = songs[j];
                        break;
                    }
                }
            }
            // Built-in songs stay at the front; the library part is replaced as a whole, so songs
            // gone from the device leave the list.
            songs.RemoveAll(delegate (Song s) { return !IsBuiltInSong(s); });
            songs.AddRange(librarySongs);
            songIndex = current != null ? songs.IndexOf(current) : -1;

            Debug.Log("[MusicPlayer] Imported " + librarySongs.Count + " songs from the library");
            audioImportInProgress = false;
            if (showLoadingPopup)
            {
                PopupManager.Instance.closeLoadingPopup(false);
            }
            if (OnSongAnalyzed != null)
            {
                OnSongAnalyzed();
            }
            // A pass already running is not doubled; it reads songs.Count on each step, so it also
            // reaches the songs just added.
            if (!isAnalyzing)
            {
                StartCoroutine(AnalyzeSongs());
            }
        }

        /// <summary>
        /// Asks the music-identify API for the key and chords of each library song without a key, one
        /// at a time. A song it does not know keeps the key "Unknown" until the next import.
        /// </summary>
        IEnumerator AnalyzeSongs()
        {
            isAnalyzing = true;
            // Built-in songs and songs with a known key are skipped, so a pass sends requests only
            // for library songs still "Unknown".
            for (int i = 0; i < songs.Count; i++)
            {
                Song song = songs[i];
                if (IsBuiltInSong(song) || song.key != Song.UnknownKey)
                {
                    continue;
                }
                // The flag is set in the callback and checked once a frame, so only one request is
                // open at a time and the list is walked in order.
                bool done = false;
                MusicIdentify.SendMusicIdentifyRequest(song.name, song.artist, song.album, delegate (Hashtable result)
                {
                    OnSongIdentified(song, result);
                    done = true;
                }, -1, song.DurationInSeconds);
                while (!done)
                {
                    yield return null;
                }
            }
            isAnalyzing = false;
        }

        void OnSongIdentified(Song song, Hashtable result)
        {
            // On failure the key stays "Unknown" and nothing is cached, so the song is sent again
            // in the pass after the next import.
            if (!(bool)result["isSuccess"])
            {
                Debug.Log("[MusicPlayer] No key for " + song.name + ": " + result["result"]);
                return;
            }
            JsonData data = JsonMapper.ToObject((string)result["result"]);
            song.key = (string)data["key"];
            song.chords = new List<Chord>();
            JsonData chords = data["chord"];
            for (int i = 0; i < chords.Count; i++)
            {
                // Parsing with the invariant culture reads "12.5" as twelve and a half seconds
                // whatever the device's number format is.
                song.chords.Add(new Chord((string)chords[i]["name"], float.Parse(chords[i]["time"].ToString(), System.Globalization.CultureInfo.InvariantCulture)));
            }
            // Both the key and the chords are written, because LoadAnalysis takes a cached
            // analysis only when both files read.
            BaseFileManager<string>.WriteFile(KeyFilePrefix + FileName(song), song.key);
            BaseFileManager<List<Chord>>.WriteFile(ChordFilePrefix + FileName(song), song.chords);
            Debug.Log("[MusicPlayer] Analyzed " + song.name + ": " + song.key + ", " + song.chords.Count + " chords");

            // If the analysed song is the one playing, the planet style restarts with its new key
            // and chords.
            if (GetSongAtIndex(songIndex) == song)
            {
                StartPlanetStyle(song);
            }
            if (OnSongAnalyzed != null)
            {
                OnSongAnalyzed();
            }
        }

        /// <summary>
        /// The cached key and chords of a song, when it was analysed before.
        /// </summary>
        void LoadAnalysis(Song song)
        {
            string key;
            List<Chord> chords;
            if (BaseFileManager<string>.ReadFile(KeyFilePrefix + FileName(song), out key)
                && BaseFileManager<List<Chord>>.ReadFile(ChordFilePrefix + FileName(song), out chords))
            {
                song.key = key;
                song.chords = chords;
            }
        }

        static string FileName(Song song)
        {
            // Example: artist "AC/DC" and title "T.N.T." give "AC_DC_T.N.T.", since '/' is never
            // allowed in a file name. Two songs with the same artist and title share their cache
            // files.
            string name = song.artist + "_" + song.name;
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return name;
        }
        #endregion

        #region Playback
        public Song GetSongAtIndex(int index)
        {
            if (index < 0 || index >= songs.Count)
            {
                return null;
            }
            return songs[index];
        }

        /// <summary>
        /// The first song from index on (wrapping round) that is not cooling down; index itself when
        /// every song is.
        /// </summary>
        public int NextAvailableSongIndex(int index)
        {
            // Example: five songs, index 3, songs 3 and 4 cooling down: 3 and 4 are skipped and 0
            // is returned. An index below zero starts the search at song 0.
            int start = Mathf.Max(index, 0);
            for (int i = 0; i < songs.Count; i++)
            {
                int next = (start + i) % songs.Count;
                if (!songsCoolDown.ContainsKey(songs[next].name))
                {
                    return next;
                }
            }
            // Reached when every song is cooling down, or when the list is empty and the loop
            // never runs.
            return start;
        }

        public void Play(int index)
        {
            Song song = GetSongAtIndex(index);
            if (song == null)
            {
                // An index past the end is only remembered while no built-in song has loaded; once
                // they have, it is ignored.
                if (builtInSongs.Count == 0)
                {
                    playOnLoad = index;
                }
                return;
            }
            // The earlier load is stopped before the index changes, so a late clip cannot replace
            // the new song.
            StopPlayThread();
            audioSource.Stop();
            songIndex = index;
            playThread = PlaySong(song);
            StartCoroutine(playThread);
        }

        IEnumerator playThread;

        void StopPlayThread()
        {
            if (playThread != null)
            {
                StopCoroutine(playThread);
                playThread = null;
            }
        }

        IEnumerator PlaySong(Song song)
        {
            AudioClip clip = null;
            if (IsBuiltInSong(song))
            {
                List<AudioClip> bundle = AssetBundleHandler.Instance.MusicBundle;
                for (int i = 0; i < bundle.Count; i++)
                {
                    // The loop does not break, so when two clips share a song's name the last one
                    // plays.
                    if (bundle[i].name == song.name)
                    {
                        clip = bundle[i];
                    }
                }
            }
            else
            {
                WWW file = new WWW("file://" + song.filepath);
                yield return file;
                if (string.IsNullOrEmpty(file.error))
                {
                    clip = file.GetAudioClip(false, true);
                }
            }
            // Cleared once loading ends, so Update reads a silent source as the song's end only
            // after this point.
            playThread = null;
            if (clip == null)
            {
                Debug.LogWarning("[MusicPlayer] Cannot play " + song.name);
                // With no clip the index is cleared, so Update does not keep retrying the same
                // song.
                songIndex = -1;
                yield break;
            }

            audioSource.clip = clip;
            audioSource.Play();
            // With music off the song waits, paused, for resumeAudio.
            isPaused = GameSave.Music == 0;
            if (isPaused)
            {
                audioSource.Pause();
            }
            // A new song has its own beat.
            TapWithBeat.instance.CalibrationMode = true;
            StartPlanetStyle(song);
            Debug.Log("[MusicPlayer] Playing " + song.name + " by " + song.artist + " (" + song.key + ")");
            if (OnSongPlay != null)
            {
                OnSongPlay();
            }
        }

        void StartPlanetStyle(Song song)
        {
            PlanetStyleController.Instance.StopEffect();
            // A song not analysed yet shows the style with no key, together with whatever chords
            // it has.
            PlanetStyleController.Instance.StartEffect(song.key == Song.UnknownKey ? PlanetStyleController.NoKey : song.key, song.chords);
        }

        public void Stop()
        {
            StopPlayThread();
            audioSource.Stop();
            isPaused = false;
            // With nothing playing there is nothing more to do: no style is stopped and OnSongStop
            // is not raised.
            if (songIndex < 0)
            {
                return;
            }
            Debug.Log("[MusicPlayer] Stopped " + songs[songIndex].name);
            songIndex = -1;
            PlanetStyleController.Instance.StopEffect();
            if (OnSongStop != null)
            {
                OnSongStop();
            }
        }

        public void pauseAudio()
        {
            isPaused = true;
            audioSource.Pause();
        }

        public void resumeAudio()
        {
            isPaused = false;
            audioSource.UnPause();
        }

        public bool audioIsPlaying()
        {
            return audioSource.isPlaying;
        }

        /// <summary>
        /// At the end of a song the next available one plays.
        /// </summary>
        void Update()
        {
            // All four checks mean a loaded song has ended on its own: something plays, loading is
            // done, nothing paused it, and the source is silent.
            if (songIndex >= 0 && playThread == null && !isPaused && !audioSource.isPlaying)
            {
                // The search starts after the song that ended and wraps round, so the last song is
                // followed by the first one that is not cooling down.
                Play(NextAvailableSongIndex((songIndex + 1) % songs.Count));
            }
        }
        #endregion

        #region Cool down
        void CountDownCoolDown()
        {
            if (songsCoolDown.Count == 0)
            {
                return;
            }
            // The names are copied first, so entries can be lowered and removed while the loop
            // runs.
            List<string> names = new List<string>(songsCoolDown.Keys);
            bool ended = false;
            for (int i = 0; i < names.Count; i++)
            {
                songsCoolDown[names[i]]--;
                // Example: a song at 3 seconds is removed on the third tick. Zero or less also
                // ends it, so a stored 0 is removed on the first tick.
                if (songsCoolDown[names[i]] <= 0)
                {
                    songsCoolDown.Remove(names[i]);
                    ended = true;
                }
            }
            // The file is written only when a cool-down ends; the counts lowered in between are
            // saved on pause and on quit.
            if (ended)
            {
                SaveCoolDown();
            }
        }

        void SaveCoolDown()
        {
            BaseFileManager<Dictionary<string, int>>.WriteFile(CoolDownFile, songsCoolDown);
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                SaveCoolDown();
            }
        }

        void OnApplicationQuit()
        {
            SaveCoolDown();
        }
        #endregion
    }
}
