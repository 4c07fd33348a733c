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
    /// Increases ship shooting perforformance by 10% if ship has full hit points.
    /// </summary>
    public class PerfectionismPerk:Perk, IUpdateablePerk
    {
        #region Fields
        /// <summary>
        /// Whether the perk is active or not.
        /// </summary>
        bool active;
        #endregion

		#region Constructors
		public PerfectionismPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            Value = 0.1f;
        }
		#endregion

		#region Methods
		public override void HandlePerk(PlayerShip ship)
		{
		    active = true;
		    if(ship.mainGun != null)
		        ship.mainGun.ReloadHaste += Value;
		    if(ship.rearGun != null)
		        ship.rearGun.ReloadHaste += Value;
		}
		
		/// <summary>
        /// Implements IUpdateablePerk.Update().
        /// </summary>
        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            if(ship.HitPoints < ship.MaxHitPoints)
            {
                if(active)
                {
                    active = false;
                    if(ship.mainGun != null)
                        ship.mainGun.ReloadHaste -= Value;
                    if(ship.rearGun != null)
                        ship.rearGun.ReloadHaste -= Value;
                }//End of if(active)
            }//End of if hp < max
            else
            {
                if(!active)
                {
                    active = true;
                    if(ship.mainGun != null)
                        ship.mainGun.ReloadHaste += Value;
                    if(ship.rearGun != null)
                        ship.rearGun.ReloadHaste += Value;
                }//End of if(!active)
            }//End of else
        }//End of Update().
		#endregion
	}//End of PerfectionismPerk class.
}//End of Raldevel.Player.Perks namespace.
