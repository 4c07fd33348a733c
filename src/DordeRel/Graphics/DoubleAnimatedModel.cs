/*
 * Plays a skinned model with two animation players at once, the active clip and the previous clip
 * fading out, and blends their bones by fadeTiming. The constructor takes the SkinningData from
 * the model's Tag, starts a two-way looping "walk" clip and copies the light settings into every
 * effect. SetAnimClip either begins a new crossfade or swaps the two players back. UpdateAnimation
 * must run before Draw each frame: it advances both players, blends their skin transforms into
 * finalbones and applies FinalMatrix, and Draw then uploads finalbones to each effect.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using SkinnedModel;

namespace DordeRel.Graphics
{
    /// <summary>
    /// a model that animates
    /// </summary>
    public class DoubleAnimatedModel : ZModel
    {
        /// <summary>
        /// animation controlling object for the model
        /// </summary>
        protected AnimationPlayer activeAnimation;
        /// <summary>
        /// animation controlling object for the model which is fading out
        /// </summary>
        protected AnimationPlayer fadeOutAnimation;
        /// <summary>
        /// animation data for the model
        /// </summary>
        protected AnimationData activeData;
        /// <summary>
        /// animation data for the model which is fading out
        /// </summary>
        protected AnimationData fadeOutData;
        /// <summary>
        /// Weight of the active player in the blend: 0 is all fade-out pose and 1 is all active
        /// pose. Any value below 1 means a fade is running, so the fade-out player is updated and
        /// mixed in.
        /// </summary>
        protected double fadeTiming = 1;
        /// <summary>
        /// Blended skin transforms with FinalMatrix applied; Draw sends them to the effects as they
        /// stood after the last UpdateAnimation.
        /// </summary>
        private Matrix[] finalbones;
        /// <summary>
        /// Scaled time gathered since the last player update. It is zeroed only after the players
        /// are updated, so it keeps growing while the model is hidden.
        /// </summary>
        protected TimeSpan timeSinceLastUpdateActive = new TimeSpan(0);
        protected TimeSpan timeSinceLastUpdateFadeOut = new TimeSpan(0);
        private Matrix[] bonesFadeOut;
        private readonly SkinningData skinningData;

        #region Constructor
        /// <summary>
        /// creates a new animated model
        /// </summary>
        /// <param name="modelname">the model to use</param>
        /// <param name="content">the content manager to load the model from</param>
        /// <param name="settings">the light settings to apply to the model's effects</param>
        public DoubleAnimatedModel(string modelname, ContentManager content, LightSettings settings)
            : base(modelname, content)
        {
            // Without this tag no AnimationPlayer can be built, so construction stops here.
            skinningData = meshmodel.Tag as SkinningData;
            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");

            
            activeAnimation = new AnimationPlayer(skinningData);


            AnimationClip animationClip = null;
            
            // The model must contain a clip named "walk". activeData stays null for this first
            // clip, so UpdateAnimation uses unscaled time for it.
            animationClip = skinningData.AnimationClips["walk"];
            
            activeAnimation.TwoWayAnimationLoop = true;
            activeAnimation.StartClip(animationClip);
            // Both arrays get the same length so the blend loop can index them in step.
            finalbones = new Matrix[activeAnimation.GetSkinTransforms().Length];
            bonesFadeOut = new Matrix[activeAnimation.GetSkinTransforms().Length];

            

            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // SkinnedEffect is set through its built-in lights. Any other effect is set
                    // through named parameters, so it must declare every name used below.
                    SkinnedEffect skinnedEffect = effect as SkinnedEffect;

                    if (skinnedEffect != null)
                    {
                        skinnedEffect.EnableDefaultLighting();

                        skinnedEffect.PreferPerPixelLighting = true;

                        skinnedEffect.SpecularPower = settings.SpecularPower;

                        skinnedEffect.AmbientLightColor =
                            new Vector3(settings.AmbientColor.X, settings.AmbientColor.Y,
                                        settings.AmbientColor.Z);

                        //Direction 0
                        skinnedEffect.DirectionalLight0.Direction = -settings.LightDirection[0];
                        // Only XYZ of the Vector4 colour is used, so alpha is dropped; the diffuse
                        // colour reuses the same value.
                        skinnedEffect.DirectionalLight0.SpecularColor =
                            new Vector3(settings.LightColor[0].X, settings.LightColor[0].Y,
                                        settings.LightColor[0].Z);
                        skinnedEffect.DirectionalLight0.DiffuseColor =
                            skinnedEffect.DirectionalLight0.SpecularColor;

                        //Direction 1
                        skinnedEffect.DirectionalLight1.Direction = -settings.LightDirection[1];
                        skinnedEffect.DirectionalLight1.SpecularColor =
                            new Vector3(settings.LightColor[1].X, settings.LightColor[1].Y,
                                        settings.LightColor[1].Z);
                        skinnedEffect.DirectionalLight1.DiffuseColor =
                            skinnedEffect.DirectionalLight1.SpecularColor;

                        //Direction 2
                        skinnedEffect.DirectionalLight2.Direction = -settings.LightDirection[2];
                        skinnedEffect.DirectionalLight2.SpecularColor =
                            new Vector3(settings.LightColor[2].X, settings.LightColor[2].Y,
                                        settings.LightColor[2].Z);
                        skinnedEffect.DirectionalLight2.DiffuseColor =
                            skinnedEffect.DirectionalLight2.SpecularColor;
                    }
                    else
                    {
                        // This branch receives the directions as given, while the SkinnedEffect
                        // branch receives them negated.
                        effect.Parameters["light1Dir"].SetValue(settings.LightDirection[0]);
                        effect.Parameters["light2Dir"].SetValue(settings.LightDirection[1]);
                        effect.Parameters["light3Dir"].SetValue(settings.LightDirection[2]);

                        effect.Parameters["light1Color"].SetValue(settings.LightColor[0]);

                        effect.Parameters["light2Color"].SetValue(settings.LightColor[1]);

                        effect.Parameters["light3Color"].SetValue(settings.LightColor[2]);

                        effect.Parameters["specularPower"].SetValue(settings.SpecularPower);
                        effect.Parameters["AmbientColor"].SetValue(settings.AmbientColor);
                    }
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets the current animation to be animated; backups the current one, and sets
        /// fading to true
        /// </summary>
        /// <param name="clipname">the name of the clip to use from the models animation clips</param>
        /// <param name="fadeOutTime">this is how long the clip will fade in for. I suggest something around
        /// 1 second, so the 3DModel can reach the new animation smoothly</param>
        /// <param name="allowSetBack">do not leave this as true when you have short animations such as death or combat</param>
        public void SetAnimClip(string clipname, float fadeOutTime, bool allowSetBack)
        {
            SetAnimClip(new AnimationData(clipname, fadeOutTime, true, allowSetBack, 1));
        }

        /// <summary>
        /// Sets the clip to use for the model
        /// </summary>
        /// <param name="data">the animation if there is fading going on for a backup</param>
        public void SetAnimClip(AnimationData data)
        {
            // Passing the current data again changes nothing, and the clip keeps playing without a
            // restart.
            if(activeData == data)
            {
                activeData = data;
                return;
            }
            // A fresh crossfade happens unless the current data and the new data both allow
            // set-back and the new data is the clip now fading out. In that case the else branch
            // swaps the players so the returning clip resumes from its current pose.
            if (activeData == null || !activeData.AllowSetBack || !data.AllowSetBack || data != fadeOutData)
            {
                fadeOutData = activeData;
                activeData = data;
                fadeOutAnimation = activeAnimation;
                if(fadeOutData != null)
                {
                    // A fade starts from 0 only when there is a previous clip; with none, the new
                    // clip shows fully at once.
                    fadeTiming = 0;
                } else
                {
                    fadeTiming = 1;
                }
                // A new player starts the clip from its beginning, while the old player lives on
                // as fadeOutAnimation.
                activeAnimation = new AnimationPlayer(skinningData);
                activeAnimation.TwoWayAnimationLoop = activeData.TwoWay;
                AnimationClip animationClip = null;
                animationClip = skinningData.AnimationClips[activeData.AnimName];
                activeAnimation.StartClip(animationClip);
            } else
            {
                AnimationPlayer switchspot = activeAnimation;
                activeAnimation = fadeOutAnimation;
                fadeOutAnimation = switchspot;
                // After the swap the returning clip's old weight was 1 - fadeTiming, so the pose
                // does not jump. If the earlier fade had finished (1), this yields 0 and a full
                // fade back.
                fadeTiming = 1 - fadeTiming; //1 - .2 = .8; 1 - .7 = .3
                fadeOutData = activeData;
                activeData = data;
            }
        }

        /// <summary>
        /// Animates the model
        /// </summary>
        /// <param name="elapsedGameTime">the time since the last call</param>
        public void UpdateAnimation(TimeSpan elapsedGameTime)
        {
            // Time for each player is combined with its data's Speed through ZMath.TimeMultiply.
            // The raw elapsed time is used when there is no active data.
            timeSinceLastUpdateActive += activeData != null ? ZMath.TimeMultiply(elapsedGameTime, activeData.Speed) : elapsedGameTime;
            if(fadeOutData != null)
            {
                timeSinceLastUpdateFadeOut += ZMath.TimeMultiply(elapsedGameTime, fadeOutData.Speed);
            }

            // Returning here skips the resets below, so a hidden model catches up on all gathered
            // time once it is shown.
            if (hidden) return;
            if(fadeTiming < 1.0)
            {
                // Ticks times 1e-7 gives seconds, since one tick is 100 ns. For example, a 1/60 s
                // frame is about 166,667 ticks, or 0.0167 s; with FadeInTime 1 the fade takes
                // about 60 frames. This uses unscaled time, so Speed does not change fade length.
                fadeTiming += elapsedGameTime.Ticks*.0000001 / activeData.FadeInTime;
                if (fadeTiming >= 1.0)
                {
                    fadeTiming = 1;
                } else
                {
                    // The fading player is advanced only while the fade is still running.
                    fadeOutAnimation.Update(timeSinceLastUpdateFadeOut, true, Matrix.Identity);
                }
            }
            activeAnimation.Update(timeSinceLastUpdateActive, true, Matrix.Identity);
            timeSinceLastUpdateActive = new TimeSpan(0);
            timeSinceLastUpdateFadeOut = new TimeSpan(0);
            // The blend mixes matrix elements linearly rather than interpolating rotations. At
            // fadeTiming 0.25, each element is 0.25 of the active value plus 0.75 of the fade-out
            // value.
            finalbones = activeAnimation.GetSkinTransforms();
            if (fadeTiming < 1.0)
            {
                bonesFadeOut = fadeOutAnimation.GetSkinTransforms();
                // Despite its name, this holds fadeTiming itself, the weight of the active pose.
                float inverseFadeTiming = (float) fadeTiming;
                for (int i = 0; i < finalbones.Length; ++i)
                {
                    finalbones[i] = finalbones[i]*(inverseFadeTiming) + bonesFadeOut[i]*(1 - inverseFadeTiming);
                }
            }

            for(int i = 0; i < finalbones.GetLength(0); ++i)
            {
                // FinalMatrix is applied after blending so both clips share the model's placement.
                finalbones[i] *= FinalMatrix;
            }
        }
        #endregion

        /// <summary>
        /// Returns the world transform of bone index, blended like the skin transforms and placed
        /// by FinalMatrix. It reads the players' current state, so it reflects the last
        /// UpdateAnimation; index must be below the bone count.
        /// </summary>
        public Matrix GetTransformedMatrix(int index)
        {

            Matrix[] temp = activeAnimation.GetWorldTransforms();
            if(fadeTiming < 1.0)
            {
                Matrix[] fadeoutTemp = fadeOutAnimation.GetWorldTransforms();
                float inverseFadeTiming = (float) fadeTiming;
                Matrix newTemp = temp[index]*(inverseFadeTiming) + fadeoutTemp[index]*(1 - inverseFadeTiming);
                return newTemp*FinalMatrix;
            }
            return temp[index]*FinalMatrix;
        }

        /// <summary>
        /// Draws the model
        /// </summary>
        /// <param name="gameTime">gametime for draw</param>
        public override void Draw(GameTime gameTime, Camera cam)
        {
            // Render the skinned mesh.
            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    SkinnedEffect skinnedEffect = effect as SkinnedEffect;

                    if (skinnedEffect != null)
                    {
                        // World is not set here, so the model's placement reaches the mesh only
                        // through FinalMatrix inside finalbones.
                        skinnedEffect.SetBoneTransforms(finalbones);

                        skinnedEffect.View = cam.ViewMatrix;
                        skinnedEffect.Projection = cam.ProjectionMatrix;

                        
                    }
                    else
                    {
                        // Custom effects also receive the camera position, alongside the bones and
                        // camera matrices.
                        effect.Parameters["camPos"].SetValue(cam.Position);
                        effect.Parameters["Bones"].SetValue(finalbones);
                        effect.Parameters["viewMatrix"].SetValue(cam.ViewMatrix);
                        effect.Parameters["ProjectionMatrix"].SetValue(cam.ProjectionMatrix);
                    }
                    
                }

                // Each mesh is drawn only after all of its effects have been given bones and
                // camera matrices.
                mesh.Draw();
                
            }
        }
    }
}
