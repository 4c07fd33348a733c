namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Increases shield durability.
    /// </summary>
    public class SuperShieldPerk : Perk
    {
        public SuperShieldPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = type == PerkTypeEnum.SuperShield2 ? 0.3f : 0.15f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            ship.Shield.MaxValue *= 1 + Value;
            ship.Shield.Value = ship.Shield.MaxValue;
        }
    }
}
