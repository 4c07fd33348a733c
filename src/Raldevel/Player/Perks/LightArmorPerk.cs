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
    /// Increase hit points and defense.
    /// </summary>
    public class LightArmorPerk:Perk
    {
		#region Constructors
		public LightArmorPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            // Value 0.15 raises both mass and max hit points by 15%.
            Value = 0.15f;
        }
		#endregion
		
		#region Methods
		public override void HandlePerk(PlayerShip ship)
		{
            // Unlike HeavyWeightPerk, MaxSpeed is left alone, so the body gets heavier while
            // keeping the same top speed. For example, Mass 4 becomes 4.6.
            ship.CollisionBody.Mass *= (1 + Value);

            // MaxHitPoints 200 becomes 230, and repeated calls compound.
            ship.MaxHitPoints *= 1 + Value;
            // Hit points are set to the new maximum.
            ship.HitPoints = ship.MaxHitPoints;
		}
        #endregion
    }//End of LightArmorPerk class.
}//End of Raldevel.Player.Perks namespace.
