// Stand-in for the Spine runtime: a skeleton's animation state, with a current animation and a
// queue on each track; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        public string Name { get; internal set; }
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry>();
        readonly Dictionary<int, List<TrackEntry>> queued = new Dictionary<int, List<TrackEntry>>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // The loop flag is ignored.
            Queue(trackIndex).Clear();
            return current[trackIndex] = new TrackEntry { Name = animationName };
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry { Name = animationName };
            // Queued entries never become current here, since no time passes; the real runtime
            // plays them in turn.
            Queue(trackIndex).Add(entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return current.TryGetValue(trackIndex, out TrackEntry entry) ? entry : null;
        }

        public List<TrackEntry> Queue(int trackIndex)
        {
            if (!queued.TryGetValue(trackIndex, out List<TrackEntry> list))
            {
                list = queued[trackIndex] = new List<TrackEntry>();
            }
            return list;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : Behaviour
    {
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
    }

    public class SkeletonGraphic : Behaviour
    {
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
    }
}
