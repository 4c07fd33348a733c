namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Increases side weapon power: the player manager picks the side weapon one tier higher.
    /// </summary>
    public class SideWeaponFirePower : Perk
    {
        public SideWeaponFirePower(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.2f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }
    }
}
