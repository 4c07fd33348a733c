using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    /// <summary>
    /// The position of one bone at one point in time
    /// </summary>
    public class Keyframe
    {
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        /// <summary>
        /// Index of the bone this keyframe animates
        /// </summary>
        public int Bone { get; private set; }

        /// <summary>
        /// Time offset from the start of the animation
        /// </summary>
        public TimeSpan Time { get; private set; }

        /// <summary>
        /// Bone transform for this keyframe
        /// </summary>
        public Matrix Transform { get; private set; }
    }
}
