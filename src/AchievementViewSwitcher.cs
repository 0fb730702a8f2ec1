/*
 * Publishes itself as a static instance and shows the second toggle of the table view switcher
 * only while TapWithBeat's pattern mode is on, both at Awake and on every mode change.
 */
using UnityEngine;

public class AchievementViewSwitcher : TableViewSwitcher
{
    public static AchievementViewSwitcher Instance;

    protected override void Awake()
    {
        base.Awake();
        
        Instance =this;

        PGMusic.TapWithBeat.OnTapWithPatternModeChanged += OnTapWithPatternModeChanged;
        Toggles[1].gameObject.SetActive( PGMusic.TapWithBeat.instance.TapWithPatternMode );
    }

    protected void OnDestroy()
    {
        // Removing the handler stops the static event from calling into a destroyed switcher.
        PGMusic.TapWithBeat.OnTapWithPatternModeChanged -= OnTapWithPatternModeChanged;
    }

    void OnTapWithPatternModeChanged( bool turnOn )
    {
        Toggles[1].gameObject.SetActive( turnOn );
    }
}
