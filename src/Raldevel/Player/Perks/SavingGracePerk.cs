using DordeRel.Common;

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Once the hull drops below a part of its durability, the shield is restored and
    /// overloaded, making the ship immune for a while. Once per stage.
    /// </summary>
    public class SavingGracePerk : Perk, IUpdateablePerk
    {
        private bool used;

        public SavingGracePerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.25f;
            Value2 = 3f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }

        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            if (used || ship.Killed || ship.HitPoints >= ship.MaxHitPoints * Value)
                return;

            used = true;
            ship.Shield.Overload(false, Value2);
        }
    }
}
