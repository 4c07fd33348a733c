//---------------------------------------------------------------------------
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Common;
using Raldevel.Weapons;
using Raldevel.Player;
using Raldevel.Story;
//---------------------------------------------------------------------------

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Shorten respawn time.
    /// </summary>
    public class CooperationPerk:Perk
    {
        #region Constructors
        public CooperationPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            // Value 0.1 is the amount this perk adds to the Revival perk's Value2 in HandlePerk.
            Value = 0.1f;
            Value2 = 0.2f;
        }
        #endregion

        #region Methods
        public override void HandlePerk(PlayerShip ship)
        {
            // The Revival perk is looked up through the ship's PerkSystem; when the ship does not
            // hold it, GetPerk gives null and this perk changes nothing.
            Perk p = ship.PerkSystem.GetPerk(PerkTypeEnum.Revival);
            if(p != null)
            {
                // Both changes are relative, so each call stacks: a Revival Value of 20 becomes 15
                // after one call and 10 after two, while its Value2 rises by 0.1 each time.
                p.Value -= 5;
                p.Value2 += Value;
            }
        }
        #endregion
    }//End of CooperationPerk class.
}//End of Raldevel.Player.Perks namespace.
