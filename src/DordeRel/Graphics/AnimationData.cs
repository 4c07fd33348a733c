namespace DordeRel.Graphics
{
    /// <summary>
    /// Which clip an animated model plays and how
    /// </summary>
    public class AnimationData
    {
        /// <summary>
        /// name of the clip in the model's skinning data
        /// </summary>
        public string AnimName;
        /// <summary>
        /// seconds the clip takes to fade in over the previous one
        /// </summary>
        public float FadeInTime;
        /// <summary>
        /// whether the clip plays back and forth instead of wrapping around
        /// </summary>
        public bool TwoWay;
        /// <summary>
        /// whether switching back to the clip that is fading out may reverse the fade
        /// </summary>
        public bool AllowSetBack;
        /// <summary>
        /// playback speed multiplier
        /// </summary>
        public float Speed;

        public AnimationData(string animName, float fadeInTime, bool twoWay, bool allowSetBack, float speed)
        {
            AnimName = animName;
            FadeInTime = fadeInTime;
            TwoWay = twoWay;
            AllowSetBack = allowSetBack;
            Speed = speed;
        }
    }
}
