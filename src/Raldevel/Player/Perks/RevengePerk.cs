/*
 * While a ship in the normal state is at or below half health, adds Value2 (0.2) to the
 * ReloadHaste of its main and rear guns. The bonus is removed once the ship recovers above half or
 * leaves the normal state.
 */
using DordeRel.Common;

namespace Raldevel.Player.Perks
{
    public class RevengePerk : Perk, IUpdateablePerk
    {
        private bool active;

        public RevengePerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.5f;
            Value2 = 0.2f;
        }

        public override void HandlePerk(PlayerShip ship)
        {

        }

        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            if (ship.State == Raldevel.Units.ShipState.Normal && ship.HitPoints / ship.MaxHitPoints <= Value)
            {
                // active makes the bonus apply once, on entering the low-health band, rather than
                // on every update. It also lets the else branch subtract exactly what was added;
                // for example, a ReloadHaste of 1 becomes 1.2 and returns to 1.
                if (!active)
                {
                    active = true;
                    if (ship.mainGun != null)
                    {
                        ship.mainGun.ReloadHaste += Value2;
                    }
                    if (ship.rearGun != null)
                    {
                        ship.rearGun.ReloadHaste += Value2;
                    }
                }
            }
            else if (active)
            {
                active = false;
                if (ship.mainGun != null)
                {
                    ship.mainGun.ReloadHaste -= Value2;
                }
                if (ship.rearGun != null)
                {
                    ship.rearGun.ReloadHaste -= Value2;
                }

            }
        }
    }
}
