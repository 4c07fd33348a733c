/*
 * Once per perk instance, when a ship in the normal state falls to 40% health or less, doubles
 * both its maximum and its current hit points.
 */
using DordeRel.Common;
using Raldevel.Units;

namespace Raldevel.Player.Perks
{
    class PersistancePerk : Perk, IUpdateablePerk
    {
        bool used = false;

        public PersistancePerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.4f;
            Value2 = 0.5f;
        }

        public override void HandlePerk(PlayerShip ship)
        {

        }

        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            if (ship.State == ShipState.Normal && ship.HitPoints / ship.MaxHitPoints <= Value && !used)
            {
                used = true;

                //Increase the max hitpoints
                ship.MaxHitPoints *= 1 / (1 - Value2);
                ship.HitPoints *= 1 / (1 - Value2);
            }
        }
    }
}
