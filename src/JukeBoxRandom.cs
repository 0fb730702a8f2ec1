using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// see the jukebox script
/// 
/// Initialize the side
/// </summary>
public class JukeBoxRandom : MonoBehaviour
{
    //can change to the clicked button
    public Sprite[] DiskIconSprite;

    //need change icon
    public Image DiskIconImage;

    /// <summary>
    /// Assigned by JukeBox after each draw and excluded by RandomLastDiskIcon.
    /// </summary>
    public Sprite ChooseDiskIcon;

    /// <summary>
    /// see the jukebox script, change the button position except the current one
    /// </summary>
    public void RandomDiskIcon()
    {
        Sprite sprite;
        do
        {
            int index_spirte = Random.Range(0, DiskIconSprite.Length);
            sprite = DiskIconSprite[index_spirte];
        }
        while (DiskIconImage.sprite == sprite);
        DiskIconImage.sprite = sprite;
    }

    /// <summary>
    /// see the jukebox script, change the button position except the chosen one and the last position button
    /// </summary>
    public void RandomLastDiskIcon()
    {
        Sprite sprite;
        do
        {
            int index_spirte = Random.Range(0, DiskIconSprite.Length);
            sprite = DiskIconSprite[index_spirte];
        }
        while (DiskIconImage.sprite == sprite || sprite== ChooseDiskIcon);
        DiskIconImage.sprite = sprite;
    }

    public void AssignChooseDiskIcon()
    {
        // Shows the drawn reward on the disk.
        DiskIconImage.sprite = ChooseDiskIcon;
    }
}
