//---------------------------------------------------------------------------
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Common;
using Raldevel.Player;
//---------------------------------------------------------------------------

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Increase shield and defenses.
    /// </summary>
    public class DefensiveHarmonyPerk:Perk
    {
        //---------------------------------------------------------------------
        #region Constructors
        public DefensiveHarmonyPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            // Value 0.25 scales both the shield maximum and the hit-point maximum by 1.25.
            Value = 0.25f;
        }
        #endregion
        //---------------------------------------------------------------------
        #region Methods
        public override void HandlePerk(PlayerShip ship)
        {
            // The maximum is multiplied in place, so repeated calls compound: a maximum of 100
            // becomes 125, then 156.25.
            ship.Shield.MaxValue *= (1 + Value);
            // The shield is refilled to the new maximum, so any shield drained before the perk was
            // applied is restored.
            ship.Shield.Value = ship.Shield.MaxValue;

            // The hull is scaled the same way, so 200 max hit points become 250.
            ship.MaxHitPoints *= (1 + Value);
            // Hit points are set to full, which also erases damage taken so far.
            ship.HitPoints = ship.MaxHitPoints;
        }
        #endregion
        //---------------------------------------------------------------------
    }//End of DefensiveHarmonyPerk class.
}//End of Raldevel.Player.Perks namespace.
