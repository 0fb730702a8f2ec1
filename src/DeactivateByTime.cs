using UnityEngine;

/// <summary>
/// Deactivates its object after a time, so a pooled effect (ReuseableObjectManager) can be reused.
/// </summary>
public class DeactivateByTime : MonoBehaviour
{
    public void Deactivate(float time)
    {
        CancelInvoke("DeactivateNow");
        Invoke("DeactivateNow", time);
    }

    void DeactivateNow()
    {
        gameObject.SetActive(false);
    }
}
