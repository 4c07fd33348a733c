//---------------------------------------------------------------------------
using System.Linq;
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
    /// Adds a defensive energy shield that uses the ship's energy availability
    /// and prevents projectiles from penetrating it.
    /// </summary>
    public class EnergyShieldPerk:Perk
    {
        public EnergyShieldPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            Value = 0.25f;
        }

        public override void HandlePerk(PlayerShip ship)
        {
        }
    }//End of EnergyShieldPerk class.
}//End of Raldevel.Player.Perks namespace.
