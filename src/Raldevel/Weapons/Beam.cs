using System;
using Microsoft.Xna.Framework;
using NFysics.Bodies;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Graphics;

namespace Raldevel.Weapons
{
    /// <summary>
    /// A drawable collision beam: physics cuts its end point at the first hit, the model shows it.
    /// </summary>
    public class Beam : CollisionBeam, ICanDraw
    {
        private readonly BeamModel model;
        private DrawOrdering drawOrder = DrawOrdering.TransparentEffect;

        /// <summary>
        /// Damage per second.
        /// </summary>
        public float DamageValue;

        /// <summary>
        /// Set by the collision handler when the beam hits a player this frame.
        /// </summary>
        public bool HittingSomething;

        /// <summary>
        /// How long the beam has been hitting without a break.
        /// </summary>
        public float BeenHittingSomething;

        public bool Visible { get; set; }

        public bool HasExpired { get; set; }

        public event EventHandler DrawOrderChanged;

        public Beam(BeamModel model)
        {
            this.model = model;
            Orientation = Matrix.Identity;
        }

        public DrawOrdering DrawOrder
        {
            get { return drawOrder; }
            set
            {
                drawOrder = value;
                if (DrawOrderChanged != null)
                    DrawOrderChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Scales the model: width across, length along the beam, alpha as the model's power.
        /// </summary>
        public void SetScale(float width, float length, float alpha)
        {
            model.Scale(Math.Max(width, 0.0001f), Math.Max(width, 0.0001f), Math.Max(length, 0.0001f));
            model.FlashStrength = alpha;
        }

        /// <summary>
        /// Clears the hit flag for the next physics check.
        /// </summary>
        public void Update(ZGameTime zTime)
        {
            HittingSomething = false;
        }

        public void Draw(GameTime gameTime, Camera cam)
        {
            model.UpdatePosition(Position, Orientation);
            model.Draw(gameTime, cam);
        }
    }
}
