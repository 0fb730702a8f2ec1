/*
 * Drives a song-picker popup with three lists (the local library, the itunes top songs and the
 * hotTracks list), all served by this one table data source. SetCategory records the active list,
 * shows only that table, fetches remote lists when they are empty, then reloads. Every data-source
 * callback branches on activeSongList rather than on the table passed in. For the library,
 * GetNumberOfRowsForTableView rebuilds searchResult from the search text, and
 * GetCellForRowInTableView uses that list to map visible rows back to song indices. Scroll offsets
 * are saved on close and restored on show, and player events reload the table.
 */
using UnityEngine;
using System.Collections.Generic;
using CalviNor;
using PGMusic;
using Tacticsoft;
using UnityEngine.UI;

public class MusicPlayerPopUp : SimplePopup, ITableViewDataSource
{
	public delegate void SongSelectedHandler();

	public event SongSelectedHandler OnSongSelected;

	public enum SongListCategory
	{
		library = 0,
		itunes = 1,
        hotTracks=2,
	}

    public const float ProgressBarMax = 185f;

    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened popup.
    /// </summary>
    public static MusicPlayerPopUp instance;

	[SerializeField]
	private TableViewCell _libSongTableCell;

	[SerializeField]
	private TableViewCell _strSongTableCell;

    [SerializeField]
    private TableViewCell _recommendedSongTableCell;

	[SerializeField]
	private TableView _libSongTable;

	[SerializeField]
	private TableView _strSongTable;

    [SerializeField]
    private TableView _recommendedSongTable;

	[SerializeField]
	private GameObject itunesButton;

	[SerializeField]
	private Image itunesButtonGlow;

	[SerializeField]
	private GameObject libraryButton;

	[SerializeField]
	private Image libraryButtonGlow;

    [SerializeField]
    private GameObject ourLikesButton;

    [SerializeField]
    private Image ourlikesButtonGlow;

	[SerializeField]
	private Sprite[] songBgSprite;

	public Sprite[] SongBgSprite
	{
		get
		{
			return songBgSprite;
		}
	}

	public InputField SearchBar;

	[SerializeField]
	private RectTransform bottomLine;

    [SerializeField]
    private Text regionName;
    [SerializeField]
    private GameObject decoration;

    public Sprite defaultAlbumArt;

	/// <summary>
	/// Song indices matching the current search text, rebuilt on each row-count query; an empty
	/// list means rows map straight to song indices.
	/// </summary>
	private List<int> searchResult;

	private bool isPlayingGame;

	public SongListCategory activeSongList;

	private ItunesPreviewPopupParams ItunesPreviewPopupParam;

	/// <summary>
	/// Scroll offsets kept between CloseThisPopup and the next PopupDidShow for as long as this
	/// instance lives.
	/// </summary>
	private float _libSongTableScrollY;

	private float _strSongTableScrollY;

    private float _recommendedSongTableScrollY;

    private ScrollRect scrollRectSongLibrary;

    /// <summary>
    /// Cleared while the library list is flung fast and set again once it slows, so cells can skip
    /// loading album art mid-fling.
    /// </summary>
    public bool ShouldLoadAlbumArt;

    public bool BossFightSongSelecting;

    protected override void Awake()
    {
        instance = this;
        base.Awake();
        // Starts with the category buttons hidden and the decoration shown.
        ShowTopButtons(false);
        searchResult = new List<int>();
        scrollRectSongLibrary = _libSongTable.GetComponent<ScrollRect>();
    }

    protected void Start()
	{
		_libSongTable.dataSource = this;
		_strSongTable.dataSource = this;
        _recommendedSongTable.dataSource = this;

		// Built once and reused for every preview, with only its song changed per selection;
		// dismissing the preview stops the streamed audio.
		ItunesPreviewPopupParam = new ItunesPreviewPopupParams(PopupManager.Instance.GetPopupPrefab(PopupManager.PopupPrefab.ItunesPreviewPopup));
		ItunesPreviewPopupParam.simpleDismissAction = Singleton<PGAudioStreamPlayerBridge>.Instance.StopCurrentAudio;
	}

	public void ShowTopButtons(bool show)
	{
        decoration.SetActive(!show);
		itunesButton.SetActive(show);
		libraryButton.SetActive(show);
        ourLikesButton.SetActive(show);
	}

	public override void Init(PopupParams parameters)
	{
		base.Init(parameters);
		// On Android API level 23 or higher, during the tutorial, asks for storage permission,
		// waits until the check finishes, and imports the library only if access was granted.
		if (PluginWrapper.getAndroidOSVersion() >= 23 && GameSave.IsTutorial)
		{
			MusicPlayerNew.storagePermissionGetter.GetPermission();
			while (AndroidPermissionsGetter.isCheckingPermission)
			{
			}
			if (MusicPlayerNew.storagePermissionGetter.isPermissionGranted){
                MusicPlayerNew.Instance.ImportSongsFromLibrary(false);
            }
		}
	}

	public override void PopupDidShow()
	{
		base.PopupDidShow();
		RefreshTable();
		ResetTableViewScrollPosition();
	}

	public void ShowGuide()
	{
		CloseThisPopup();
		PopupManager.Instance.showPopup(new PopupParams(PopupManager.Instance.GetPopupPrefab(PopupManager.PopupPrefab.SettingPopup)));
		SettingMenu.instance.ShowGuideFromShortCut();
	}

	public override void CloseThisPopup()
	{
		base.CloseThisPopup();
		SaveTableViewScrollPosition();
	}

	private void ResetTableViewScrollPosition()
	{
		_libSongTable.scrollY = _libSongTableScrollY;
		_strSongTable.scrollY = _strSongTableScrollY;
        _recommendedSongTable.scrollY = _recommendedSongTableScrollY;
	}

	private void SaveTableViewScrollPosition()
	{
		_libSongTableScrollY = _libSongTable.scrollY;
		_strSongTableScrollY = _strSongTable.scrollY;
        _recommendedSongTableScrollY = _recommendedSongTable.scrollY;
	}

	private void OnEnable()
	{
		MusicPlayerNew.OnSongPlay += OnSongPlay;
		MusicPlayerNew.OnSongStop += OnSongStop;
		MusicPlayerNew.OnSongAnalyzed += OnSongAnalyzed;
        scrollRectSongLibrary.onValueChanged.AddListener(onValueChanged);
        SearchBar.onEndEdit.AddListener(delegate { OnSearchBarInputEnds(); });
	}

    /// <summary>
    /// The threshold applies to vertical speed in either direction: a velocity of y = -1500 gives
    /// 1500 &gt; 1000, so art loading is switched off, while -800 switches it back on.
    /// </summary>
    private void onValueChanged(Vector2 normalizedPosition)
    {
        if (Mathf.Abs(scrollRectSongLibrary.velocity.y) > 1000)
        {
            ShouldLoadAlbumArt = false;
        }
        else
        {
            ShouldLoadAlbumArt = true;
        }
    }

	private void OnDisable()
	{
		MusicPlayerNew.OnSongPlay -= OnSongPlay;
		MusicPlayerNew.OnSongStop -= OnSongStop;
		MusicPlayerNew.OnSongAnalyzed -= OnSongAnalyzed;
        // The listener added in OnEnable is an anonymous delegate with no reference to remove by,
        // so all runtime listeners are cleared instead.
        SearchBar.onEndEdit.RemoveAllListeners();
        scrollRectSongLibrary.GetComponent<ScrollRect>().onValueChanged.RemoveListener(onValueChanged);
        StopAllCoroutines();
	}

	/// <summary>
	/// For the library, rebuilds searchResult as a side effect so that the cell lookup that follows
	/// can map rows. Matching is case-insensitive over name, artist and album. For example, with
	/// search text "love" and matches at indices 0 and 3, the list becomes [0, 3] and 2 is
	/// returned. Null songs are skipped, but their indices still count.
	/// </summary>
	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		if (activeSongList == SongListCategory.library && MusicPlayerNew.Instance)
		{
			if (searchResult != null)
			{
				searchResult.Clear();
			}
			if (SearchBar.text.Length > 0)
			{
				for (int i = 0; i < MusicPlayerNew.Instance.Songs.Count; i++)
				{
					Song songAtIndex = MusicPlayerNew.Instance.GetSongAtIndex(i);
					if (songAtIndex == null)
					{
						continue;
					}
                    if (songAtIndex.name.ToLower().Contains(SearchBar.text.ToLower()) || songAtIndex.artist.ToLower().Contains(SearchBar.text.ToLower()) || songAtIndex.album.ToLower().Contains(SearchBar.text.ToLower()))
                    {
						searchResult.Add(i);
					}
				}
				return searchResult.Count;
			}
			return MusicPlayerNew.Instance.Songs.Count;
		}
		if (activeSongList == SongListCategory.itunes)
		{
			return MusicDataAPIWrapper.instance.songs.Count;
		}
		return MusicDataAPIWrapper.instance.hotTrackList.Count;
	}

	/// <summary>
	/// Every row in a list shares the height of that category's prefab cell.
	/// </summary>
	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		if (activeSongList == SongListCategory.library)
		{
            return _libSongTableCell.GetComponent<RectTransform>().rect.height;
		}
		if (activeSongList == SongListCategory.itunes)
		{
            return (_strSongTableCell.transform as RectTransform).rect.height;
		}
        return (_recommendedSongTableCell.transform as RectTransform).rect.height;
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
        TableViewCell tableViewCell;
		if (activeSongList == SongListCategory.library)
		{
			// A cell is reused from the table's pool where one exists; otherwise the prefab is
			// cloned.
			tableViewCell = tableView.GetReusableCell(_libSongTableCell.reuseIdentifier);
			if (tableViewCell == null)
			{
				tableViewCell = UnityEngine.Object.Instantiate(_libSongTableCell);
			}
		}
		else if (activeSongList == SongListCategory.itunes)
		{
			tableViewCell = tableView.GetReusableCell(_strSongTableCell.reuseIdentifier);
			if (tableViewCell == null)
			{
				tableViewCell = UnityEngine.Object.Instantiate(_strSongTableCell);
			}
		}
		else
		{
			tableViewCell = tableView.GetReusableCell(_recommendedSongTableCell.reuseIdentifier);
			if (tableViewCell == null)
			{
				tableViewCell = UnityEngine.Object.Instantiate(_recommendedSongTableCell);
			}
		}
		// Turns a filtered row into the real song index, so that with searchResult [0, 3], row 1
		// becomes song 3. Without a search the list is empty and the row passes through unchanged.
		if (searchResult != null && searchResult.Count > 0 && activeSongList == SongListCategory.library)
		{
			row = searchResult[row];
		}
        tableViewCell.gameObject.name = tableViewCell.GetType().Name + "_" + row;
        tableViewCell.SetRowNumber(row);
		return tableViewCell;
	}

	public void ReloadList()
	{
		if (activeSongList == SongListCategory.library)
		{
			if (!MusicPlayerNew.Instance.AudioImportInProgress)
			{
				MusicPlayerNew.Instance.ImportSongsFromLibrary(false);
			}
		}
		else if (activeSongList == SongListCategory.itunes)
		{
			ReloadSongList(MusicDataAPIWrapper.instance.GetTopSongList);
		}
		else
		{
			ReloadSongList(MusicDataAPIWrapper.instance.GetHotTracks);
		}
	}

	/// <summary>
	/// Music is enabled for any category. Library picks play in place, while remote picks stop the
	/// player, note where to resume, queue a preview popup and close this one.
	/// </summary>
	public void SelectSong(int index)
	{
        GameSave.Music = 1;

		if (activeSongList == SongListCategory.library)
		{
            MusicPlayerNew.Instance.Play(index);

            // Subscribers are invoked once and then dropped, so each registration only covers the
            // next library selection.
            if(OnSongSelected != null)
            {
                OnSongSelected();
                OnSongSelected = null;
            }
		}
		else if (activeSongList == SongListCategory.itunes)
		{
			ItunesPreviewPopup.indexOfResumedSong = MusicPlayerNew.Instance.SongIndex;
			MusicPlayerNew.Instance.Stop();
			MenuController.Instance.HideMenu(false);
			Song song = MusicDataAPIWrapper.instance.songs[index];
			ItunesPreviewPopupParam.song = song;
			PopupManager.Instance.AddPopupToQueueAndShow(ItunesPreviewPopupParam);
			CloseThisPopup();
		} else {
            ItunesPreviewPopup.indexOfResumedSong = MusicPlayerNew.Instance.SongIndex;
            MusicPlayerNew.Instance.Stop();
            MenuController.Instance.HideMenu(false);
            Song song = MusicDataAPIWrapper.instance.hotTrackList[index];
            // Logs the chosen hotTracks song as an analytics event, with artist and name joined by
            // a semicolon, before the preview is shown.
            Dictionary<string, string> log = new Dictionary<string,string>();
            log.Add("Track Name", song.artist + ";" + song.name);
            PluginWrapper.Instance.LogFlurryEvent("OurLikesTrack", log);
            ItunesPreviewPopupParam.song = song;
            PopupManager.Instance.AddPopupToQueueAndShow(ItunesPreviewPopupParam);
            CloseThisPopup();
        }
	}

	private void OnSongPlay()
	{
		_libSongTable.ReloadData();
	}

	private void OnSongStop()
	{
		_libSongTable.ReloadData();
	}

	private void OnSongAnalyzed()
	{
		RefreshTable();
	}

	/// <summary>
	/// Without a network connection, it shows a warning and does not fetch. Otherwise it shows a
	/// loading popup and runs the fetch right away if the country code is already known. If not,
	/// the fetch is handed over as the callback for the country-code lookup.
	/// </summary>
	private void ReloadSongList(MethodVoid reloadList)
	{
		if (!AppDataManager.IsNetworkReachable)
		{
			PopupManager.Instance.showNoInternetWarning();
			return;
		}
		PopupManager.Instance.showLoadingPopup(false, null, true, 10);
		if (Singleton<GetCountryCodeBridge>.Instance.CountryCodeFound)
		{
			reloadList();
		}
		else
		{
			Singleton<GetCountryCodeBridge>.Instance.GetCountryCode(reloadList);
		}
	}

	/// <summary>
	/// Only the visible table is reloaded; the itunes list also shows the country code it was
	/// fetched for.
	/// </summary>
	public void RefreshTable()
	{
		if (activeSongList == SongListCategory.library)
		{
			_libSongTable.ReloadData();
		}
		else if (activeSongList == SongListCategory.itunes)
		{
			_strSongTable.ReloadData();
            regionName.text = Singleton<GetCountryCodeBridge>.Instance.countryCode;
		}
        else
        {
            _recommendedSongTable.ReloadData();
        }
	}

	public void OnSearchBarInputEnds()
	{
        // Library searches filter locally, since reloading recomputes searchResult. Itunes
        // searches go to the remote search with null turned into an empty string. HotTracks does
        // nothing, as its search bar is hidden.
        if(activeSongList == SongListCategory.library) {
            RefreshTable();
        } else if (activeSongList == SongListCategory.itunes) {
            if (SearchBar.text == null) {
                SearchBar.text = string.Empty;
            } 
            MusicDataAPIWrapper.instance.SearchSongsOnItunes(SearchBar.text);
        }
	}

	/// <summary>
	/// Toggles each table container and button glow so that only the chosen category shows. The
	/// search text is cleared before the reload so that the library appears unfiltered. A remote
	/// list is fetched only if it is currently empty.
	/// </summary>
	public void SetCategory(SongListCategory category)
	{
		activeSongList = category;
		_libSongTable.transform.parent.gameObject.SetActive(activeSongList == SongListCategory.library);
		_strSongTable.transform.parent.gameObject.SetActive(activeSongList == SongListCategory.itunes);
        _recommendedSongTable.transform.parent.gameObject.SetActive(activeSongList == SongListCategory.hotTracks);
		libraryButtonGlow.gameObject.SetActive(activeSongList == SongListCategory.library);
		itunesButtonGlow.gameObject.SetActive(activeSongList == SongListCategory.itunes);
        ourlikesButtonGlow.gameObject.SetActive(activeSongList == SongListCategory.hotTracks);
		bottomLine.gameObject.SetActive(activeSongList == SongListCategory.itunes);
		SearchBar.text = string.Empty;
        if (activeSongList == SongListCategory.itunes && MusicDataAPIWrapper.instance.songs.Count==0)
        {
			ReloadSongList(MusicDataAPIWrapper.instance.GetTopSongList);
        }else if(activeSongList == SongListCategory.hotTracks && MusicDataAPIWrapper.instance.hotTrackList.Count==0)
        {
            ReloadSongList(MusicDataAPIWrapper.instance.GetHotTracks);
        }
        SearchBar.transform.parent.gameObject.SetActive(activeSongList != SongListCategory.hotTracks);
		RefreshTable();
	}
	
	public TableViewCell GetLibraryCell(int row) 
	{
		return _libSongTable.GetCellAtRow(row);
	}

	public void ShowLibrary()
	{
		SetCategory(SongListCategory.library);
	}

	public void ShowItunesTopSongs()
	{
		SetCategory(SongListCategory.itunes);
	}

    public void ShowHotTracks()
    {
        SetCategory(SongListCategory.hotTracks);
    }
}
