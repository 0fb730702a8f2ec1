/*
 * AddSymbol adds a coloured symbol per tap, keeping at most MaxSymbols, and ShowPattern switches
 * to Pattern mode and shows the pattern's number; both reset displayTimer to DisplayTime. Update
 * counts the timer down only while the mode is not None, and when it runs out calls Clear, which
 * destroys the symbols, hides the text and returns to None. Pattern mode is left only through
 * Clear.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CalviNor;

/// <summary>
/// The marquee of pattern mode: a symbol for every tap (grey off the beat), and the name of a
/// pattern when one is tapped. It empties itself two seconds after the last tap.
/// </summary>
public class TapWithPatternMarqueeController : MonoBehaviour
{
    public enum MarqueeMode
    {
        None,
        Tapping,
        Pattern
    }

    public static TapWithPatternMarqueeController Instance;

    /// <summary>
    /// Set when a UFO is destroyed: the next symbol shows the UFO.
    /// </summary>
    public static bool shouldUseUFOSprite;

    public const float DisplayTime = 2f;
    public const int MaxSymbols = 8;

    [SerializeField]
    private Transform symbolParent;

    [SerializeField]
    private TapWithPatternSymbol symbolPrefab;

    [SerializeField]
    private Sprite ufoSprite;

    [SerializeField]
    private Text patternText;

    private MarqueeMode marqueeDisplayMode = MarqueeMode.None;
    private float displayTimer;
    private List<TapWithPatternSymbol> symbols = new List<TapWithPatternSymbol>();

    public MarqueeMode MarqueeDisplayMode
    {
        get { return marqueeDisplayMode; }
    }

    void Awake()
    {
        Instance = this;
    }

    public void AddSymbol(float x, float y, bool onBeat)
    {
        TapWithPatternSymbol symbol = (TapWithPatternSymbol)Instantiate(symbolPrefab, symbolParent);
        // Tap coordinates become 0..1 of the screen, with y scaled by 0.9 so even the top keeps
        // some colour. A tap at the middle of a 1080x1920 screen gives (0.5, 0.45): hue sector 3,
        // saturation 0.55, colour (0.45, 1, 1).
        Color color = onBeat ? TapWithPatternSymbol.GetColorFromSpectrum(x / Screen.width, y / Screen.height * 0.9f) : Color.gray;
        symbol.SetSymbol(color, shouldUseUFOSprite ? ufoSprite : null);
        // The flag is used up by one symbol only.
        shouldUseUFOSprite = false;
        symbols.Add(symbol);
        // The oldest symbol goes first, so the ninth tap drops the first one.
        if (symbols.Count > MaxSymbols)
        {
            Destroy(symbols[0].gameObject);
            symbols.RemoveAt(0);
        }
        // A tap while a pattern is shown keeps Pattern mode, so the pattern text stays up until
        // the next Clear.
        if (marqueeDisplayMode != MarqueeMode.Pattern)
        {
            marqueeDisplayMode = MarqueeMode.Tapping;
        }
        displayTimer = DisplayTime;
    }

    public void ShowPattern(Pattern pattern)
    {
        marqueeDisplayMode = MarqueeMode.Pattern;
        patternText.gameObject.SetActive(true);
        patternText.text = Localization.Get("txt_pattern") + " " + pattern.Id;
        displayTimer = DisplayTime;
    }

    void Update()
    {
        if (marqueeDisplayMode == MarqueeMode.None)
        {
            return;
        }
        displayTimer -= Time.deltaTime;
        if (displayTimer <= 0)
        {
            Clear();
        }
    }

    void Clear()
    {
        for (int i = 0; i < symbols.Count; i++)
        {
            Destroy(symbols[i].gameObject);
        }
        symbols.Clear();
        patternText.gameObject.SetActive(false);
        marqueeDisplayMode = MarqueeMode.None;
    }
}
