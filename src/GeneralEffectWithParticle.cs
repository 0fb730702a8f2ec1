/*
 * Adds a particle burst to the base effect's positioned play, and the parameterless Play routes
 * through that overload at the world origin.
 */
using UnityEngine;

public class GeneralEffectWithParticle : GeneralEffect {
    [SerializeField]
    private ParticleSystem particleEffect;

    public static GeneralEffectWithParticle Instance;

    void Awake()
    {
        Instance = this;
    }

    public override void Play()
    {
        Play(Vector3.zero);
    }

    public override void Play(Vector3 position)
    {
        base.Play(position);
        particleEffect.Play();
    }
}
