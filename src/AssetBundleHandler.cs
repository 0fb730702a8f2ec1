/*
 * Holds the clips from the on-demand music bundle and builds the song catalogue once that bundle
 * arrives. GetODR asks LoadBundles for the bundle, but only after the AssetBundleManager manifest
 * has loaded. While enabled, AddToArray listens to LoadBundles.OnBundleLoaded; it copies the
 * loaded objects into MusicBundle, rebuilds the sixteen-song list and then raises OnODRLoaded.
 * Each song is matched to musicBundleKeys by position and gets album art 0 or 1 depending on its
 * index.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleHandler : MonoBehaviour
{
    #region Declarations

    // Music bundles

    public static readonly string MusicAssetBundle = "odrmusic_pkg_1";

    /// <summary>
    /// Number of available ODR songs.
    /// </summary>
    public int NumOfODRSongs { get { return numOfODRSongs; } }

    /// <summary>
    /// Instance of AssetBundleHandler
    /// </summary>
    public static AssetBundleHandler Instance;

    #endregion

    #region Singleton

    /// <summary>
    /// The Unity event function <c>Awake</c> (that Unity overrides from the class <c>MonoBehaviour</c>) is used to initialize any variables or game state before the game starts. Awake() is called only once during the lifetime of the script instance.
    /// </summary>
    private void Awake()
    {
        // The most recent Awake wins, and Instance stays null for anything that reads it before
        // the first Awake.
        Instance = this;
    }
    #endregion

    #region Asset Bundles

    /// <summary>
    /// CreateSongList reads these by song index, so their order must follow the order songs are
    /// added, and there must be at least as many keys as songs or the loop throws; repeated keys
    /// are fine.
    /// </summary>
    private List<string> musicBundleKeys = new List<string>()
    {
        "Bb major",
        "E minor",
        "C major",
        "Bb major",
        "A minor",
        "G major",
        "C minor",
        "Bb major",
        "Db major",
        "A minor",
        "F major",
        "C minor",
        "E minor",
        "G minor",
        "E major",
        "F major",
    };

    /// <summary>
    /// Set in the Inspector; CreateSongList uses index 0 and index 1, so at least two sprites are
    /// needed.
    /// </summary>
    [SerializeField]
    private List<Sprite> albumArtList = new List<Sprite>();
    public List<Sprite> AlbumArtList { get { return albumArtList; } }

    /// <summary>
    /// Index 0 is used for the first ten songs and index 1 for the last six, in both this array and
    /// AlbumsName.
    /// </summary>
    public string[] ArtistsName = new string[] { "Habits", "Lightcrawler" };

    public string[] AlbumsName = new string[] { "Surfing the Cosmic Wave", "Emerald" };

    public List<string> MusicBundleKeys { get { return musicBundleKeys; } }

    #region On-Demand-Resources

    private bool odrLoaded = false;
    /// <summary>
    /// Nothing in this class reads or writes this flag or OdrAdded; only outside code sets them.
    /// </summary>
    public bool OdrLoaded { get { return odrLoaded; } set { odrLoaded = value; } }

    private bool odrAdded = false;
    public bool OdrAdded { get { return odrAdded; } set { odrAdded = value; } }

    /// <summary>
    /// Gets the on demand resource.
    /// </summary>
    public void GetODR()
    {
        // AssetBundleManager.AssetBundleManifestObject should be loaded before attempting to load the on-demmand-resource
        if (AssetBundles.AssetBundleManager.AssetBundleManifestObject != null)
        {
            // The result does not come back through this call; it arrives later through
            // LoadBundles.OnBundleLoaded, which calls AddToArray.
            LoadBundles.Instance.GetODR(MusicAssetBundle);
        }
    }

    #endregion

    #region Add/Remove class as Listener

    private void OnEnable()
    {
        // Subscribing and unsubscribing in pairs keeps the static event from calling a disabled
        // instance and stops the handler from being added twice.
        LoadBundles.OnBundleLoaded += AddToArray;
    }

    private void OnDisable()
    {
        LoadBundles.OnBundleLoaded -= AddToArray;
    }

    #endregion

    #endregion

    #region ODR

    private List<PGMusic.Song> odrSongList = new List<PGMusic.Song>();
    public List<PGMusic.Song> ODRSongList { get { return odrSongList; } }

    private List<AudioClip> musicBundle = new List<AudioClip>();

    public List<AudioClip> MusicBundle { get { return musicBundle; } }

    /// <summary>
    /// A fixed count that matches the sixteen songs added in CreateSongList; it does not follow the
    /// number of clips loaded.
    /// </summary>
    private int numOfODRSongs = 16;

    private const string DEFAULT_SONG_NAME = "default.mp3";

    private void CreateSongList()
    {
        // Clearing first means each bundle load rebuilds the list instead of adding another
        // sixteen songs.
        odrSongList.Clear();

        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "Space Duster", ArtistsName[0], AlbumsName[0], "166000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "Rock The Cosmos", ArtistsName[0], AlbumsName[0], "151000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "Star Ship Destiny", ArtistsName[0], AlbumsName[0], "171000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "Black Hole Redemption", ArtistsName[0], AlbumsName[0], "178000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "Lost In Space", ArtistsName[0], AlbumsName[0], "150000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "Fire Ball", ArtistsName[0], AlbumsName[0], "150000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "Into Oblivion", ArtistsName[0], AlbumsName[0], "159000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "Fly Zone", ArtistsName[0], AlbumsName[0], "153000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "No Turning Back", ArtistsName[0], AlbumsName[0], "162000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "End of Time", ArtistsName[0], AlbumsName[0], "152000"));

        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "All Summer Long", ArtistsName[1], AlbumsName[1], "132000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "Ultra Step", ArtistsName[1], AlbumsName[1], "149000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "Solar Bounce", ArtistsName[1], AlbumsName[1], "142000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "Electric Blue", ArtistsName[1], AlbumsName[1], "148000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "Cosmic Cruise", ArtistsName[1], AlbumsName[1], "132000"));
        odrSongList.Add(new PGMusic.Song(DEFAULT_SONG_NAME, "Space Rover", ArtistsName[1], AlbumsName[1], "120000"));

        // Assign keys to songs
        for (int i = 0; i < odrSongList.Count; i++)
        {
            // For example, i = 9 ("End of Time") gets key "A minor" and albumArtList[0], and i =
            // 10 ("All Summer Long") gets "F major" and albumArtList[1].
            odrSongList[i].key = musicBundleKeys[i];
            odrSongList[i].albumArt = albumArtList[i < 10 ? 0 : 1];
        }
    }

    public delegate void ODREvent();
    /// <summary>
    /// Raised only after MusicBundle and ODRSongList are both filled, so subscribers can read them
    /// right away.
    /// </summary>
    public static event ODREvent OnODRLoaded = null;

    /// <summary>
    /// Copies the Asset Objects loaded to an Array 
    /// </summary>
    /// <param name="objArray">Object[] containing loaded assets</param>
    public void AddToArray(Object[] objArray)
    {
        // A null or empty array leaves MusicBundle empty, but the song list is still built and the
        // event still fires.
        musicBundle.Clear();
        if (objArray != null)
        {
            if (objArray.Length > 0)
            {
                for (int i = 0; i < objArray.Length; i++)
                {
                    // Each loaded object must be an AudioClip; any other type makes the cast
                    // throw, which skips the song list and the event.
                    musicBundle.Add((AudioClip)objArray[i]);
                }
            }
        }

        CreateSongList();

        if (OnODRLoaded != null)
        {
            OnODRLoaded();
        }
    }
    #endregion
}
