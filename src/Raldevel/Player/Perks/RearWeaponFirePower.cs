/*
 * Adds Value, 0.1 by default, to the rear gun's ReloadHaste when the ship has a rear gun. The
 * addition is additive, so applying it twice gives +0.2.
 */
using Raldevel.Weapons;

namespace Raldevel.Player.Perks
{
    public class RearWeaponFirePower : Perk
    {
        public RearWeaponFirePower(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type,levelRequirement,perkRequirement)
        {
            Value = 0.1f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            if (ship.rearGun != null)
            {
                ship.rearGun.ReloadHaste += Value;
            }
        }
    }
}
