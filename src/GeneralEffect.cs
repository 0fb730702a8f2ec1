/*
 * Plays a burst effect. On the first Play it makes one child copy of effectObject per entry in
 * shotTime, and each play fires those copies at the sorted shotTime moments. Each copy grows from
 * zero toward targetScale along scaleAnimation and tints from fromColor to toColor along
 * colorAnimation over lifeTime, in updatePeroid steps, then hides. isPlay blocks a new Play until
 * lifeTime after the last shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GeneralEffect : MonoBehaviour 
{
    [SerializeField] float lifeTime = 0.5f;

    [SerializeField] Color32 fromColor = Color.white;
    [SerializeField] Color32 toColor = Color.white;


    [SerializeField] float targetScale = 1;
    /// <summary>
    /// Step between animation updates: with 0.02 and a lifeTime of 0.5, progress rises by 0.04 per
    /// step and takes 25 steps.
    /// </summary>
    [SerializeField] float updatePeroid = 0.02f;

    [SerializeField] GameObject effectObject;
    /// <summary>
    /// Shot moments in seconds after Play; ShotTimeCalculation sorts them in place.
    /// </summary>
    [SerializeField] List<float> shotTime;
    [SerializeField] AnimationCurve colorAnimation;
    [SerializeField] AnimationCurve scaleAnimation;

    /// <summary>
    /// Waits between shots: the first shot time, then the difference between each pair of
    /// neighbours.
    /// </summary>
    List<float> shotPeroid;

    List<Transform> effectTransforms;
    List<SpriteRenderer[]> effectRenderersGroup;

    bool isInit;
    bool isPlay;

    void Init()
    {
        // Copies are made once, and later plays reuse them.
        if (isInit)
        {
            return;
        }
        isInit = true;
        ShotTimeCalculation();
        effectTransforms = new List<Transform>();
        effectRenderersGroup = new List<SpriteRenderer[]>();
        for (int i = 0; i < shotTime.Count; i++)
        {
            GameObject copyObject = Object.Instantiate(effectObject);
            Transform copyTransform = copyObject.transform;
            copyTransform.SetParent(transform);
            copyTransform.localPosition = Vector3.zero;
            copyTransform.localEulerAngles = Vector3.zero;
            // Zero scale keeps each copy invisible until its shot.
            copyTransform.localScale = Vector3.zero;
            effectTransforms.Add(copyTransform);
            effectRenderersGroup.Add(copyObject.GetComponentsInChildren<SpriteRenderer>());
        }
    }

    public virtual void Play()
    {
        Play(Vector3.zero);
    }

    public virtual void Play(Vector3 position)
    {
        if (isPlay)
        {
            return;
        }
        // Set before anything else, so a call made during a play returns at once.
        isPlay = true;
        Init();
        PrepareForShot();
        // Play() without a position puts the effect at the world origin.
        transform.position = position;
        StartCoroutine(PlayEffect());
    }

    IEnumerator PlayEffect()
    {
        for(int indexOfEffect = 0; indexOfEffect < shotTime.Count; indexOfEffect++)
        {
            // The waits are relative, so each shot lands at its absolute time.
            yield return new WaitForSeconds(shotPeroid[indexOfEffect]);
            StartCoroutine(ObjectEffect(indexOfEffect));
        }
        // With no shots, this wait is all that happens.
        yield return new WaitForSeconds(lifeTime);
        isPlay = false;
    }
    IEnumerator ObjectEffect(int index)
    {
        float progress = 0;
        float increase = updatePeroid / lifeTime;
        while(progress < 1)
        {
            yield return new WaitForSeconds(updatePeroid);
            progress += increase;
            effectTransforms[index].localScale = Vector3.one * targetScale * scaleAnimation.Evaluate(progress);
            for(int indexOfRenderer = 0; indexOfRenderer < effectRenderersGroup[index].Length; indexOfRenderer++)
            {
                effectRenderersGroup[index][indexOfRenderer].color = Color32.Lerp(fromColor, toColor, colorAnimation.Evaluate(progress));
            }
        }
        // Hidden at the end; PrepareForShot reactivates it on the next play.
        effectTransforms[index].gameObject.SetActive(false);
    }

    void PrepareForShot()
    {
        for(int indexOfTransform = 0; indexOfTransform < effectTransforms.Count; indexOfTransform++)
        {
            effectTransforms[indexOfTransform].gameObject.SetActive(true);
            // Resets scale and colour, since the last play left each copy hidden at its end scale
            // and colour.
            effectTransforms[indexOfTransform].localScale = Vector3.zero;
			for(int indexOfRenderer = 0; indexOfRenderer < effectRenderersGroup[indexOfTransform].Length; indexOfRenderer++)
			{
				effectRenderersGroup[indexOfTransform][indexOfRenderer].color = fromColor;
			}
        }
    }

    void ShotTimeCalculation()
    {
        shotTime.Sort();
        shotPeroid = new List<float>();
        float totalTime = 0;
        // Example: shotTime 0.3, 0.1, 0.2 sorts to 0.1, 0.2, 0.3 and gives waits of 0.1, 0.1, 0.1.
        // An empty list gives no waits.
        if (shotTime.Count > 0)
        {
            shotPeroid.Add(shotTime[0]);
            totalTime += shotTime[0];
            for (int index = 1; index < shotTime.Count; index++)
            {
                shotPeroid.Add(shotTime[index] - shotTime[index - 1]);
            }
        }
    }
}
