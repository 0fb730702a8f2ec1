/*
 * Moves the object from one point to another over a set time, then runs an optional callback once.
 * Play puts the object at the start and resets progress, and Update advances it each frame until
 * it arrives.
 */
using UnityEngine;

/// <summary>
/// Moves its object from one point to another in a given time; the callback runs on arrival.
/// </summary>
public class PointToPointAnimator : MonoBehaviour
{
    public enum PathType
    {
        StraightLine
    }

    Vector3 from;
    Vector3 to;
    float duration;
    float time;
    PathType pathType;
    bool isPlaying;
    System.Action callback;

    public void Play(Vector3 from, Vector3 to, float duration, PathType pathType)
    {
        this.from = from;
        this.to = to;
        this.duration = duration;
        this.pathType = pathType;
        time = 0;
        isPlaying = true;
        transform.position = from;
    }

    public void SetCallback(System.Action callback)
    {
        this.callback = callback;
    }

    void Update()
    {
        if (!isPlaying)
            return;
        time += Time.deltaTime;
        // A duration of zero or less finishes on the first frame. Clamping keeps the object from
        // overshooting the target.
        float t = duration > 0 ? Mathf.Clamp01(time / duration) : 1;
        switch (pathType)
        {
            case PathType.StraightLine:
                transform.position = Vector3.Lerp(from, to, t);
                break;
        }
        if (t >= 1)
        {
            // Playing stops before the callback runs, so the callback can call Play to start a new
            // move.
            isPlaying = false;
            if (callback != null)
                callback();
        }
    }
}
