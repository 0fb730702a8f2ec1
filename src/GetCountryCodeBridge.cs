using UnityEngine;
using UnityEngine.UI;
using CalviNor;
/// <summary>
/// Holds the country code for other code. countryCode stays "US" until one of the private receivers
/// runs.
/// </summary>
public class GetCountryCodeBridge : Singleton<GetCountryCodeBridge>
{

    public bool CountryCodeFound = false;
    public MethodVoid CountryCodeReceivedCallback;

    public string countryCode = "US";

    GetCountryCodeBridge() { }

    /// <summary>
    /// This build only logs and closes the loading popup.
    /// </summary>
    public void GetCountryCode(MethodVoid callback)
    {
        Debug.Log("get country code");
        Debug.Log("[GetCountryCodeBridge]  Only support on iOS");
        PopupManager.Instance.closeLoadingPopup(true);
    }

    private void GetDeivceLocale(string code)
    {
        Debug.Log("use locale in device as country code: " + code);
        countryCode = code;
        CountryCodeFound = true;
        if (CountryCodeReceivedCallback != null)
        {
            CountryCodeReceivedCallback();
        }
    }

    private void CountryCodeReceived(string code)
    {
        Debug.Log("country code received: " + code);
        CountryCodeFound = true;
        countryCode = code;
        if (CountryCodeReceivedCallback != null)
        {
            CountryCodeReceivedCallback();
        }
    }
}
