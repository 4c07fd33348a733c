using Raldevel.Shield;

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Gives the ship another kind of shield. For the perfected shield Value is the time the shield
    /// overloads and Value2 the time before it can do so again.
    /// </summary>
    public class ShieldTypePerk : Perk
    {
        public ShieldTypeEnum ShieldType { get; private set; }

        public ShieldTypePerk(ShieldTypeEnum shieldType, PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            ShieldType = shieldType;
            if (shieldType == ShieldTypeEnum.PerfectShield)
            {
                Value = 2f;
                Value2 = 30f;
            }
            else if (shieldType == ShieldTypeEnum.AfterShield)
                Value = 1f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }
    }
}
