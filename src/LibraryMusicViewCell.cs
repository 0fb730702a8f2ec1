using UnityEngine;
using UnityEngine.UI;
using PGMusic;

/// <summary>
/// A row of the music player's library: a song of MusicPlayerNew, marked while it plays, with its
/// key once known and the cool-down left after a boss fight. Selecting it plays the song.
/// </summary>
public class LibraryMusicViewCell : Tacticsoft.TableViewCell {

    public Text txtTitle;
    public Text txtArtist;
    public Text txtTime;

    public Image albumImg;

    [SerializeField]
    private GameObject playingIndicator;

    [SerializeField]
    private GameObject keyField;

    [SerializeField]
    private Text major;

    [SerializeField]
    private Text txtCoolDown;

    private int _rowNumber = -1;

    public override void SetRowNumber(int rowNumber)
    {
        _rowNumber = rowNumber;
        Song song = MusicPlayerNew.Instance.GetSongAtIndex(rowNumber);
        if (song == null)
        {
            return;
        }
        txtTitle.text = song.name;
        txtArtist.text = song.artist;
        txtTime.text = song.displayDuration;
        albumImg.sprite = song.albumArt != null ? song.albumArt : MusicPlayerPopUp.instance.defaultAlbumArt;
        playingIndicator.SetActive(rowNumber == MusicPlayerNew.Instance.SongIndex);

        if (song.key != Song.UnknownKey)
        {
            keyField.SetActive(true);
            major.text = song.key;
        }
        else
        {
            keyField.SetActive(false);
        }

        int coolDown;
        if (MusicPlayerNew.Instance.SongsCoolDown.TryGetValue(song.name, out coolDown))
        {
            txtCoolDown.gameObject.SetActive(true);
            txtCoolDown.text = (coolDown / 60) + ":" + (coolDown % 60).ToString("00");
        }
        else
        {
            txtCoolDown.gameObject.SetActive(false);
        }
    }

    public void SelectSong()
    {
        MusicPlayerPopUp.instance.SelectSong(_rowNumber);
    }
}
