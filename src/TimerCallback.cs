/// <summary>
/// A listener of Timer's per-second and low-frequency updates.
/// </summary>
public interface TimerCallback
{
    void OnTimerUpdate();
    void OnLowFrequencyTimerUpdate();
}
