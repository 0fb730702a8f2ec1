// Stand-in for the Spine runtime (namespaces Spine and Spine.Unity): a SkeletonAnimation whose
// animation state keeps the animation set on each track, so code can read it back. Nothing is
// drawn. Written from src/BossFightTutorialEntry.cs and src/TapWithPatternsTutorialEntry.cs.
// SkeletonAnimation is in the global namespace because its callers reach it through
// `using Spine;` in one file and `using Spine.Unity;` in the other.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    /// <summary>One animation playing on one track.</summary>
    public class TrackEntry
    {
        private int trackIndex;
        private string animationName;
        private bool loop;

        public TrackEntry(int trackIndex, string animationName, bool loop)
        {
            this.trackIndex = trackIndex;
            this.animationName = animationName;
            this.loop = loop;
        }

        public int TrackIndex { get { return trackIndex; } }

        public bool Loop { get { return loop; } }

        /// <summary>The animation's name.</summary>
        public override string ToString()
        {
            return animationName;
        }
    }

    /// <summary>The animations playing, by track.</summary>
    public class AnimationState
    {
        private Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        /// <summary>Replaces whatever plays on the track.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(trackIndex, animationName, loop);
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>What plays on the track, or null.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            tracks.TryGetValue(trackIndex, out entry);
            return entry;
        }
    }
}

namespace Spine.Unity
{
    /// <summary>The base of SkeletonAnimation, as in spine-unity; the stand-in draws nothing.</summary>
    public class SkeletonRenderer : MonoBehaviour
    {
    }
}

/// <summary>
/// A Spine character. `state` is its AnimationState, made on first use with the inspector's
/// animationName (and loop) on track 0. AnimationName reads and sets track 0's animation.
/// </summary>
public class SkeletonAnimation : Spine.Unity.SkeletonRenderer
{
    [SerializeField]
    private string animationName;

    public bool loop;

    private Spine.AnimationState animationState;

    public Spine.AnimationState state
    {
        get
        {
            if (animationState == null)
            {
                animationState = new Spine.AnimationState();
                if (!string.IsNullOrEmpty(animationName))
                    animationState.SetAnimation(0, animationName, loop);
            }
            return animationState;
        }
    }

    public string AnimationName
    {
        get
        {
            Spine.TrackEntry entry = state.GetCurrent(0);
            return entry == null ? null : entry.ToString();
        }
        set
        {
            animationName = value;
            if (string.IsNullOrEmpty(value))
                return;
            state.SetAnimation(0, value, loop);
        }
    }
}
