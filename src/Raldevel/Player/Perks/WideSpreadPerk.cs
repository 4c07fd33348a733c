using Raldevel.Weapons;

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Widens the side weapon's spread and increases its damage.
    /// </summary>
    public class WideSpreadPerk : Perk
    {
        public WideSpreadPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.5f;
            Value2 = 0.15f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            var weapon = ship.rearGun as EnergyWeapon;
            if (weapon != null)
            {
                weapon.AngleSpread *= 1 + Value;
                weapon.Data.Damage *= 1 + Value2;
            }
        }
    }
}
