//---------------------------------------------------------------------------
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Common;
using Raldevel.Weapons;
using Raldevel.Player;
//---------------------------------------------------------------------------

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Excellent conservation of power.
    /// </summary>
    public class LowConsumptionPerk:Perk
    {
        public LowConsumptionPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            // Value 0.35 means MinShielding is divided by 1.35.
            Value = 0.35f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            // Dividing lowers the value, so MinShielding 10 becomes about 7.41. The change is made
            // in place, so each extra call lowers it again, and a MinShielding of zero stays zero.
            ship.Shield.MinShielding /= (1 + Value);
        }
    }//End of LowConsumptionPerk class.
}//End of Raldevel.Player.Perks namespace.
