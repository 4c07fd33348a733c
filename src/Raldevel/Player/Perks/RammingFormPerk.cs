/*
 * Stores Value 0.5 and Value2 0.25, and HandlePerk applies nothing. PerkSystem records the taking
 * of this type in its RammingForm flag.
 */
namespace Raldevel.Player.Perks
{
    public class RammingFormPerk : Perk
    {
        public RammingFormPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.5f;
            Value2 = 0.25f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            
        }
    }
}
