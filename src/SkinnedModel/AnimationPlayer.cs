using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    /// <summary>
    /// Plays an animation clip and computes the bone matrices for drawing a skinned model
    /// </summary>
    public class AnimationPlayer
    {
        private AnimationClip currentClipValue;
        private TimeSpan currentTimeValue;
        private TimeSpan loopTime;
        private int currentKeyframe;

        private readonly Matrix[] boneTransforms;
        private readonly Matrix[] worldTransforms;
        private readonly Matrix[] skinTransforms;

        private readonly SkinningData skinningDataValue;

        /// <summary>
        /// When true the clip plays forward and then backward instead of wrapping to the start
        /// </summary>
        public bool TwoWayAnimationLoop { get; set; }

        public AnimationPlayer(SkinningData skinningData)
        {
            if (skinningData == null)
                throw new ArgumentNullException("skinningData");

            skinningDataValue = skinningData;

            boneTransforms = new Matrix[skinningData.BindPose.Count];
            worldTransforms = new Matrix[skinningData.BindPose.Count];
            skinTransforms = new Matrix[skinningData.BindPose.Count];
        }

        /// <summary>
        /// Starts playing a clip from its beginning
        /// </summary>
        public void StartClip(AnimationClip clip)
        {
            if (clip == null)
                throw new ArgumentNullException("clip");

            currentClipValue = clip;
            currentTimeValue = TimeSpan.Zero;
            loopTime = TimeSpan.Zero;
            currentKeyframe = 0;

            skinningDataValue.BindPose.CopyTo(boneTransforms, 0);
        }

        /// <summary>
        /// Advances the animation and recomputes the bone, world and skin matrices
        /// </summary>
        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            UpdateBoneTransforms(time, relativeToCurrentTime);
            UpdateWorldTransforms(rootTransform);
            UpdateSkinTransforms();
        }

        private void UpdateBoneTransforms(TimeSpan time, bool relativeToCurrentTime)
        {
            if (currentClipValue == null)
                throw new InvalidOperationException("AnimationPlayer.Update was called before StartClip");

            TimeSpan duration = currentClipValue.Duration;
            if (relativeToCurrentTime)
            {
                if (TwoWayAnimationLoop)
                {
                    // forward over the first duration, backward over the second
                    TimeSpan period = duration + duration;
                    loopTime += time;
                    while (loopTime >= period)
                        loopTime -= period;
                    time = loopTime < duration ? loopTime : period - TimeSpan.FromTicks(1) - loopTime;
                }
                else
                {
                    time += currentTimeValue;
                    while (time >= duration)
                        time -= duration;
                }
            }

            if ((time < TimeSpan.Zero) || (time >= duration))
                throw new ArgumentOutOfRangeException("time");

            // going back in time restarts from the bind pose
            if (time < currentTimeValue)
            {
                currentKeyframe = 0;
                skinningDataValue.BindPose.CopyTo(boneTransforms, 0);
            }

            currentTimeValue = time;

            List<Keyframe> keyframes = currentClipValue.Keyframes;

            while (currentKeyframe < keyframes.Count)
            {
                Keyframe keyframe = keyframes[currentKeyframe];

                if (keyframe.Time > currentTimeValue)
                    break;

                boneTransforms[keyframe.Bone] = keyframe.Transform;

                currentKeyframe++;
            }
        }

        private void UpdateWorldTransforms(Matrix rootTransform)
        {
            worldTransforms[0] = boneTransforms[0] * rootTransform;

            for (int bone = 1; bone < worldTransforms.Length; bone++)
            {
                int parentBone = skinningDataValue.SkeletonHierarchy[bone];

                worldTransforms[bone] = boneTransforms[bone] * worldTransforms[parentBone];
            }
        }

        private void UpdateSkinTransforms()
        {
            for (int bone = 0; bone < skinTransforms.Length; bone++)
            {
                skinTransforms[bone] = skinningDataValue.InverseBindPose[bone] * worldTransforms[bone];
            }
        }

        /// <summary>
        /// Bone matrices in absolute space
        /// </summary>
        public Matrix[] GetWorldTransforms()
        {
            return worldTransforms;
        }

        /// <summary>
        /// Matrices for the skinning shader
        /// </summary>
        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }
    }
}
