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
    /// Increases ship missed shot resistance by 20%.
    /// </summary>
    public class PerfectLuckPerk:Perk
    {
        public PerfectLuckPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            // Value 0.2 is stored on the perk; HandlePerk never reads it.
            Value = 0.2f;
        }

        /// <summary>
        /// Applying this perk leaves the ship unchanged.
        /// </summary>
        public override void HandlePerk(PlayerShip ship)
        {
        }
    }//End of PerfectLuckPerk class.
}//End of Raldevel.Player.Perks namespace.
