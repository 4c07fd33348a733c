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
    /// A perk with no identity.
    /// </summary>
    public class EmptyPerk:Perk
    {
        #region Properties
        /// <summary>
        /// The getter ignores any stored tooltip and always returns the fixed text.
        /// </summary>
        public override string ToolTip
        {
            get
            {
                return "Perk Not Implemented";
            }
            // An assigned tooltip is still passed to the base Perk, but reads through this
            // property never return it.
            set
            {
                base.ToolTip = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Value and Value2 stay at whatever the base Perk constructor gives them.
        /// </summary>
        public EmptyPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Applying this perk leaves the ship unchanged, so choosing it has no gameplay effect.
        /// </summary>
        public override void HandlePerk(PlayerShip ship)
        {
        }
        #endregion
    }//End of EmptyPerk class.
}//End of Raldevel.Player.Perks namespace.
