// Stand-in for the Spine runtime: SkeletonAnimation.state keeps what plays on each track and the
// animations queued after it. No skeleton is drawn.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public Animation(string name) { Name = name; }
        public string Name { get; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        /// <summary>The entry queued to play after this one.</summary>
        public TrackEntry Next { get; internal set; }
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> m_Tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex) => m_Tracks.TryGetValue(trackIndex, out var e) ? e : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { Animation = new Animation(animationName) };
            m_Tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            while (last.Next != null) last = last.Next;
            return last.Next = new TrackEntry { Animation = new Animation(animationName) };
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public AnimationState state = new AnimationState();
    }
}
