namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Increases ship speed.
    /// </summary>
    public class SpeedPerk : Perk
    {
        public SpeedPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = type == PerkTypeEnum.Speed1 ? 0.1f : 0.2f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            ship.CollisionBody.MaxSpeed *= 1 + Value;
        }
    }
}
