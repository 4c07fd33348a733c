//---------------------------------------------------------------------------
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Common;
using Raldevel.Player;
using Raldevel.Story;
//---------------------------------------------------------------------------

namespace Raldevel.Player.Perks
{
    /// <summary>
    /// Cause enemy kills to explode with death blast.
    /// </summary>
    public class DeathExplosionsPerk : Perk
    {
        //---------------------------------------------------------------------
        #region Constructors
        public DeathExplosionsPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            // Value 0.5 gives HandlePerk a multiplier of 1 + 0.5 = 1.5.
            Value = 0.5f;
        }
        #endregion
        //---------------------------------------------------------------------
        #region Methods
        public override void HandlePerk(PlayerShip ship)
        {
            // The story manager is fetched from the global Z.Services container each time the perk
            // is applied, and the result is cast directly to the service interface.
            IRaldevelStoryManagerService story =
                (IRaldevelStoryManagerService)Z.Services.GetService(
                    typeof(IRaldevelStoryManagerService));
            // The multiplier is assigned rather than multiplied, so it is exactly 1.5 after any
            // number of calls and overwrites whatever value the story manager held before. With no
            // story service registered, nothing changes.
            if(story != null)
                story.ExplosionDamageMultiplier = 1 + Value;
        }
        #endregion
        //---------------------------------------------------------------------
    }//End of DeathExplosionsPerk class.
}//End of Raldevel.Player.Perks namespace.
