using System;
using DordeRel.Common;
using Raldevel.Units;

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Repairs the hull by a part of its durability once every second.
    /// </summary>
    public class SelfRepairPerk : Perk, IUpdateablePerk
    {
        private float timer;

        public SelfRepairPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = type == PerkTypeEnum.SelfRepair1 ? 0.005f : 0.01f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }

        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            timer += zTime.F;
            if (timer < 1f)
                return;

            timer -= 1f;
            if (ship.State == ShipState.Normal)
                ship.HitPoints = Math.Min(ship.HitPoints + ship.MaxHitPoints * Value, ship.MaxHitPoints);
        }
    }
}
