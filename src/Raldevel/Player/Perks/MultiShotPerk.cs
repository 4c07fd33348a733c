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
    /// Makes main gun shot three shots at a time, with wider spectrum, but
    /// accuracy suffers.
    /// </summary>
    public class MultiShotPerk:Perk
    {
        public MultiShotPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            // Value is an angle in degrees (20) and is converted to radians when the perk is
            // applied.
            Value = 20;
            // Value2 0.05 is the bonus added to the main gun's ReloadHaste.
            Value2 = 0.05f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
            // With no main gun, nothing happens. Otherwise the spread grows by ToRadians(20),
            // about 0.349 radians, on top of whatever spread the weapon already has.
            if(ship.mainGun != null)
            {
                (ship.mainGun as EnergyWeapon).AngleSpread +=
                    MathHelper.ToRadians(Value);
                // The haste bonus is additive, so ReloadHaste 1.0 becomes 1.05.
                ship.mainGun.ReloadHaste += Value2;
            }
        }
    }
}
