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
    /// This perk changes the PerfectedShield1 perk held by the ship rather than the ship itself.
    /// </summary>
    public class PerfectShield2Perk:Perk
    {
        public PerfectShield2Perk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            Value = 20;
            Value2 = 0.15f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            // If the ship does not hold PerfectedShield1, GetPerk returns null and nothing
            // changes.
            Perk otherPerk = ship.PerkSystem.GetPerk(
                PerkTypeEnum.PerfectedShield1);
            // This is an assignment, so repeated calls give the same result. The 20 is a literal,
            // so changing this perk's own Value does not change it.
            if(otherPerk != null)
                otherPerk.Value2 = 20;
        }
    }//End of PerfectShield2Perk class.
}//End of Raldevel.Player.Perks namespace.
