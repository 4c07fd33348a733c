using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;

namespace DordeRel.Graphics
{
    /// <summary>
    /// The see-through shield bubble around a ship; glows with the shield's power and flashes when hit
    /// </summary>
    public class ShieldModel : CombinationModel, ICanDraw
    {
        /// <summary>
        /// Alpha of the shield at full power and flash
        /// </summary>
        public float MaxAlpha = 0.5f;
        /// <summary>
        /// How long a hit flash lasts, in seconds
        /// </summary>
        public float FlashTime = 0.25f;
        /// <summary>
        /// Remaining power of the shield, 0..1
        /// </summary>
        public float ShieldPower { get; set; }

        private float flash;
        private Vector3 hitSpot;

        public DrawOrdering DrawOrder
        {
            get { return DrawOrdering.TransparentEffect; }
        }

        public bool Visible
        {
            get { return alpha > 0; }
        }

        public bool HasExpired
        {
            get { return false; }
        }

        public event EventHandler DrawOrderChanged;

        private float alpha
        {
            get { return MaxAlpha * MathHelper.Clamp(ShieldPower * 0.25f + flash / FlashTime, 0, 1); }
        }

        public ShieldModel(string modelname, ContentManager content, LightSettings settings)
            : base(modelname, content, settings)
        {
        }

        /// <summary>
        /// Starts a flash at the spot that was hit, given relative to the shield's centre
        /// </summary>
        public void Hit(Vector3 hitSpot)
        {
            flash = FlashTime;
            this.hitSpot = hitSpot;
        }

        /// <summary>
        /// Moves the shield with its ship and fades the flash
        /// </summary>
        public void Update(ZGameTime zTime, Vector3 position, Matrix orientation)
        {
            flash = Math.Max(flash - zTime.F, 0);
            UpdatePosition(position, orientation);
        }

        public override void Draw(GameTime gameTime, Camera cam)
        {
            BlendState blend = Z.GraphicsDevice.BlendState;
            Z.GraphicsDevice.BlendState = BlendState.Additive;
            Z.GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    BasicEffect basicEffect = effect as BasicEffect;
                    if (basicEffect != null)
                        basicEffect.Alpha = alpha;
                    else
                    {
                        SetParameter(effect, "ShieldPower", alpha);
                        SetParameter(effect, "FlashPosition", hitSpot);
                    }
                }
            }
            base.Draw(gameTime, cam);
            Z.GraphicsDevice.BlendState = blend;
            Z.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
        }
    }
}
