using System;
using DordeRel.Common;
using Raldevel.Weapons;

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Replenishes secondary ammunition by a part of the capacity once every 5 seconds.
    /// With an acceleration (arcade) the part grows by it at each replenishment.
    /// </summary>
    public class RocketContructionPerk : Perk, IUpdateablePerk
    {
        private const float interval = 5f;
        private readonly float? accel;
        private float timer;

        public RocketContructionPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement, float? accel)
            : base(type, levelRequirement, perkRequirement)
        {
            this.accel = accel;
            switch (type)
            {
                case PerkTypeEnum.RocketConstruction2:
                    Value = 0.1f;
                    break;
                case PerkTypeEnum.RocketConstruction3:
                    Value = 0.15f;
                    break;
                default:
                    Value = 0.05f;
                    break;
            }
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }

        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            var weapon = ship.secondaryWeapon as SecondaryWeapon;
            if (weapon == null)
                return;

            timer += zTime.F;
            if (timer < interval)
                return;

            timer -= interval;
            if (weapon.CurrentAmmo < weapon.MaxAmmo)
                weapon.CurrentAmmo = Math.Min(weapon.CurrentAmmo + Math.Max((int)(weapon.MaxAmmo * Value), 1), weapon.MaxAmmo);
            if (accel.HasValue)
                Value += accel.Value;
        }
    }
}
