using DordeRel.Common;
using Raldevel.Weapons;

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// The side weapon fires faster in side fire mode.
    /// </summary>
    public class SideFirePerk : Perk, IUpdateablePerk
    {
        private bool active;

        public SideFirePerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.25f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }

        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            if (ship.rearGun == null)
                return;

            bool sides = ship.rearGun.FiringMode == FiringMode.sides;
            if (sides && !active)
                ship.rearGun.ReloadHaste += Value;
            else if (!sides && active)
                ship.rearGun.ReloadHaste -= Value;
            active = sides;
        }
    }
}
