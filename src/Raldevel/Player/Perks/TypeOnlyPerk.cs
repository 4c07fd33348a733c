namespace Raldevel.Player.Perks
{
    /// <summary>
    /// A perk that only marks its type (Ignoration); the game checks for it where it applies.
    /// </summary>
    public class TypeOnlyPerk : Perk
    {
        public TypeOnlyPerk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }
    }
}
