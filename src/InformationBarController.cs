/*
 * Shows a single rotating, fading text bar reached through the static Instance. Play localizes the
 * key into the text and restarts the timer. If nothing is playing, it also shows the text, sets
 * the tilt to 50 degrees and fades the colour in. Update turns the bar about z at rotateSpeed
 * degrees per second and calls Stop once duration has passed, which hides the text at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CalviNor;

public class InformationBarController : MonoBehaviour 
{
	[SerializeField] private Text displayText;
	[SerializeField] private Localize textLocalize;
	[SerializeField] float rotateSpeed = 5;

	private float duration;
	private float timeCount;

	public static InformationBarController Instance;

	Color32 inColor = new Color32(159, 137, 198, 255);
   	Color32 outColor = new Color(159, 137, 198, 0);
   	float updateTime = 0.04f;

	// Use this for initialization
	void Awake()
	{
		Instance = this;
	}

	private bool isPlaying = false;
	public void Play(string s, float duration)
	{
		// A Play during a play only swaps the text and resets the timer; the tilt and fade are
		// left alone.
		if(!isPlaying)
		{
			displayText.gameObject.SetActive(true);
			transform.eulerAngles = new Vector3(0, 0, 50);
			FadeToColor(inColor);	
		}
		textLocalize.LocalizeByKey(s);
		this.duration = duration;
		timeCount = 0;
		isPlaying = true;
	}

	bool isFading = false;
	IEnumerator fadingThread;
	void FadeToColor(Color target)
	{
		// Stops any running fade so only one coroutine writes the colour.
		if(isFading)
		{
			StopCoroutine(fadingThread);
		}
		fadingThread = ToColor(target);
		isFading = true;
		StartCoroutine(fadingThread);
	}
    IEnumerator ToColor(Color targetColor)
    {
   		float count = 0;
		Color currentColor = displayText.color;
    	// Lerps from the colour at the start toward the target, adding 0.04 per wait; after 25
    	// steps, about one second, the colour is set exactly to the target.
    	while (count < 1)
        {
            yield return new WaitForSeconds(updateTime);
            count += updateTime;
			displayText.color = Color.Lerp(currentColor, targetColor, count);
		}
		displayText.color = targetColor;
		isFading = false;
		StopCoroutine(fadingThread);
	}

	public void Stop()
	{
		displayText.gameObject.SetActive(false);
		isPlaying = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		if(!isPlaying)
		{
			return;
		}
		timeCount += Time.deltaTime;
		
		if(timeCount >= duration)
		{
			Stop();
		}
		transform.Rotate(new Vector3(0, 0, Time.deltaTime * rotateSpeed));
	}
}
