using System;
using System.Collections.Generic;

namespace SkinnedModel
{
    /// <summary>
    /// One animation: its keyframes sorted by time
    /// </summary>
    public class AnimationClip
    {
        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            Duration = duration;
            Keyframes = keyframes;
        }

        /// <summary>
        /// Total length of the animation
        /// </summary>
        public TimeSpan Duration { get; private set; }

        /// <summary>
        /// The keyframes, sorted by time
        /// </summary>
        public List<Keyframe> Keyframes { get; private set; }
    }
}
