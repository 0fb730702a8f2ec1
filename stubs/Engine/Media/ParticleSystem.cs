// Stand-in for Unity's ParticleSystem: keeps the start colour the game sets; no particles are simulated or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;

        public void Play() { }

        public void Emit(int count) { }
    }
}
