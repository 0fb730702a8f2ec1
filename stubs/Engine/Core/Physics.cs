// Unity engine stand-in (core): BoxCollider, a plain component (no physics simulation).
namespace UnityEngine
{
    public class BoxCollider : Component
    {
        public bool enabled = true;
    }
}
