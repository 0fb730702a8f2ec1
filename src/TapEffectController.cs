using UnityEngine;
using System.Collections;
using CalviNor;

/// <summary>
/// The floating reward effect: a text (or a gem) rises from where the reward came from and flies
/// to the cash or gem counter of the top panel; the callback runs when it arrives there.
/// </summary>
public class TapEffectController : MonoBehaviour
{
    public static TapEffectController Instance;

    const float riseTime = 0.3f;
    const float flyTime = 0.5f;
    const float riseHeight = 1f;

    [SerializeField]
    private GameObject effectPrefab;
    [SerializeField]
    private GameObject gemEffectPrefab;
    [SerializeField]
    private Transform cashCounter;
    [SerializeField]
    private Transform gemCounter;

    Vector3 cashRefPoint;
    Vector3 gemRefPoint;
    bool hasRefPoint;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Reads where the counters are (they move with the top panel's tween); force reads them
    /// again even when already known.
    /// </summary>
    public void GetRefPoint(bool force)
    {
        if (hasRefPoint && !force)
            return;
        cashRefPoint = cashCounter.position;
        gemRefPoint = gemCounter.position;
        hasRefPoint = true;
    }

    public void PlayEffect(string text, Vector3 position, MethodVoid callback, bool isGem)
    {
        GetRefPoint(false);
        GameObject effect = ReuseableObjectManager.Instantiate(isGem ? gemEffectPrefab : effectPrefab, position, Quaternion.identity);
        effect.transform.SetParent(transform);
        effect.transform.localScale = Vector3.one;
        effect.transform.position = position;
        if (!isGem)
            effect.GetComponentInChildren<TextMesh>().text = string.IsNullOrEmpty(text) ? string.Empty : "+" + text;
        Debug.Log("Tap effect: " + (isGem ? "gem" : "cash") + (string.IsNullOrEmpty(text) ? "" : " +" + text));
        StartCoroutine(Flying(effect, position, isGem ? gemRefPoint : cashRefPoint, callback));
    }

    IEnumerator Flying(GameObject effect, Vector3 from, Vector3 to, MethodVoid callback)
    {
        Transform effectTransform = effect.transform;
        Vector3 top = from + new Vector3(0, riseHeight, 0);
        float time = 0;
        while (time < riseTime)
        {
            yield return null;
            time += Time.deltaTime;
            effectTransform.position = Vector3.Lerp(from, top, time / riseTime);
        }
        time = 0;
        while (time < flyTime)
        {
            yield return null;
            time += Time.deltaTime;
            effectTransform.position = Vector3.Lerp(top, to, time / flyTime);
        }
        effect.SetActive(false);
        if (callback != null)
            callback();
    }
}
