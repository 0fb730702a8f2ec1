/*
 * Cancels pending notifications on start and on resume, and schedules one localized free-spin
 * notification when the app pauses or quits. Both handlers act only between 10:00 and 21:59 local
 * time, and a notification is scheduled only when GameSave.Noticfication is 1. The delay is
 * GameSave.GameTimeCountDown, raised to at least 900.
 */
using System;
using UnityEngine;

public class NotifyUser : MonoBehaviour
{
    private string Title = string.Empty;
    private string Ncontent1 = string.Empty;
    private string Ncontent2 = string.Empty;
    private string Ncontent3 = string.Empty;
    private void Awake()
    {
        // Keeps the object across scene loads so its pause and quit handlers run in every scene.
        DontDestroyOnLoad(this);
    }
    private void Start()
    {
        EventNativePlugin.CancelAllNoticefication();
    }
    private void OnApplicationPause(bool pauseStatus)
    {
        // At 9:30 the hour is 9, so nothing runs, not even the cancel on resume.
        if (DateTime.Now.Hour > 9 && DateTime.Now.Hour < 22)
        {
            if (pauseStatus)
            {
                EventNativePlugin.CancelAllNoticefication();
                if (GameSave.Noticfication == 1)
                {
                    this.Ncontent2 = CalviNor.Localization.Get("txt_notification_freeSpin");
                    this.Title = CalviNor.Localization.Get("txt_app_name");
                    // A countdown of 300 is raised to 900, while a countdown of 1200 is passed as
                    // it is.
                    EventNativePlugin.AddNoticfication(this.Title, this.Ncontent2, GameSave.GameTimeCountDown > 900 ? GameSave.GameTimeCountDown : 900, 0, false, false, false);
                }
            }
            else
            {
                EventNativePlugin.CancelAllNoticefication();
            }
        }
    }
    private void OnApplicationQuit()
    {
        EventNativePlugin.CancelAllNoticefication();
        if (DateTime.Now.Hour > 9 && DateTime.Now.Hour < 22)
        {
            if (GameSave.Noticfication == 1)
            {
                this.Ncontent2 = CalviNor.Localization.Get("txt_notification_freeSpin");
                this.Title = CalviNor.Localization.Get("txt_app_name");
                EventNativePlugin.AddNoticfication(this.Title, this.Ncontent2, GameSave.GameTimeCountDown > 900 ? GameSave.GameTimeCountDown : 900, 0, false, false, false);
            }
        }
    }
}
