using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PGMusic;

/// <summary>
/// The planet's look follows the song: its sprites take the color of the song's key, then of each
/// chord as the song reaches it, and the base building shows the chord's name. "O" (no key known)
/// leaves the planet in its own colors.
/// </summary>
public class PlanetStyleController : MonoBehaviour
{
    public static PlanetStyleController Instance;

    public const string NoKey = "O";

    static readonly string[] noteNames = { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };

    // One color per pitch class, round the color wheel.
    static readonly Color[] keyColors = {
        new Color(1f, 0.35f, 0.35f), new Color(1f, 0.55f, 0.3f), new Color(1f, 0.8f, 0.3f), new Color(0.85f, 1f, 0.3f),
        new Color(0.5f, 1f, 0.35f), new Color(0.3f, 1f, 0.6f), new Color(0.3f, 1f, 0.9f), new Color(0.3f, 0.75f, 1f),
        new Color(0.35f, 0.5f, 1f), new Color(0.6f, 0.35f, 1f), new Color(0.9f, 0.35f, 1f), new Color(1f, 0.35f, 0.7f)
    };

    // Minor keys are darker.
    const float minorShade = 0.7f;

    [SerializeField]
    private SpriteRenderer[] styleRenderers;

    IEnumerator chordThread;

    void Awake()
    {
        Instance = this;
    }

    public void StartEffect(string key, List<Chord> chords)
    {
        SetColor(KeyColor(key));
        Debug.Log("Planet style: " + key);
        if (chords != null && chords.Count > 0)
        {
            chordThread = FollowChords(chords);
            StartCoroutine(chordThread);
        }
    }

    public void StopEffect()
    {
        if (chordThread != null)
        {
            StopCoroutine(chordThread);
            chordThread = null;
        }
        BaseBuilding baseBuilding = PlanetController.Instance.CurrentBaseBuilding;
        if (baseBuilding != null)
            baseBuilding.SetMusicOff();
        SetColor(Color.white);
    }

    IEnumerator FollowChords(List<Chord> chords)
    {
        BaseBuilding baseBuilding = PlanetController.Instance.CurrentBaseBuilding;
        if (baseBuilding != null)
        {
            baseBuilding.SetAvailableForPlayChord();
            baseBuilding.SetMusicOn();
        }
        float startTime = Time.time;
        for (int i = 0; i < chords.Count; i++)
        {
            while (Time.time - startTime < chords[i].time)
            {
                yield return null;
            }
            SetColor(KeyColor(chords[i].name));
            if (baseBuilding != null)
                baseBuilding.chordText.text = chords[i].name;
        }
        chordThread = null;
    }

    /// <summary>
    /// The color of a key or chord name such as "C", "F#m", "Bb major" or "A minor": its root's
    /// color, darker when minor; white when the name has no root.
    /// </summary>
    public static Color KeyColor(string key)
    {
        int note = NoteIndex(key);
        if (note < 0)
            return Color.white;
        Color color = keyColors[note];
        if (IsMinor(key))
            color = new Color(color.r * minorShade, color.g * minorShade, color.b * minorShade, 1);
        return color;
    }

    static int NoteIndex(string key)
    {
        if (string.IsNullOrEmpty(key))
            return -1;
        int note = System.Array.IndexOf(noteNames, key.Substring(0, 1).ToUpper());
        if (note < 0)
            return -1;
        if (key.Length > 1 && key[1] == '#')
            note++;
        else if (key.Length > 1 && key[1] == 'b')
            note--;
        return (note + 12) % 12;
    }

    static bool IsMinor(string key)
    {
        string rest = key.Substring(1).TrimStart('#', 'b', ' ');
        return rest.StartsWith("m") && !rest.StartsWith("maj");
    }

    void SetColor(Color color)
    {
        for (int i = 0; i < styleRenderers.Length; i++)
        {
            styleRenderers[i].color = color;
        }
    }
}
