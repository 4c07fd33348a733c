using System.Xml.Serialization;

namespace Raldevel.Data.Upgrades
{
    /// <summary>
    /// The frame of a player ship at one power level: its handling and the weapons it can carry.
    /// </summary>
    public class Shipform
    {
        [XmlAttribute]
        public string Name;

        /// <summary>
        /// Power level (0-7) this form belongs to.
        /// </summary>
        [XmlAttribute]
        public int Tier;

        [XmlAttribute]
        public float Speed = 1;

        [XmlAttribute]
        public float Shield = 1;

        [XmlAttribute]
        public float Hull = 1;

        /// <summary>
        /// Secondary weapon capacity multiplier.
        /// </summary>
        [XmlAttribute]
        public float Payload = 1;

        [XmlAttribute]
        public float FiringSpeed = 1;

        [XmlAttribute]
        public float WeaponTierBonus;

        /// <summary>
        /// Indexes of the forms of the next power level this form can become.
        /// </summary>
        [XmlAttribute]
        public int[] UpgradePaths;

        /// <summary>
        /// Indexes of the front weapons the form can carry, the default first.
        /// </summary>
        [XmlAttribute]
        public int[] MainWeapons;

        /// <summary>
        /// Indexes of the side weapons the form can carry, the default first.
        /// </summary>
        [XmlAttribute]
        public int[] RearWeapons;
    }
}
