using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;

namespace DordeRel.Graphics.Bloom
{
    /// <summary>
    /// Post-process that makes the bright parts of the game area glow.
    /// The scene is drawn into a render target (BeginDraw), its bright parts are extracted,
    /// blurred and combined back over the game area (Draw).
    /// </summary>
    public class BloomComponent : ICanDraw
    {
        private readonly ContentManager content;
        private SpriteBatch spriteBatch;

        private Effect bloomExtractEffect;
        private Effect bloomCombineEffect;
        private Effect gaussianBlurEffect;

        private RenderTarget2D sceneRenderTarget;
        private RenderTarget2D renderTarget1;
        private RenderTarget2D renderTarget2;

        private Viewport view;

        /// <summary>
        /// How the bloom looks
        /// </summary>
        public BloomSettings Settings { get; set; }

        public DrawOrdering DrawOrder
        {
            get { return DrawOrdering.PostProcess; }
        }

        public bool Visible
        {
            get { return sceneRenderTarget != null; }
        }

        public bool HasExpired
        {
            get { return false; }
        }

        public event EventHandler DrawOrderChanged;

        public BloomComponent(ContentManager content)
        {
            this.content = content;
            Settings = BloomSettings.PresetSettings[0];
        }

        /// <summary>
        /// Sets the area the bloom covers
        /// </summary>
        public void SetView(Viewport viewport)
        {
            view = viewport;
        }

        public void Initialize()
        {
            LoadContent();
        }

        /// <summary>
        /// Loads the effects and makes render targets the size of the view
        /// </summary>
        public void LoadContent()
        {
            GraphicsDevice device = Z.GraphicsDevice;
            if (spriteBatch == null)
            {
                spriteBatch = new SpriteBatch(device);
                bloomExtractEffect = content.Load<Effect>("BloomExtract");
                bloomCombineEffect = content.Load<Effect>("BloomCombine");
                gaussianBlurEffect = content.Load<Effect>("GaussianBlur");
            }
            if (sceneRenderTarget != null)
            {
                sceneRenderTarget.Dispose();
                renderTarget1.Dispose();
                renderTarget2.Dispose();
            }

            PresentationParameters pp = device.PresentationParameters;
            int width = Math.Max(view.Width, 2);
            int height = Math.Max(view.Height, 2);
            sceneRenderTarget = new RenderTarget2D(device, width, height, false, pp.BackBufferFormat,
                                                   pp.DepthStencilFormat, pp.MultiSampleCount, RenderTargetUsage.DiscardContents);
            renderTarget1 = new RenderTarget2D(device, width / 2, height / 2, false, pp.BackBufferFormat, DepthFormat.None);
            renderTarget2 = new RenderTarget2D(device, width / 2, height / 2, false, pp.BackBufferFormat, DepthFormat.None);
        }

        /// <summary>
        /// Redirects drawing into the scene render target
        /// </summary>
        public void BeginDraw()
        {
            if (Visible)
                Z.GraphicsDevice.SetRenderTarget(sceneRenderTarget);
        }

        /// <summary>
        /// Extracts, blurs and combines the scene into the view
        /// </summary>
        public void Draw(GameTime gameTime, Camera cam)
        {
            GraphicsDevice device = Z.GraphicsDevice;
            device.SamplerStates[1] = SamplerState.LinearClamp;

            SetParameter(bloomExtractEffect, "BloomThreshold", Settings.BloomThreshold);
            DrawFullscreenQuad(sceneRenderTarget, renderTarget1, bloomExtractEffect);

            SetBlurEffectParameters(1.0f / renderTarget1.Width, 0);
            DrawFullscreenQuad(renderTarget1, renderTarget2, gaussianBlurEffect);

            SetBlurEffectParameters(0, 1.0f / renderTarget1.Height);
            DrawFullscreenQuad(renderTarget2, renderTarget1, gaussianBlurEffect);

            device.SetRenderTarget(null);
            device.Viewport = view;

            // an effect without the combine parameters can only pass the scene through
            Texture2D result = sceneRenderTarget;
            if (bloomCombineEffect.Parameters["BloomIntensity"] != null)
            {
                SetParameter(bloomCombineEffect, "BloomIntensity", Settings.BloomIntensity);
                SetParameter(bloomCombineEffect, "BaseIntensity", Settings.BaseIntensity);
                SetParameter(bloomCombineEffect, "BloomSaturation", Settings.BloomSaturation);
                SetParameter(bloomCombineEffect, "BaseSaturation", Settings.BaseSaturation);
                device.Textures[1] = sceneRenderTarget;
                result = renderTarget1;
            }
            DrawFullscreenQuad(result, view.Width, view.Height, bloomCombineEffect);
            device.Textures[1] = null;
        }

        private static void SetParameter(Effect effect, string name, float value)
        {
            EffectParameter parameter = effect.Parameters[name];
            if (parameter != null)
                parameter.SetValue(value);
        }

        private void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget, Effect effect)
        {
            Z.GraphicsDevice.SetRenderTarget(renderTarget);
            DrawFullscreenQuad(texture, renderTarget.Width, renderTarget.Height, effect);
        }

        private void DrawFullscreenQuad(Texture2D texture, int width, int height, Effect effect)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, null, DepthStencilState.None, null, effect);
            spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Computes the gaussian blur weights and offsets for one direction
        /// </summary>
        private void SetBlurEffectParameters(float dx, float dy)
        {
            EffectParameter weightsParameter = gaussianBlurEffect.Parameters["SampleWeights"];
            EffectParameter offsetsParameter = gaussianBlurEffect.Parameters["SampleOffsets"];
            if (weightsParameter == null || offsetsParameter == null)
                return;

            int sampleCount = weightsParameter.Elements.Count;
            float[] sampleWeights = new float[sampleCount];
            Vector2[] sampleOffsets = new Vector2[sampleCount];

            sampleWeights[0] = ComputeGaussian(0);
            sampleOffsets[0] = new Vector2(0);
            float totalWeights = sampleWeights[0];

            for (int i = 0; i < sampleCount / 2; i++)
            {
                float weight = ComputeGaussian(i + 1);
                sampleWeights[i * 2 + 1] = weight;
                sampleWeights[i * 2 + 2] = weight;
                totalWeights += weight * 2;

                // sample between texels to use the bilinear filter for twice the taps
                float sampleOffset = i * 2 + 1.5f;
                Vector2 delta = new Vector2(dx, dy) * sampleOffset;
                sampleOffsets[i * 2 + 1] = delta;
                sampleOffsets[i * 2 + 2] = -delta;
            }

            for (int i = 0; i < sampleWeights.Length; i++)
            {
                sampleWeights[i] /= totalWeights;
            }

            weightsParameter.SetValue(sampleWeights);
            offsetsParameter.SetValue(sampleOffsets);
        }

        private float ComputeGaussian(float n)
        {
            float theta = Settings.BlurAmount;
            return (float)((1.0 / Math.Sqrt(2 * Math.PI * theta)) * Math.Exp(-(n * n) / (2 * theta * theta)));
        }
    }
}
