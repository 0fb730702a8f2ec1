using UnityEngine;

/// <summary>
/// A song row of the boss fight entry popup's song list.
/// </summary>
public class BossFightSongCell : MonoBehaviour
{
    int rowNumber;

    public void SetRowNumber(int row)
    {
        rowNumber = row;
    }
}
