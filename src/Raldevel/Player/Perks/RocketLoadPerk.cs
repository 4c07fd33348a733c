using Raldevel.Weapons;

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Increases secondary weapon capacity and firing speed.
    /// </summary>
    public class RocketLoadPerk : Perk
    {
        public RocketLoadPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.25f;
            Value2 = 0.1f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            var weapon = ship.secondaryWeapon as SecondaryWeapon;
            if (weapon != null)
            {
                weapon.MaxAmmo = (int)(weapon.MaxAmmo * (1 + Value));
                weapon.ReloadHaste += Value2;
            }
        }
    }
}
