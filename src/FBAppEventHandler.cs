using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;

// Handles app events from Facebook SDK
// When and Initialization fires the OnInitComplete you can call app events from Facebook
public class FBAppEventHandler : CalviNor.Singleton<FBAppEventHandler>
{
    private bool initialized = false;

    protected virtual void Start()
    {
        Initialize();
    }

    protected void OnApplicationPause(bool pauseStatus)
    {
        // Check the pauseStatus to see if we are in the foreground
        // or background
        if (!ShouldLogEvent())
        {
            return;
        }

        if (!pauseStatus)
        {
            //app resume
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                //Handle FB.Init
                FB.Init(() =>
                {
                    FB.ActivateApp();
                });
            }
        }
    }

    // Initialize the Facebook SDK.
    private void Initialize()
    {
        // Guards against a second Start-driven call; the flag is set before Init so it stays set
        // even if initialization never completes.
        if (initialized)
        {
            return;
        }

        initialized = true;

        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            //Handle FB.Init
            FB.Init(() =>
            {
                FB.ActivateApp();
            });
        }
    }

    // Events are only logged once the Facebook SDK is initialized
    private bool ShouldLogEvent()
    {
        if (FB.IsInitialized)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Purchases are silently dropped, not queued, when the SDK is not yet initialized.
    /// </summary>
    private void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
    {
        if (!ShouldLogEvent())
        {
            return;
        }

        FB.LogPurchase(logPurchase, currency, parameters);
    }

    public virtual void LogPurchaseEvent(float price, string skuName, string currency = null)
    {
        var eventParams = new Dictionary<string, object>();
        // The SKU is sent under a custom key and also as content type and content id, so all three
        // carry the same value.
        eventParams["packageSkuName"] = skuName;        // Purchased item SKU name: item_1.
        eventParams[AppEventParameterName.ContentType] = skuName;       // Store product ID
        eventParams[AppEventParameterName.ContentID] = skuName; // Purchased item SKU name
        // Currency may be null; the value is passed to the SDK as given.
        eventParams[AppEventParameterName.Currency] = currency; // Currency, e.g. USD
        LogPurchase(price, currency, eventParams);
    }

    private void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
    {
        if (!ShouldLogEvent())
        {
            return;
        }

        FB.LogAppEvent(logEvent, valueToSum, parameters);
    }

    public virtual void LogSpentCreditsEvent(string creditsType, double totalValue)
    {
        var eventParams = new Dictionary<string, object>();
        eventParams[AppEventParameterName.ContentID] = creditsType; // brawler slot
        eventParams[AppEventParameterName.ContentType] = creditsType;
        // totalValue is narrowed from double to float, so large or fine-grained amounts can lose
        // precision.
        LogAppEvent(AppEventName.SpentCredits, (float)totalValue, eventParams);
    }

    /// <summary>
    /// Also know as social slot level up, Level could be a minor or major level up.
    /// </summary>
    /// <param name="levelReached">Level reached.</param>
    /// <param name="valueToSum">Value to sum.</param>
    public virtual void LogAchievedLevelEvent(int levelReached, int valueToSum = 1)
    {
        var eventParams = new Dictionary<string, object>();
        eventParams[AppEventParameterName.Level] = levelReached;
        // valueToSum defaults to 1, so each level-up adds one to the summed total.
        LogAppEvent(AppEventName.AchievedLevel, valueToSum, eventParams);        // The required value to sum is 1
    }

    /// <summary>
    /// Logs the unlocked achievement event.
    /// </summary>
    /// <param name="achievementID">Achievement ID.</param>
    public virtual void LogUnlockedAchievementEvent(string achievementID)
    {
        var eventParams = new Dictionary<string, object>();
        eventParams[AppEventParameterName.ContentID] = achievementID;
        eventParams[AppEventParameterName.Description] = achievementID;
        LogAppEvent(AppEventName.UnlockedAchievement, null, eventParams);
    }

    /// <summary>
    /// Logs the completed tutorial event.
    /// </summary>
    public virtual void LogCompletedTutorialEvent()
    {
        var eventParams = new Dictionary<string, object>();
        // The condition is the constant true, so Success is always 1.
        eventParams[Facebook.Unity.AppEventParameterName.Success] = true ? 1 : 0;
        LogAppEvent(AppEventName.CompletedTutorial, null, eventParams);
    }
}
