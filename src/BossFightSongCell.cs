using UnityEngine;
using UnityEngine.UI;
using PGMusic;

/// <summary>
/// A song row of the boss fight entry popup's song list: the music player's song at its row.
/// Selecting it picks that song for the fight; a song cooling down after a fight cannot be picked.
/// </summary>
public class BossFightSongCell : Tacticsoft.TableViewCell
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text artistText;

    int rowNumber;

    public override void SetRowNumber(int row)
    {
        rowNumber = row;
        Song song = MusicPlayerNew.Instance.GetSongAtIndex(row);
        if (song == null)
            return;
        titleText.text = song.name;
        artistText.text = song.artist;
        GetComponent<Button>().interactable = !MusicPlayerNew.Instance.SongsCoolDown.ContainsKey(song.name);
    }

    public void SelectSong()
    {
        BossFightEntryPopup.Instance.OnSelectSong(rowNumber);
    }
}
