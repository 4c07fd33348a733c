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
    /// Increases reload haste of main gun.
    /// </summary>
    public class MainWeaponFirePower:Perk
    {
        public MainWeaponFirePower(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            // Value 0.1 is the bonus added to the main gun's ReloadHaste.
            Value = 0.1f;
        }
        
        public override void HandlePerk(PlayerShip ship)
        {
            // The bonus is additive, so ReloadHaste 1.0 becomes 1.1 and stacks with other perks
            // that add to the same field. With no main gun nothing changes, and this class never
            // subtracts the bonus.
            if(ship.mainGun != null)
                ship.mainGun.ReloadHaste += Value;
        }
    }//End of MainWeaponFirePower class.
}//End of Raldevel.Player.Perks namespace.
