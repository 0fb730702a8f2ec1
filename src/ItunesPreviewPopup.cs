/*
 * Previews a song in a popup. Init hides the main UI, fills in the shortened song and artist
 * names, album art and key, restarts the planet style effect, routes the back key to
 * OnBackButtonPress, streams the song's audio and starts turning the planet. Backing out stops the
 * rotation, shows the main UI, queues the music player popup and closes this one. Closing resumes
 * the music player at indexOfResumedSong, and disabling the popup stops the stream.
 */
using System.Collections;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class ItunesPreviewPopup : SimplePopup
{
	[SerializeField] private RectTransform songNameTransform;
	[SerializeField] private RectTransform artistNameTransform;
	[SerializeField] private RectTransform itunesButtonDetectArea;
	[SerializeField] private RectTransform dismissButtonArea;
	[SerializeField] private RectTransform playButton;
	[SerializeField] private RectTransform playButtonDetectArea;
	[SerializeField] private RectTransform albumImage;
	[SerializeField] private GameObject keyField;
	[SerializeField] private Text major;

	/// <summary>
	/// True from Init until CloseThisPopup.
	/// </summary>
	public static bool IsShowing = false;

	/// <summary>
	/// Track index the music player resumes on close; -1 unless assigned.
	/// </summary>
	public static int indexOfResumedSong = -1;

	private string streamingUrl;
	private string itunesId;

	private IEnumerator PlanetRotationThread;

	private PopupParams MusicPlayerPopupParam;

	public override void Init(PopupParams parameters)
	{
		// Only ItunesPreviewPopupParams are accepted; anything else is logged as an error and the
		// popup is left unset.
		var p = parameters as ItunesPreviewPopupParams;
		if (p != null)
		{
			Init(p);
		}
		else
		{
			Debug.LogError("Use ItunesPreviewPopupParams");
		}
	}

	public void Init(ItunesPreviewPopupParams parameters)
	{
		GameStartController.Instance.HideMainUI();

		IsShowing = true;

		keyField.SetActive(false);

		itunesId = parameters.song.itunesId;
		streamingUrl = parameters.song.filepath;

		// Song names over 50 characters keep their first 50 and get an ellipsis.
		if (parameters.song.name.Length < 51)
		{
			songNameTransform.GetComponent<Text>().text = parameters.song.name;
		}
		else
		{
			songNameTransform.GetComponent<Text>().text = parameters.song.name.Substring(0, 50) + "...";
		}
		// The artist limit depends on the song name: 45 characters if the name is under 26,
		// otherwise 18. Example: a 30 character song name with a 25 character artist shows the
		// artist's first 18 characters and "...".
		if (parameters.song.name.Length < 26)
		{
			if (parameters.song.artist.Length < 46)
			{
				artistNameTransform.GetComponent<Text>().text = parameters.song.artist;
			}
			else
			{
				artistNameTransform.GetComponent<Text>().text = parameters.song.artist.Substring(0, 45) + "...";
			}
		}
		else
		{
			if (parameters.song.artist.Length < 19)
			{
				artistNameTransform.GetComponent<Text>().text = parameters.song.artist;
			}
			else
			{
				artistNameTransform.GetComponent<Text>().text = parameters.song.artist.Substring(0, 18) + "...";
			}	
		}
		albumImage.GetComponent<Image>().sprite = parameters.song.albumArt;
		// Built here and shown when the back button returns to the music player.
		MusicPlayerPopupParam = new PopupParams
                (PopupManager.Instance.GetPopupPrefab(PopupManager.PopupPrefab.MusicPlayerPopup));

		Debug.Log("planet style");
		// A failure in the planet effect is only logged, so the rest of the setup still runs.
		try
		{
			// A known key is shown and drives the effect; "Unknown" leaves the key field hidden
			// and passes "O".
			if (parameters.song.key != "Unknown")
			{
				keyField.SetActive(true);
				major.text = parameters.song.key;
				PlanetStyleController.Instance.StopEffect();
				PlanetStyleController.Instance.StartEffect(major.text, new System.Collections.Generic.List<PGMusic.Chord>());
			}
			else
			{
				PlanetStyleController.Instance.StopEffect();
				PlanetStyleController.Instance.StartEffect("O", new System.Collections.Generic.List<PGMusic.Chord>());
			}
		}
		catch (System.Exception e)
		{
			Debug.Log(e.GetType()+": "+e.Message);
		}

		Debug.Log("base.init");
		base.Init(parameters);
		// The back key does what the back button does: back to the music player.
		BackController.Remove(backControllerIndex);
		backControllerIndex = BackController.AddWithHash(OnBackButtonPress);
		Debug.Log("stream music");
		// Without network, a warning is shown and nothing is streamed.
		streamMusic();
		Debug.Log("rotate");
		// Turns the planet by 0.04 every 0.02 seconds until OnBackButtonPress stops it.
		PlanetRotationThread = rotatePlanet(0.04f);
		StartCoroutine(PlanetRotationThread);
	}

	private void OnDisable()
	{
		// Stops the stream whenever the popup is disabled, however it was closed.
		Singleton<PGAudioStreamPlayerBridge>.Instance.StopCurrentAudio();
	}

	public override void CloseThisPopup()
	{
		IsShowing = false;

		PGMusic.MusicPlayerNew.Instance.Play(indexOfResumedSong);

		base.CloseThisPopup();
	}

	void streamMusic()
	{
		if (!AppDataManager.IsNetworkReachable)
		{
			PopupManager.Instance.showNoInternetWarning();
		}
		else
		{
			Singleton<PGAudioStreamPlayerBridge>.Instance.PlayAudio(streamingUrl);
		}
	}

	IEnumerator rotatePlanet(float angleDelta)
	{
		for (;;)
		{
			PlanetController.Instance.RotatePlanetAndUpdateAngle(angleDelta);
			yield return new WaitForSeconds(0.02f);
		}
	}

	public void OnBackButtonPress()
	{
		StopCoroutine(PlanetRotationThread);
		GameStartController.Instance.ShowMainUI();
		PopupManager.Instance.AddPopupToQueueAndShow(MusicPlayerPopupParam);
		CloseThisPopup();
	}

	public void GotoItunesStore()
	{
	}

}
