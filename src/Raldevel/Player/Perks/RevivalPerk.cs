/*
 * Only stores Value 30 and Value2 0.25, and HandlePerk applies nothing. It opens both coop first
 * blocks at level 0.
 */
using Raldevel.Shield;

namespace Raldevel.Player.Perks
{
    public class RevivalPerk : Perk
    {
        public RevivalPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 30f;
            Value2 = 0.25f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }
    }
}
