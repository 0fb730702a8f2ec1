using UnityEngine;
using CalviNor;

/// <summary>
/// The game clock, on InGameTimer's updates. Each second the investment income is earned, the cash
/// and the last active time are kept in GameSave, the play-time counters and the free spin
/// countdown move on, and UpdateFunction is raised; LowFrequencyUpdateFunction every
/// LowFrequencyPeriod seconds. Nothing moves while the application is paused (sleeping mode).
/// </summary>
public class Timer : InGameTimer
{
    const int LowFrequencyPeriod = 5; //seconds
    const int SecondsPerDay = 86400;

    public event MethodVoid UpdateFunction;
    public event MethodVoid LowFrequencyUpdateFunction;

    bool isSleepingMode;
    int lowFrequencyCount;

    public new static Timer Instance
    {
        get { return (Timer)Singleton<InGameTimer>.Instance; }
    }

    public bool IsSleepingMode
    {
        get { return isSleepingMode; }
    }

    /// <summary>
    /// Seconds left until local midnight.
    /// </summary>
    public static int TimeUntilMidNight
    {
        get { return (int)(System.DateTime.Today.AddDays(1) - System.DateTime.Now).TotalSeconds; }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        isSleepingMode = pauseStatus;
    }

    protected override void UpdatePerSecond(float deltaTime)
    {
        if (isSleepingMode)
            return;

        // Before DataCenter has loaded the save, its cash is not the player's yet.
        DataCenter dataCenter = DataCenter.Instance;
        if (dataCenter != null && dataCenter.Status == QueueStatus.Completed)
        {
            dataCenter.RealTimeCash += dataCenter.GetIncreaseByInvestment() * deltaTime;
            GameSave.Cash = dataCenter.RealTimeCash.ToString();
            GameSave.LastActiveTime = CurrentTime;
        }

        // Play time is kept as days plus the seconds of the current day.
        int seconds = GameSave.TotalGameSecondTime + (int)deltaTime;
        if (seconds >= SecondsPerDay)
        {
            GameSave.TotalGameDayTime++;
            seconds -= SecondsPerDay;
        }
        GameSave.TotalGameSecondTime = seconds;
        GameSave.GameTimeCountDown -= (int)deltaTime;

        if (UpdateFunction != null)
            UpdateFunction();
    }

    protected override void UpdateInLowFrequency(float deltaTime)
    {
        if (isSleepingMode)
            return;
        lowFrequencyCount++;
        if (lowFrequencyCount < LowFrequencyPeriod)
            return;
        lowFrequencyCount = 0;
        if (LowFrequencyUpdateFunction != null)
            LowFrequencyUpdateFunction();
    }
}
