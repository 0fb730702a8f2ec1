/*
 * Fades an Image's color from `from` to `to` in fixed time steps within a coroutine, shaping the
 * blend with speedCurve. Play starts only one fade at a time. SwapColor reverses the fade's
 * direction for one run, and the callback fires once when a fade ends.
 */
using UnityEngine;
using System.Collections;
using CalviNor;
using UnityEngine.UI;

public class ImageDissolve : MonoBehaviour
{
    
    [SerializeField]
    private float time = 0.2f;
    [SerializeField]
    private float updatePeriod = 0.02f;
    [SerializeField]
    private Color32 from;
    [SerializeField]
    private Color32 to;
    [SerializeField]
    private AnimationCurve speedCurve;

    [SerializeField]
    private Image imageRenderer;

    public MethodVoid callback;

    IEnumerator thread;

    bool isPlaying = false;
    bool isSwapColor;

    private void Start()
    {
        // The image shows `from` on start and is forced to `to` when disabled, which also ends a
        // fade that was playing.
        imageRenderer.color = from;
    }
    private void OnDisable()
    {
        imageRenderer.color = to;
        isPlaying = false;
    }
    public void Play()
    {
        Play(0);
    }
    public void Play(float delay)
    {
        // Calls while a fade is running or while the object is inactive are ignored.
        if (isPlaying || gameObject.activeSelf == false) return;
        isPlaying = true;
        // For example, time 1 and updatePeriod 0.25 give 4 steps. A time shorter than updatePeriod
        // gives 0 steps, so the color jumps straight to `to`.
        int step = (int)(time / updatePeriod);
        thread = Playing(step, delay);
        StartCoroutine(thread);
    }


    public void Set(Color32 from, Color32 to, float time = -1)
    {
        this.from = from;
        this.to = to;
        // -1 means keep the current duration.
        if (time != -1) this.time = time;
    }

    public void SwapColor()
    {
        // The flag makes Playing swap the colors back after the next finished fade, so a single
        // call reverses just one run.
        isSwapColor = !isSwapColor;
        Color32 temp = from; from = to; to = temp;
    }

    IEnumerator Playing(int step, float delay)
    {
        float increase = 1.0f / step;
        float progress = 0;

        yield return new WaitForSeconds(delay);

        for (int i = 0; i < step; i++)
        {
            yield return new WaitForSeconds(updatePeriod);
            progress += increase;

            // With 4 steps, progress goes 0.25, 0.5, 0.75 and 1, and each value is remapped
            // through speedCurve.
            imageRenderer.color = Color32.Lerp(from , to , speedCurve.Evaluate(progress));
        }

        imageRenderer.color = to;

        isPlaying = false;

        if (isSwapColor)
        {
            SwapColor();
        }

        if (callback != null)
        {
            callback();
            // Cleared after calling, so each assigned callback fires at most once.
            callback = null;
        }
    }

    public void SetAlpha(float a)
    {
        // Sets the color to white with the given alpha, which drops any tint.
        imageRenderer.color = new Color(1, 1 , 1, a);
    }
}
