#region Using Statements

using Microsoft.Xna.Framework;
using NFysics.Common;

#endregion

namespace Raldevel.Weapons
{
    /// <summary>
    /// Settings of an energy bullet.
    /// </summary>
    public struct BulletData
    {
        /// <summary>
        /// The bullet types that are properties rather than the kind of bullet.
        /// </summary>
        public const BulletTypes PropertyValues = BulletTypes.RandomRotateIcon | BulletTypes.RandomDirection |
            BulletTypes.ChainStartPosition | BulletTypes.AddOwnerSpeed | BulletTypes.AddWorldSpeed |
            BulletTypes.ShotgunVariance | BulletTypes.Sprouter;

        public float Damage;
        public string TextureName;
        public int Texture;
        public Vector2 Offset;
        public float Scale;
        public float BulletRadius;
        public float BulletLenght;
        public Vector3 HitboxPos;
        public SpeedData NormalSpeed;
        public Color Color;
        public Color FadeToColor;
        public bool OnlyOnTop;
        public float OutsideTimeAlive;
        public BulletTypes BulletType;
        public BulletTypes BulletProperties;
        private BulletTypes types;

        /// <summary>
        /// All types of the bullet; setting it splits them into properties and the one bullet type.
        /// </summary>
        public BulletTypes Types
        {
            get { return types; }
            set
            {
                types = value;
                BulletProperties = value & PropertyValues;
                BulletType = value ^ BulletProperties;
            }
        }

        public BulletData(float damage, string textureName, float scale, float bulletRadius, SpeedData normalSpeed)
            : this()
        {
            Damage = damage;
            TextureName = textureName;
            Scale = scale;
            BulletRadius = bulletRadius;
            NormalSpeed = normalSpeed;
            Color = Color.White;
            FadeToColor = new Color(0.7f, 0.7f, 0.7f);
            OutsideTimeAlive = 0.05f;
        }
    }
}
