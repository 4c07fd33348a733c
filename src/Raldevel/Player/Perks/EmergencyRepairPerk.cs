//---------------------------------------------------------------------------
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Common;
using Raldevel.Player;
using Raldevel.Units;
using Raldevel.Story;
//---------------------------------------------------------------------------

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Regenerates health slowly with low health.
    /// </summary>
    public class EmergencyRepairPerk:Perk, IUpdateablePerk
    {
        #region Constructors
        public EmergencyRepairPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            // Value 0.3 is the health threshold: repair runs only while HitPoints is at or below
            // 30% of MaxHitPoints.
            Value = 0.3f;
            // Value2 0.03 is the healing rate, as a fraction of MaxHitPoints per unit of zTime.F.
            Value2 = 0.03f;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Nothing is set up when the perk is applied; all the work happens in Update on each call.
        /// </summary>
        public override void HandlePerk(PlayerShip ship)
        {
        }

        /// <summary>
        /// Implements IUpdateablePerk.Update().
        /// </summary>
        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            // Healing is limited to a ship in ShipState.Normal.
            if(ship.State == ShipState.Normal &&
                (ship.HitPoints / ship.MaxHitPoints) <= Value)
            {
                // For example, with MaxHitPoints 200, HitPoints 50 (25%, below 30%) and zTime.F 1,
                // the ship gains 0.03 × 200 = 6 hit points. The threshold is checked before
                // adding, so one step can push health slightly past 30%.
                ship.HitPoints += zTime.F * Value2 * ship.MaxHitPoints;
            }//End of if
        }//End of Update().
        #endregion
    }//End of EmergencyRepairPerk class.
}//End of Raldevel.Player.Perks namespace.
