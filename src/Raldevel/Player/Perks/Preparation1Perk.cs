
namespace Raldevel.Player.Perks
{
    public class Preparation1Perk : Perk, IUpdateablePerk
    {
        private float timeUntilNext;

        /// <summary>
        /// Gets a value indicating whether this <see cref="Preparation1Perk"/> is ready.
        /// </summary>
        /// <value>
        ///   <c>true</c> if ready; otherwise, <c>false</c>.
        /// </value>
        public bool Ready { get { return timeUntilNext <= 0; } }

        public Preparation1Perk(PerkTypeEnum type, int levelRequirement, PerkTypeEnum perkRequirement)
            : base(type, levelRequirement, perkRequirement)
        {
            Value = 15f;
            Value2 = 0.5f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
           
        }


        /// <summary>
        /// Sets the perk as used.
        /// </summary>
        public void Used()
        {
            timeUntilNext = Value;
        }

        /// <summary>
        /// Updates the specified z time.
        /// </summary>
        /// <param name="zTime">The z time.</param>
        /// <param name="ship">The ship.</param>
        public void Update(DordeRel.Common.ZGameTime zTime, PlayerShip ship)
        {
            timeUntilNext -= zTime.F;
        }
    }
}
