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
    /// Increases accuracy and haste of the aft gun.
    /// </summary>
    public class FocusedFirePerk:Perk
    {
        public FocusedFirePerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            Value = 0.25f;
            Value2 = 0.1f;
        }
        
        public override void HandlePerk(PlayerShip ship)
        {
            if(ship.rearGun != null)
            {
                EnergyWeapon ew = ship.rearGun as EnergyWeapon;
                if(ew != null)
                {
                    ew.AngleSpread *= (1 - Value);
                }//End of if
                ship.rearGun.ReloadHaste += Value2;
            }//End of if rearGun != null
        }
    }//End of FocusedFirePerk class.
}//End of Raldevel.Player.Perks namespace.
