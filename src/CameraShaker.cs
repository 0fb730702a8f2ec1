using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes the object it is on (the camera) around its rest position for a number of steps.
/// </summary>
public class CameraShaker : SceneInstance<CameraShaker>
{
    const float stepTime = 0.03f;
    const float magnitude = 0.2f;

    Vector3 restPosition;
    IEnumerator shakeThread;

    void Awake()
    {
        instance = this;
        restPosition = transform.localPosition;
    }

    public void Shake(int count)
    {
        if (shakeThread != null)
        {
            StopCoroutine(shakeThread);
            transform.localPosition = restPosition;
        }
        shakeThread = Shaking(count);
        StartCoroutine(shakeThread);
    }

    IEnumerator Shaking(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // The shake fades out over its steps.
            float strength = magnitude * (count - i) / count;
            transform.localPosition = restPosition + (Vector3)(Random.insideUnitCircle * strength);
            yield return new WaitForSeconds(stepTime);
        }
        transform.localPosition = restPosition;
        shakeThread = null;
    }
}
