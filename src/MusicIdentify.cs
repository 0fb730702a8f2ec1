using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;

// Sends a request to music API and its response will be handled in the callback function.
public class MusicIdentify : MonoBehaviour {
	// API key for the music API
	// URL to request for music identification
	// for Unity WWW Get method, space character must be filled with "%20"
	// Success and error messages are used for callback function
	private const string apiKey = "YOUR_API_KEY";
	private const string url = "https://playerapi.getjamn.com/v1/query_song?";
	private const string errorMessageRequesting = "Request is not yet completed.";
	private const string errorMessageTimeout = "Request timeout.";
	private const string beats = "beats";
	private const string chord = "chord";
	private const string distinctChord = "distinct_chord";
	private const string key = "key";
	private const string tempo = "tempo";
	private string webField;
	private bool isRequesting;
	private static MusicIdentify instance;

	void Awake() {
		// The last instance to wake wins. The static entry point calls this instance, so one must
		// exist in the scene first.
		instance = this;
	}

	// Interface of SendRequest
	public static void SendMusicIdentifyRequest (string name, string artist, string album, FunctionResult callback, int verified = -1, int duration = -1) {
		instance.SendRequest(name, artist, album, callback, verified, duration);
	}

	// Only 1 request can be run at the time. 
	// Actually designed for ReapeatSearchUntilFind that block user from quitting out the process
	// Thus, trying to use this while its method is being called will return error while it is requesting.
	private void SendRequest (string name, string artist, string album, FunctionResult callback, int verified = -1, int duration = -1) {
		// A busy request fails at once through the callback. The request already running still
		// completes.
		if (isRequesting) {
			Hashtable result = new Hashtable();
			result.Add("isSuccess", false);
			result.Add("result", errorMessageRequesting);
			callback(result);
			return;
		}
		// Cleared only in Send after the response, so every accepted request finishes before
		// another is taken.
		isRequesting = true;
		
		webField = string.Empty;
		webField += "api_key=" + apiKey;
		// EscapeDataString already encodes spaces, so the Replace below only changes the unescaped
		// parts, such as the key.
		webField += "&name=" + Escape(name);
		webField += "&artist=" + Escape(artist);
		webField += "&album=" + Escape(album);
		// -1 means the parameter is left out, so -1 itself can never be sent.
		if (verified != -1) {
			webField += "&verified=" + verified;
		}
		if (duration != -1) {
			webField += "&duration=" + duration;
		}
		StartCoroutine(Send(webField.Replace(" ", "%20"), callback));
	}

	private static string Escape(string value) {
		// Null and empty pass through unchanged, and concatenation adds nothing for null, so the
		// parameter goes out empty.
		return string.IsNullOrEmpty(value) ? value : System.Uri.EscapeDataString(value);
	}

	// Coroutine function that sends request and its response
	private IEnumerator Send(string webField, FunctionResult callback) {
		WWW result = new WWW(url + webField);
		yield return result;
		// The callback gets "isSuccess" as a bool and "result" as either the error text or the
		// raw, unparsed response body.
		Hashtable message = new Hashtable();
		if(!string.IsNullOrEmpty(result.error)) {
			message.Add("isSuccess", false);
			message.Add("result", result.error);
		} else {
			message.Add("isSuccess", true);
			message.Add("result", result.text);
		}
		Debug.Log("Music request completed!");
		// Reset before the callback so the callback itself can start a new request.
		isRequesting = false;
		callback(message);
	}
}
