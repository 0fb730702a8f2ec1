using UnityEngine;

/// <summary>
/// The coin burst shown where a reward is collected.
/// </summary>
public class BurstEffect : MonoBehaviour
{
    public static BurstEffect Instance;

    const int burstCount = 30;

    [SerializeField]
    private ParticleSystem particle;

    void Awake()
    {
        Instance = this;
    }

    public void Emit(Vector3 position)
    {
        particle.transform.position = position;
        particle.Emit(burstCount);
    }
}
