using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    /// <summary>
    /// The skeleton and animations of a skinned model, stored as the model's Tag
    /// </summary>
    public class SkinningData
    {
        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
                            List<Matrix> inverseBindPose, List<int> skeletonHierarchy)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
        }

        /// <summary>
        /// Animation clips by name
        /// </summary>
        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }

        /// <summary>
        /// Bind pose matrices of the bones, relative to their parents
        /// </summary>
        public List<Matrix> BindPose { get; private set; }

        /// <summary>
        /// Inverse bind pose matrices of the bones, in absolute space
        /// </summary>
        public List<Matrix> InverseBindPose { get; private set; }

        /// <summary>
        /// Index of the parent of each bone
        /// </summary>
        public List<int> SkeletonHierarchy { get; private set; }
    }
}
