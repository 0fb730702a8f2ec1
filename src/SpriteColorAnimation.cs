/*
 * Play restarts a coroutine that sets the sprite to fromColor and lerps it toward toColor each
 * frame until duration seconds have passed; the running coroutine is kept in thread so a second
 * Play stops the first fade instead of running two at once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Fades a sprite's color from one color to another over a time.
/// </summary>
public class SpriteColorAnimation : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer sprite;
    [SerializeField]
    private Color fromColor = Color.white;
    [SerializeField]
    private Color toColor = new Color(1, 1, 1, 0);
    [SerializeField]
    private float duration = 1f;

    IEnumerator thread;

    public void Play()
    {
        if (thread != null)
            StopCoroutine(thread);
        thread = Playing();
        StartCoroutine(thread);
    }

    IEnumerator Playing()
    {
        float time = 0;
        sprite.color = fromColor;
        // With a duration of zero or less the loop never runs and the sprite stays at fromColor.
        while (time < duration)
        {
            yield return null;
            time += Time.deltaTime;
            // On the last frame time / duration can pass 1; Color.Lerp clamps it, so the fade ends
            // exactly on toColor.
            sprite.color = Color.Lerp(fromColor, toColor, time / duration);
        }
        thread = null;
    }
}
