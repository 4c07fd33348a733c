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
    /// Give an extra boost to front gun while shooting both ways.
    /// </summary>
    public class FrontLoadedPerk:Perk, IUpdateablePerk
    {
        #region Fields
        /// <summary>
        /// Whether or not the ship is fighting while facing/moving forward.
        /// </summary>
        bool frontMode;
        #endregion

        #region Constructors
        public FrontLoadedPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            Value = 0.1f;
            Value2 = 0.1f;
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
                            ship.mainGun.ReloadHaste -= Value2;
                        ship.rearGun.ReloadHaste -= (Value2 + Value);
                    }//End of if frontMode.
                }//End of if FiringMode.sides.
                else
                {
                    if(!frontMode)
                    {
                        frontMode = true;
                        if(ship.mainGun != null)
                            ship.mainGun.ReloadHaste += Value2;
                        ship.rearGun.ReloadHaste += (Value2 + Value);
                    }//End of if !frontMode
                }//End of else
            }//End of if rearGun != null
        }//End of Update().
        #endregion
    }//End of FrontLoadedPerk class.
}//End of Raldevel.Player.Perks namespace.
