using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a boss's weakness pattern (its notes and difficulty) in the boss fight popups.
/// </summary>
public class BossFightPatternCell : MonoBehaviour
{
    [SerializeField]
    private Text patternText;
    [SerializeField]
    private Text difficultyText;

    Pattern pattern;

    public void SetPattern(Pattern pattern)
    {
        this.pattern = pattern;
        UpdateInformations();
    }

    public void UpdateInformations()
    {
        if (pattern == null)
            return;
        string notes = string.Empty;
        for (int i = 0; i < pattern.NoteList.Count; i++)
        {
            notes += (i > 0 ? " " : "") + pattern.NoteList[i];
        }
        patternText.text = notes;
        difficultyText.text = CalviNor.Localization.Get(pattern.DifficultyString);
    }
}
