using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace Raldevel.Data.Upgrades
{
    /// <summary>
    /// One front or side weapon at one weapon tier, as read from the upgrade data.
    /// </summary>
    public class WeaponData
    {
        /// <summary>
        /// Name shown in the upgrade menu.
        /// </summary>
        [XmlAttribute]
        public string Name;

        /// <summary>
        /// The kind of weapon WeaponFactory builds, e.g. "Chaingun" or "Laser".
        /// </summary>
        [XmlAttribute]
        public string UsingWeapon;

        [XmlAttribute]
        public int WeaponTier;

        /// <summary>
        /// Damage of one bullet.
        /// </summary>
        [XmlAttribute]
        public float Damage;

        /// <summary>
        /// Seconds between the shots of one burst.
        /// </summary>
        [XmlAttribute]
        public float BurstshotInterval;

        /// <summary>
        /// Shots in one burst.
        /// </summary>
        [XmlAttribute]
        public int Burstshots;

        /// <summary>
        /// Seconds between bursts.
        /// </summary>
        [XmlAttribute]
        public float IntervalBetweenBursts;

        /// <summary>
        /// Bullets in one shot.
        /// </summary>
        [XmlAttribute]
        public int BulletCount;

        [XmlAttribute]
        public string WeaponTexture;

        [XmlAttribute]
        public string WeaponSound;

        public Color Color = Color.White;
    }
}
