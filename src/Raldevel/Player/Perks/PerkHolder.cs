/*
 * A perk whose HandlePerk does nothing; it carries only its type and the base-class requirements.
 */
namespace Raldevel.Player.Perks
{
    public class PerkHolder : Perk
    {
        public PerkHolder(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
        }

        public override void HandlePerk(PlayerShip ship)
        {

        }
    }
}
