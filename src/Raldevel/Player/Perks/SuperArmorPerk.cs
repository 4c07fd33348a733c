namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Increases hull durability.
    /// </summary>
    public class SuperArmorPerk : Perk
    {
        public SuperArmorPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 0.25f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            ship.MaxHitPoints *= 1 + Value;
            ship.HitPoints = ship.MaxHitPoints;
        }
    }
}
