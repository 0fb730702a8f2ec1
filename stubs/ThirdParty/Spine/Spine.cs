// Stand-in for the Spine runtime: SkeletonAnimation (global, as its callers reach it through `using Spine;`
// and `using Spine.Unity;`) with an AnimationState that takes animations; nothing is drawn.
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        public void SetAnimation(int trackIndex, string animationName, bool loop) { }
    }
}

namespace Spine.Unity
{
    /// <summary>SkeletonAnimation's base, as in spine-unity.</summary>
    public class SkeletonRenderer : MonoBehaviour { }
}

public class SkeletonAnimation : Spine.Unity.SkeletonRenderer
{
    public Spine.AnimationState state = new Spine.AnimationState();
}
