/*
 * Stores a country code and notifies a registered callback once the code is known. GetCountryCode
 * keeps the callback and at once reports the current countryCode, initially "US", as found.
 * CountryCodeReceived follows the same steps for a code passed in.
 */
using UnityEngine;
using UnityEngine.UI;
using CalviNor;
public class GetCountryCodeBridge : Singleton<GetCountryCodeBridge>
{

    public bool CountryCodeFound = false;
    public MethodVoid CountryCodeReceivedCallback;

    public string countryCode = "US";

    /// <summary>
    /// Private, so other classes cannot create an instance with new.
    /// </summary>
    GetCountryCodeBridge() { }

    /// <summary>
    /// Off iOS there is no native lookup: the device locale's code (countryCode) is used at once and
    /// callback runs.
    /// </summary>
    public void GetCountryCode(MethodVoid callback)
    {
        Debug.Log("get country code");
        CountryCodeReceivedCallback = callback;
        GetDeivceLocale(countryCode);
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

    /// <summary>
    /// Follows the same steps as GetDeivceLocale with a different log line. The callback stays
    /// registered, so every later call runs it again.
    /// </summary>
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
