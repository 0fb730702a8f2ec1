using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tap's symbol on the pattern marquee, coloured by where the screen was tapped.
/// </summary>
public class TapWithPatternSymbol : MonoBehaviour
{
    [SerializeField]
    private Image image;

    public void SetSymbol(Color color, Sprite sprite)
    {
        image.color = color;
        if (sprite != null)
        {
            image.sprite = sprite;
        }
    }

    /// <summary>
    /// The colour at a point of the spectrum: x (0..1 across the screen) picks the hue, y (0..1
    /// up the screen) fades it from full colour to white.
    /// </summary>
    public static Color GetColorFromSpectrum(float x, float y)
    {
        float hue = Mathf.Repeat(x, 1f) * 6f;
        float saturation = 1f - Mathf.Clamp01(y);
        int sector = (int)hue % 6;
        float f = hue - (int)hue;
        float p = 1f - saturation;
        float q = 1f - saturation * f;
        float t = 1f - saturation * (1f - f);
        switch (sector)
        {
            case 0: return new Color(1f, t, p);
            case 1: return new Color(q, 1f, p);
            case 2: return new Color(p, 1f, t);
            case 3: return new Color(p, q, 1f);
            case 4: return new Color(t, p, 1f);
            default: return new Color(1f, p, q);
        }
    }
}
