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
    /// Hate turning your ship? Fight manuevourless.
    /// </summary>
    public class DirectionalFightingPerk:Perk, IUpdateablePerk
    {
        #region Fields
        /// <summary>
        /// Whether or not the ship is fighting while facing/moving forward.
        /// </summary>
        bool frontMode;
        #endregion

        #region Constructors
        public DirectionalFightingPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            Value = 0.15f;
        }
        #endregion

        #region Methods
        public override void HandlePerk(PlayerShip ship)
        {
            frontMode = true;
            if(ship.mainGun != null)
                ship.mainGun.ReloadHaste += Value2;
            if(ship.rearGun != null)
                ship.rearGun.ReloadHaste += Value2;
        }//End of HandlePerk().

        /// <summary>
        /// Implements IUpdateablePerk.Update().
        /// </summary>
        public void Update(ZGameTime zTime, PlayerShip ship)
        {
            if(ship.rearGun != null)
            {
                if(ship.rearGun.FiringMode == FiringMode.sides)
                {
                    if(frontMode)
                    {
                        frontMode = false;
                        if(ship.mainGun != null)
                            ship.mainGun.ReloadHaste += Value;
                        ship.rearGun.ReloadHaste += Value;
                    }//End of if frontMode.
                }//End of if FiringMode.sides.
                else
                {
                    if(!frontMode)
                    {
                        frontMode = true;
                        if(ship.mainGun != null)
                            ship.mainGun.ReloadHaste -= Value;
                        ship.rearGun.ReloadHaste -= Value;
                    }//End of if !frontMode
                }//End of else
            }//End of if rearGun != null
        }//End of Update().
        #endregion
    }//End of DirectionalFightingPerk class.
}//End of Raldevel.Player.Perks namespace.
