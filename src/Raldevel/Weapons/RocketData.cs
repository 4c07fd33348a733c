/*
 * Describes one rocket type: damage, explosion radius, hit points, hitbox, speed, model, colours
 * and a SecondaryTypes flag set. The Types setter splits that set into the rocket kind and its
 * extra property flags. The constructor fills in defaults for everything not passed in.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Data;

#endregion

namespace Raldevel.Weapons
{
    public struct RocketData
    {
        public static readonly Color DefaultColor = new Color(60, 60, 255);
        public static readonly Color DefaultFade = new Color(0, 0, 175);

        public SpeedData NormalSpeed;
        public float Damage;
        public float ExplosionRadius;
        public float Alpha;
        public float RocketLenght;
        public float RocketRadius;
        public string ModelName;
        public float Scale;
        public float OutsideTimeAlive;
        public SecondaryTypes RocketType;
        public SecondaryTypes RocketProperties;
        public Color GlowColor { get; set; }
        public Color FadeToColor { get; set; }
        private SecondaryTypes types;
        public Microsoft.Xna.Framework.Vector3 HitboxPos;
        public float HitPoints;

        /// <summary>
        /// Puts RandomDirection, LessSmoke and AddOwnerSpeed into RocketProperties and clears them
        /// from RocketType; e.g. GlowingRocket | AddOwnerSpeed gives properties AddOwnerSpeed and
        /// type GlowingRocket.
        /// </summary>
        public SecondaryTypes Types
        {
            get { return types; }
            set
            {
                types = value;
                RocketProperties = value & (SecondaryTypes.RandomDirection | SecondaryTypes.LessSmoke | SecondaryTypes.AddOwnerSpeed);
                RocketType = value ^ RocketProperties;
            }
        }
        /// <summary>
        /// Chaining to this() zeroes every field first; the three type fields are assigned
        /// directly, bypassing the Types setter.
        /// </summary>
        public RocketData(float damage, string modelName, float scale, float rocketRadius, SpeedData normalSpeed)
            : this()
        {
            Damage = damage;
            NormalSpeed = normalSpeed;
            RocketLenght = 0;
            RocketRadius = rocketRadius;
            ModelName = modelName;
            Scale = scale;
            this.RocketType = SecondaryTypes.GlowingRocket;
            this.RocketProperties = SecondaryTypes.GlowingRocket;
            this.types = SecondaryTypes.GlowingRocket;
            GlowColor = DefaultColor;
            FadeToColor = DefaultColor;
            Alpha = 1;
            HitboxPos = Vector3.Zero;
            OutsideTimeAlive = 0.25f;
            ExplosionRadius = 10f;
            HitPoints = 750;
        }
    }
}
