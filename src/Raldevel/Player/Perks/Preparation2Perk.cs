
/*
 * Overwrites the learned Preparation1 perk's Value, the delay that its Used() restarts (15 by
 * default), with 5. Does nothing if Preparation1 has not been learned.
 */
namespace Raldevel.Player.Perks
{
    public class Preparation2Perk : Perk
    {
        public Preparation2Perk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 5f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            Perk perk = ship.PerkSystem.GetPerk(PerkTypeEnum.Preparation1);

            if (perk != null)
            {
                perk.Value = Value;
            }
        }
    }
}
