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
    /// Makes your ship heavier and gives you higher defenses.
    /// </summary>
    public class HeavyWeightPerk:Perk
    {
		#region Constructors
		public HeavyWeightPerk(PerkTypeEnum type, int levelRequirement,
            PerkTypeEnum perkRequirement):
            base(type, levelRequirement, perkRequirement)
        {
            // One class serves two perk types: HeavyWeight1 gets the smaller pair of values, and
            // any other type passed in gets the larger pair.
            if(type == PerkTypeEnum.HeavyWeight1)
            {
                // At the first tier, max speed drops by 2%, and mass and max hit points rise by
                // 25%.
                Value = 0.02f;
                Value2 = 0.25f;
            }
            else
            {
                // At the other tier, max speed drops by 8%, and mass and max hit points rise by
                // 35%.
                Value = 0.08f;
                Value2 = 0.35f;
            }//End of else
        }
		#endregion
		
		public override void HandlePerk(PlayerShip ship)
		{
            // At the first tier, MaxSpeed 10 becomes 9.8 and Mass 4 becomes 5. All the
            // multiplications happen in place, so repeated calls compound.
            ship.CollisionBody.MaxSpeed *= 1 - Value;
            ship.CollisionBody.Mass *= (1 + Value2);

            ship.MaxHitPoints *= 1 + Value2;
            // Hit points are refilled to the raised maximum, which also erases earlier damage.
            ship.HitPoints = ship.MaxHitPoints;
		}
		
    }//End of HeavyWeightPerk class.
}//End of Raldevel.Player.Perks namespace.
