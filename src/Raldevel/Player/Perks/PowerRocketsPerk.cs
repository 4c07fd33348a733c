/*
 * If the ship's secondary weapon is a SecondaryWeapon, scales its max ammo by 1 + Value, truncated
 * to int, and its explosion radius and damage by 1 + Value2.
 */
using Raldevel.Weapons;

namespace Raldevel.Player.Perks
{
    public class PowerRocketsPerk : Perk
    {
        public PowerRocketsPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0;
            Value2 = 0.2f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            SecondaryWeapon weapon = (ship.secondaryWeapon as SecondaryWeapon);
            if (weapon != null)
            {
                // With the default Value of 0, ammo is unchanged; at 0.2, 10 becomes 12.
                weapon.MaxAmmo = (int)(weapon.MaxAmmo * (1 + Value));
                weapon.ExplosionRadius *= 1 + Value2;
                weapon.Damage *= 1 + Value2;
            }
        }

    }
}
