/*
 * Fills one table row with a song's title, artist, duration, album art, rank badge and key. The
 * data comes from one of two song lists on the music data wrapper. A serialized flag picks the
 * list when the cell wakes and again on every row assignment, so the cell follows a replaced list.
 * The row number stored during assignment is passed to the popup when the song is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using PGMusic;
using System.Collections.Generic;

public class ItunesMusicViewCell : Tacticsoft.TableViewCell {

    public Text txtTitle;
    public Text txtArtist;
    public Text txtTime;

    public Button btnCell;
    public Image imgCell;

    public Image albumImg;

    public Color colStatus;

    [SerializeField]
    private GameObject keyField;

    [SerializeField]
    private Text major;

    [SerializeField]
    private GameObject starBadge;
    [SerializeField]
    private Text starBadgeRank;

    [SerializeField]
    private GameObject triangleBadge;
    [SerializeField]
    private Text triangleBadgeRank;

    private List<Song> songList;

    [SerializeField]
    private bool useItunesMusicSongList = true;

    private int _rowNumber = -1;


    void Awake()
    {
        if (useItunesMusicSongList)
        {
            songList = MusicDataAPIWrapper.instance.songs;
        }
        else
        {
            songList = MusicDataAPIWrapper.instance.hotTrackList;
        }
    }

    public override void SetRowNumber(int rowNumber)
    {
        if (useItunesMusicSongList)
        {
            songList = MusicDataAPIWrapper.instance.songs;
        }
        else
        {
            songList = MusicDataAPIWrapper.instance.hotTrackList;
        }
        _rowNumber = rowNumber;
    
        // Titles longer than 50 characters are cut to 50 plus an ellipsis, so a 60-character title
        // shows its first 50 characters followed by "...".
        if (songList[rowNumber].name.Length < 51)
        {
            txtTitle.text = songList[rowNumber].name;
        }
        else
        {
            txtTitle.text = songList[rowNumber].name.Substring(0, 50)+"...";
        }
        // A short title (under 26 characters) leaves room for up to 45 artist characters;
        // otherwise the artist is cut at 18, so a 30-character title with a 20-character artist
        // shows 18 characters plus an ellipsis.
        if (songList[rowNumber].name.Length < 26)
        {
            if (songList[rowNumber].artist.Length < 46)
            {
                txtArtist.text = songList[rowNumber].artist;
            }
            else
            {
                txtArtist.text = songList[rowNumber].artist.Substring(0, 45) + "...";
            }

        }
        else if (songList[rowNumber].artist.Length < 19)
        {
            txtArtist.text = songList[rowNumber].artist;
        }
        else
        {
            txtArtist.text = songList[rowNumber].artist.Substring(0,18)+"...";
        }
        txtTime.text = songList[rowNumber].displayDuration;
        // Missing art leaves the sprite untouched, so the image from an earlier assignment
        // remains.
        if (songList[rowNumber].albumArt != null)
        {
            albumImg.sprite = songList[rowNumber].albumArt;
        }

        // Badges show only when the chosen list is the very same object as the top-songs list;
        // rows 0 to 2 get a star and later rows a triangle, each labelled with the one-based rank.
        if (songList == MusicDataAPIWrapper.instance.topSongs)
        {
            if (rowNumber < 3)
            {
                starBadge.SetActive(true);
                triangleBadge.SetActive(false);
                starBadgeRank.text = ""+( rowNumber + 1);
            }
            else
            {
                triangleBadge.SetActive(true);
                starBadge.SetActive(false);
                triangleBadgeRank.text = "" + (rowNumber + 1);
            }
        }
        else
        {
            starBadge.SetActive(false);
            triangleBadge.SetActive(false);
        }

        
        if (songList[rowNumber].key != null && songList[rowNumber].key != "Unknown")
        {
            keyField.SetActive(true);
            major.text = songList[rowNumber].key;
        }
        else
        {
            keyField.SetActive(false);
        }
    }

    public void SelectSong()
    {
        MusicPlayerPopUp.instance.SelectSong(_rowNumber);
    }

    public void gotoItunes()
    {
    }
}
