using UnityEngine;
using System.Collections;
using System.IO;
using CalviNor;

/// <summary>
/// Shares a selfie of the planet: the frame with the planet name, a flash while the picture is
/// taken, the picture handed to the device's share sheet, then the frame hidden and the main UI
/// back.
/// </summary>
public class SocialNetworkWrapper : MonoBehaviour
{
	public static SocialNetworkWrapper Instance;

	private const string shareClassName = "com.calvinor.nativeshare.NativeShare";
	private const string pictureName = "selfie.png";
	// the frame stays up this long after the picture is handed over
	private const float frameTime = 1f;

	private bool isSharing = false;

	/// <summary>
	/// True while no share is going on and the device can share.
	/// </summary>
	public bool ReadyToShare
	{
		get
		{
			return !isSharing && new AndroidJavaClass(shareClassName).CallStatic<bool>("isAvailable");
		}
	}

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The share button's action.
	/// </summary>
	public void ShareSelfie()
	{
		if (!ReadyToShare)
		{
			return;
		}

		isSharing = true;
		ShareSelfieContainer.Instance.Controller.PopFrame(delegate
		{
			StartCoroutine(TakeSelfie());
		});
	}

	IEnumerator TakeSelfie()
	{
		ShareSelfieController controller = ShareSelfieContainer.Instance.Controller;

		// the picture is read from the frame drawn before the flash
		yield return null;
		Texture2D picture = new Texture2D(Screen.width, Screen.height);
		picture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		picture.Apply();
		controller.TakeScreenShotEffect();

		string path = Path.Combine(Application.persistentDataPath, pictureName);
		File.WriteAllBytes(path, picture.EncodeToPNG());
		Debug.Log("SocialNetworkWrapper: share " + path);
		new AndroidJavaClass(shareClassName).CallStatic("shareImage", path, Localization.Get("txt_share_message") + " " + GameSave.PlanetName);

		yield return new WaitForSeconds(frameTime);
		controller.HideFrame();
		isSharing = false;
	}
}
