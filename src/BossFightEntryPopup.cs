/*
 * Runs the paged entry popup shown before a boss fight and ends by starting the battle with the
 * chosen song, power and recording flag. Init reads the boss from BossFightController, fills the
 * labels and subscribes UpdateSong then UpdateTotalForce to MusicPlayerNew.OnSongPlay. Each song
 * change first refreshes keyMatch and then recomputes the power from it. SwitchPage shows one page
 * group, moves the boss image and power group onto it, and swaps the single back-key handler
 * tracked by backIndex. On the last page, OnNextClicked calls OnStartClicked. CloseThisPopup drops
 * both subscriptions and the back handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System.Linq;

using PGMusic;
using CalviNor;

public class BossFightEntryPopup : SimplePopup, Tacticsoft.ITableViewDataSource
{
    /// <summary>
    /// Caps how many of the most frequent chord names ChordInfo returns.
    /// </summary>
    private const int DISPLAY_CHORD_NO = 4;
    private const int PER_FRIEND_BONUS = 10;

    [SerializeField] private Text stageText;

    [SerializeField] private Text bossNameText;
    [SerializeField] private Text hpText;
    [SerializeField] private Text weaknessText;
    [SerializeField] private Text timeText;
    [SerializeField] private Text rewardText;

    [SerializeField] private Sprite defaultAlbumArt;
    [SerializeField] private Image musicIcon;
    [SerializeField] private Text musicTitleText;
    [SerializeField] private Text musicArtistText;
    [SerializeField] private Text musicMajorText;
    [SerializeField] private Text chordInfoText;
    [SerializeField] private Tacticsoft.TableView songTable;
    [SerializeField] private BossFightSongCell songCell;

    [SerializeField] private Text[] populationText;
    [SerializeField] private Text[] friendCountText;
    [SerializeField] private Button inviteFriendsButton;
    [SerializeField] private Text inviteFriendsButtonText;
    [SerializeField] private Text rankText;
    [SerializeField] private GameObject rankGameObject;
    [SerializeField] private GameObject songBonusObject;
    [SerializeField] private Text totalForceText;
    [SerializeField] private Transform totalForceGroup;

    [SerializeField] private Button nextButton;
    [SerializeField] private Localize nextButtonText;
    [SerializeField] private GameObject[] RecordButtonIcons;
    [SerializeField] private Image BossImage;
    [SerializeField] private GameObject[] pageGroup;
    [SerializeField] private BossFightPatternCell bossFightPatternCell;
    [SerializeField] private Sprite[] buttonSprite;
    [SerializeField] private GameObject backButton;

    private Boss boss;
    /// <summary>
    /// Written by UpdateSong and read by UpdateTotalForce, so the song must be updated before the
    /// power.
    /// </summary>
    private bool keyMatch = false;
    private int population = 0;
    private int friendCount = 0;
    private int totalForce = 0;
    private Coroutine thread = null;
    private bool enableRecording = false;

    /// <summary>
    /// Stays -1 until Init runs, then holds the song index handed to StartBattle.
    /// </summary>
    int selectedSong = -1;

    /// <summary>
    /// Set in Awake, so it points at the most recently awakened popup.
    /// </summary>
    public static BossFightEntryPopup Instance;
    private int pageIndex;
    /// <summary>
    /// -1 means no back handler is registered; every path removes the old handler before adding a
    /// new one.
    /// </summary>
    int backIndex = -1;

    #region Unity Events
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    #endregion

    #region Popup Actions
    public override void Init(PopupParams parameters)
    {
        // BossFightController must already hold its Boss when the popup is initialised.
        boss = SceneInstance<BossFightController>.Instance.Boss;

        BossImage.sprite = BossFightUIController.UfoPreview.GetSpriteByName("icon_ufo_" + boss.Id);
        BossImage.SetNativeSize();
        nextButtonText.LocalizeByKey("txt_next");

        stageText.text = "#" + BossFightController.Stage;

        Localization.SetText(boss.Name, bossNameText);
        hpText.text = "<color=#E32442FF>"+Localization.Get("txt_hp")+":</color> " + boss.Health.GetDecimalDisplay(2);

        // The time limit shown is the literal 5 minutes; no setting is read for it.
        timeText.text = "<color=#E32442FF>" + Localization.Get("txt_time") + ":</color> " + 5 + " " + Localization.Get("txt_minute").ToLower();

        weaknessText.text = "<color=#E32442FF>"+Localization.Get("txt_weakness")+":</color> " + boss.Weakness;

        rewardText.text = "x" + boss.Reward;

        // Inactive included: UpdateSong hides the bonus when the last showing's song missed the key.
        songBonusObject.GetComponentInChildren<Text>(true).text = "+" + 50.0f + "%";

        // Multicast delegates run in the order they were added, so keyMatch is current before
        // UpdateTotalForce reads it.
        MusicPlayerNew.OnSongPlay += UpdateSong;
        MusicPlayerNew.OnSongPlay += UpdateTotalForce;
        // A direct call fills the song fields before any OnSongPlay event fires; it must come
        // before UpdateTotalForce below.
        UpdateSong();
        // The song rows reload when the song page next updates.
        songTable.dataSource = this;

        bossFightPatternCell.SetPattern(boss.PatternWeakness);

        // Read once per Init; later song changes reuse this count.
        population = GameSave.TotalPeopleCount;

        populationText[0].text = "X" + population;
        populationText[1].text = "X" + population;

        Localization.SetText("txt_invite_friends", inviteFriendsButtonText);

        UpdateRanking();
        UpdateTotalForce();

        // pageIndex still holds the page from the previous showing; on the song page, selectedSong
        // becomes the player's current index instead of the one UpdateSong chose.
        if (pageIndex == 1)
        {
            selectedSong = MusicPlayerNew.Instance.SongIndex;
        }
        
        SwitchPage(0);

        nextButtonText.LocalizeByKey("txt_next");
        nextButton.GetComponent<Image>().sprite = buttonSprite[0];
        nextButton.interactable = true;
        // Replaces the handler SwitchPage added, so only one is left behind when the popup closes.
        BackController.Remove(backIndex);
        backIndex = BackController.AddWithHash(CloseThisPopup);
        base.Init(parameters);
    }

    public override void CloseThisPopup()
    {
        // Without this, a closed popup would keep rewriting its labels on every later song.
        MusicPlayerNew.OnSongPlay -= UpdateSong;
        MusicPlayerNew.OnSongPlay -= UpdateTotalForce;
        BackController.Remove(backIndex);
        backIndex = -1;
        
        base.CloseThisPopup();
    }
    #endregion

    #region UI Actions

    public void OnStartClicked()
    {
        // totalForce is whatever UpdateTotalForce last computed.
        SceneInstance<BossFightController>.Instance.StartBattle(totalForce, enableRecording, selectedSong);
        CloseThisPopup();
    }

    public void OnNextClicked()
    {
        // With three page groups, Next moves 0→1→2, and a Next on page 2 starts the battle.
        if (pageIndex + 1 < pageGroup.Length)
            SwitchPage(pageIndex + 1);
        else
            OnStartClicked();
    }

    public void OnPreviousClicked()
    {
        // Clamps at page 0. That case still re-runs SwitchPage, which re-registers the back
        // handler.
        SwitchPage(pageIndex - 1 >= 0 ? pageIndex - 1 : pageIndex);
    }

    public override void PopupDidShow()
    {
        bossFightPatternCell.UpdateInformations();
        base.PopupDidShow();
        // Steps back one page on each showing; on page 0 it only refreshes that page.
        OnPreviousClicked();
    }
    public override void PopupDidHide()
    {
        base.PopupDidHide();
        
        // Steps back before the handler that SwitchPage just registered is removed.
        OnPreviousClicked();
        // The hidden popup takes back no key.
        BackController.Remove(backIndex);
        backIndex = -1;
    }
    public void OnInviteFriendClicked()
    {

    }
    #endregion


    void UpdateSong()
    {
        // NextAvailableSongIndex is given the player's current index, and its result indexes Songs
        // directly.
        selectedSong = MusicPlayerNew.Instance.NextAvailableSongIndex(MusicPlayerNew.Instance.SongIndex);

        Song song = MusicPlayerNew.Instance.Songs[selectedSong];

        musicIcon.sprite = song.albumArt;
        musicTitleText.text = song.name;
        musicArtistText.text = song.artist;
        musicMajorText.text = song.key;
        // Case-insensitive under the current culture, so keys such as "Am" and "am" count as a
        // match.
        keyMatch = boss.Weakness.Equals(song.key, System.StringComparison.CurrentCultureIgnoreCase);

        // The bonus label is visible only while the key matches.
        songBonusObject.gameObject.SetActive(keyMatch);
    }

    public void OnSelectSong(int selectSongIndex)
    {
        selectedSong = selectSongIndex;

        // Picking a row advances like Next: from page 1 it opens page 2, and from the last page it
        // starts the battle.
        OnNextClicked();
    }

    #region Song list
    public int GetNumberOfRowsForTableView(Tacticsoft.TableView tableView)
    {
        return MusicPlayerNew.Instance.Songs.Count;
    }

    public float GetHeightForRowInTableView(Tacticsoft.TableView tableView, int row)
    {
        // Every row uses the prefab cell's height.
        return songCell.GetComponent<RectTransform>().rect.height;
    }

    public Tacticsoft.TableViewCell GetCellForRowInTableView(Tacticsoft.TableView tableView, int row)
    {
        // Reuses a pooled cell when one exists; otherwise it clones the prefab.
        Tacticsoft.TableViewCell cell = tableView.GetReusableCell(songCell.reuseIdentifier);
        if (cell == null)
        {
            cell = Instantiate(songCell);
        }
        cell.gameObject.name = "BossFightSongCell_" + row;
        // The row number alone tells the cell which song it shows.
        cell.SetRowNumber(row);
        return cell;
    }
    #endregion

    string ChordInfo(Song song)
    {
        // Counts each chord name. For chords C, G, C, Am, C, G it builds C→3, G→2, Am→1 and
        // returns "C 3\nG 2\nAm 1\n".
        Dictionary<string, int> chordCounts = new Dictionary<string, int>();

        foreach (Chord chord in song.chords)
        {
            if(chordCounts.ContainsKey(chord.name))
            {
                chordCounts[chord.name] = chordCounts[chord.name] + 1;
            }
            else
            {
                chordCounts.Add(chord.name, 1);
            }
        }

        string chordInfoString = string.Empty;

        // Only the DISPLAY_CHORD_NO highest counts are kept; a song with no chords yields an empty
        // string.
        foreach(KeyValuePair<string, int> entry in chordCounts.OrderByDescending(x=>x.Value).Take(DISPLAY_CHORD_NO))
        {
            chordInfoString += entry.Key + " " + entry.Value + "\n";
        }

        return chordInfoString;
    }

    void UpdateTotalForce()
    {
        // If the base were 100 and population 40, this gives 140; with a modifier of 1.5 a key
        // match gives 210. The int cast drops any fraction.
        totalForce = (int)(GameSetting.BossFightBaseForce + population);

        if(keyMatch)
            totalForce = (int)(totalForce * GameSetting.BossFightWeaknessModifier);

        totalForceText.text = Localization.Get("txt_power") +": " + totalForce;
    }

    public void ToggleRecording()
    {
        // Starts false; icon 0 shows while recording is on and icon 1 while it is off.
        enableRecording = !enableRecording;

        if(enableRecording)
        {
            RecordButtonIcons[0].SetActive(true);
            RecordButtonIcons[1].SetActive(false);
        }
        else
        {
            RecordButtonIcons[1].SetActive(true);
            RecordButtonIcons[0].SetActive(false);
        }
    }

    void UpdateRanking()
    {
        // Hidden until scores arrive, so an unauthenticated player never sees a rank.
        rankGameObject.SetActive(false);

        if (GPGSController.Instance.Authenticated)
        {
            // The callback may run after this method returns. The rank is the local player's place
            // among the scores returned.
            Social.LoadScores("Musici.BossesDefeated",scores=> {
                // An empty result leaves the rank hidden.
                if (scores.Length > 0)
                {
                    // Stays 0 if the local user is not among the returned scores, which shows as
                    // "#0".
                    int rank = 0;

                    Debug.Log("Got " + scores.Length + " scores");
                    string myScores = "Leaderboard:\n";

                    foreach (IScore score in scores)
                    {
                        if (score.userID == Social.localUser.id)
                            rank = score.rank;
                        // Builds a log-only listing; none of it reaches the UI.
                        myScores += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
                    }

                    Debug.Log(myScores);
                    Debug.Log("My rank: " + rank);

                    rankText.text = "#" + rank;

                    rankGameObject.SetActive(true);
                }
            });
        }
    }

    public void SwitchPage(int page)
    {
        pageIndex = page;
        for (int i = 0; i < pageGroup.Length; i++)
        {
            // Exactly the group whose index equals page is active.
            pageGroup[i].SetActive(page == i);
        }

        // The boss image shows only on pages 0 and 2. Making it the first sibling under the page's
        // first child draws it behind its siblings, because UI draws in hierarchy order.
        BossImage.gameObject.SetActive(page == 0 || page == 2);
        BossImage.transform.SetParent(pageGroup[page].transform.GetChild(0));
        BossImage.transform.SetAsFirstSibling();

        // Page 0 has no back button; the back key closes the popup there instead.
        backButton.SetActive(!(page == 0));

        nextButtonText.LocalizeByKey(pageIndex == 2 ? "txt_start" : "txt_next");

        bool songAvailable = MusicPlayerNew.Instance.IsCurrentSongAvailable;

        // On the song page, an unavailable current song swaps in the second sprite and disables
        // Next; other pages keep Next enabled.
        nextButton.GetComponent<Image>().sprite = buttonSprite[pageIndex == 1 && !songAvailable ? 1 : 0];
        nextButton.interactable = pageIndex != 1 || songAvailable;
      
        // The power display moves to whichever page is visible.
        totalForceGroup.SetParent(pageGroup[page].transform);

        BackController.Remove(backIndex);
        backIndex = -1;

        // Page 0's back key closes the popup, pages 1 and 2 step back, and other indices get no
        // handler.
        switch (pageIndex)
        {
            case 0:
                backIndex = BackController.AddWithHash(CloseThisPopup);
                break;

            case 1:
            case 2:
                backIndex = BackController.AddWithHash(OnPreviousClicked);
                break;

            default:
                break;
        }
    }
}
