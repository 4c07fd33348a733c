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
    /// Increases reload haste of both guns with the current killing spree.
    /// </summary>
    public class KillingSpreePerk:Perk, IUpdateablePerk
    {
        #region Fields
        /// <summary>
        /// Whether the perk is active or not.
        /// </summary>
        bool active;
        /// <summary>
        /// The last value added/subtracted to reload haste.
        /// </summary>
        float lastValue;
        /// <summary>
        /// Reference to story service.
        /// </summary>
        IRaldevelStoryManagerService story;
        #endregion

		#region Constructors
		public KillingSpreePerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            Value = 0.3f;
            Value2 = 0.5f;
        }
		#endregion

		#region Methods
		public override void HandlePerk(PlayerShip ship)
		{
		    story = (IRaldevelStoryManagerService)Z.Services.GetService(
		        typeof(IRaldevelStoryManagerService));
		}//End of HandlePerk().

		/// <summary>
        /// Implements IUpdateablePerk.Update().
        /// </summary>
        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            float powerValue;
            if(story == null)
                powerValue = 0;
            else
                powerValue = (story.KillingSpree * Value);
            if(powerValue <= 0)
            {
                if(active)
                {
                    active = false;
                    if(ship.mainGun != null)
                        ship.mainGun.ReloadHaste -= lastValue;
                    if(ship.rearGun != null)
                        ship.rearGun.ReloadHaste -= lastValue;
                }//End of if(active)
            }//End of if powerValue <= 0
            else
            {
                if(active)
                {
                    if(ship.mainGun != null)
                    {
                        ship.mainGun.ReloadHaste -= lastValue;
                        ship.mainGun.ReloadHaste += powerValue;
                    }//End of if mainGun != null
                    if(ship.rearGun != null)
                    {
                        ship.rearGun.ReloadHaste -= lastValue;
                        ship.rearGun.ReloadHaste += powerValue;
                    }//End of if rearGun != null
                }//End of if(active)
                else
                {
                    active = true;
                    if(ship.mainGun != null)
                        ship.mainGun.ReloadHaste += powerValue;
                    if(ship.rearGun != null)
                        ship.rearGun.ReloadHaste += powerValue;
                }//End of else
            }//End of else
            lastValue = powerValue;
        }//End of Update().
		#endregion
	}//End of KillingSpreePerk class.
}//End of Raldevel.Player.Perks namespace.
