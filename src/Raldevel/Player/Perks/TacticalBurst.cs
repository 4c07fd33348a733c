using System;
using DordeRel.Common;

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Time spent not firing, up to a limit, is spent firing faster with all weapons.
    /// </summary>
    public class TacticalBurst : Perk, IUpdateablePerk
    {
        private float charge;
        private bool active;

        public TacticalBurst(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = type == PerkTypeEnum.TacticalBurst1 ? 0.25f : 0.5f;
            Value2 = 2f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }

        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            if (ship.Shooting)
                charge = Math.Max(charge - zTime.F, 0);
            else
                charge = Math.Min(charge + zTime.F, Value2);

            bool burst = ship.Shooting && charge > 0;
            if (burst != active)
            {
                float change = burst ? Value : -Value;
                if (ship.mainGun != null)
                    ship.mainGun.ReloadHaste += change;
                if (ship.rearGun != null)
                    ship.rearGun.ReloadHaste += change;
                if (ship.secondaryWeapon != null)
                    ship.secondaryWeapon.ReloadHaste += change;
                active = burst;
            }
        }
    }
}
