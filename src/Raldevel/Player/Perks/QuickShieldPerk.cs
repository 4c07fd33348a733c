/*
 * Multiplies the ship shield's RegenSpeed by 1 + Value: 1.25 by default, or 1.3 for the
 * ExplosiveShield2 instance set up in PerkFactory.
 */
using Raldevel.Shield;

namespace Raldevel.Player.Perks
{
    public class QuickShieldPerk : Perk
    {
        public QuickShieldPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.25f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            ship.Shield.RegenSpeed *= 1+Value;
        }
    }
}
