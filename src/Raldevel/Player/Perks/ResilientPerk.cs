
/*
 * HandlePerk applies nothing; Value holds 0.5. Taking this type sets PerkSystem's Resilient flag.
 */
namespace Raldevel.Player.Perks
{
    public class ResilientPerk : Perk
    {
        public ResilientPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.5f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            
        }
    }
}
