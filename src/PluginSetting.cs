/*
 * Holds compile-time settings for the app version, ad, analytics and billing keys, store links and
 * in-app product identifiers; every member is static, so callers read them without an instance.
 */
using System.Collections.Generic;

public class PluginSetting
{
    public const string AppVersion = "1.0";
    /* Ad Config */
    // AdColony
    public const string AdColonyAppId = "YOUR_ADCOLONY_APP_ID";
    public const string ZoneString = "YOUR_ADCOLONY_ZONE_ID";

    /// <summary>
    /// Readonly fixes only the reference; the list's entries can still be added, removed or
    /// changed.
    /// </summary>
    public static readonly List<string> ProductIds = new List<string>() { "package01", "package02", "package03", "package04", "package05", "supercharge04", "supercharge05", "premiumspin" };

    //Flurry API Key
    public const string FlurryAPIKey = "YOUR_FLURRY_API_KEY";

    public const string MoreApp = "market://search?q=pub:Sample+Studio";

    // Chart Boost App Id
	public const string ChartBoostAppId = "YOUR_CHARTBOOST_APP_ID";
	public const string ChartBoostAppSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";

    public const string GoogleIABKey = "YOUR_GOOGLE_IAB_PUBLIC_KEY";

    public const string PrivacyPolicy = "http://policy.example/privacy-policy/";

    /// <summary>
    /// Matches the last entry of ProductIds.
    /// </summary>
    public const string PremiumSpin = "premiumspin";
}
