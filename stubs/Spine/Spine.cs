// Stand-in for the Spine runtime: one AnimationState per skeleton. Every animation has the same
// nominal length, scaled by timeScale; Complete fires each time an animation reaches its end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        public bool Loop;
        internal float time;
        internal bool completed;
    }

    public class AnimationState
    {
        const float Duration = 0.5f;
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Complete;
        readonly SortedDictionary<int, TrackEntry> tracks = new SortedDictionary<int, TrackEntry>();

        /// <summary>
        /// animationName is ignored, so any name plays, where Spine looks the animation up and
        /// fails on an unknown name.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            tracks[trackIndex] = new TrackEntry { Loop = loop };
        public void ClearTracks() => tracks.Clear();

        public void Update(float delta)
        {
            foreach (var t in new List<TrackEntry>(tracks.Values))
            {
                if (t.completed) continue;
                t.time += delta;
                while (t.time >= Duration && !t.completed)
                {
                    if (t.Loop) t.time -= Duration; else t.completed = true;
                    Complete?.Invoke(t);
                }
            }
        }
    }

    public class Skeleton
    {
        /// <summary>
        /// Empty here; Spine resets the bones and slots to the setup pose.
        /// </summary>
        public void SetToSetupPose() { }
    }
}

namespace Spine.Unity
{
    /// <summary>A skeleton in the world, advanced every Update.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        public string initialSkinName;
        public float timeScale = 1;
        public bool loop;
        [NonSerialized] Spine.AnimationState animationState;
        [NonSerialized] Skeleton skel;
        public Spine.AnimationState AnimationState => animationState ?? (animationState = new Spine.AnimationState());
        public Spine.AnimationState state => AnimationState;
        public Skeleton skeleton => skel ?? (skel = new Skeleton());
        public void ClearState() => AnimationState.ClearTracks();
        void Update() => AnimationState.Update(Time.deltaTime * timeScale);
    }

    /// <summary>A skeleton drawn by the UI, advanced every Update.</summary>
    public class SkeletonGraphic : MonoBehaviour
    {
        public string initialSkinName;
        public float timeScale = 1;
        [NonSerialized] Spine.AnimationState animationState;
        public Spine.AnimationState AnimationState => animationState ?? (animationState = new Spine.AnimationState());
        void Update() => AnimationState.Update(Time.deltaTime * timeScale);
    }
}
