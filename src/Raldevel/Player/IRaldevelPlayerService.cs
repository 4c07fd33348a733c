/*
 * Extends IPlayerService with player collision body lookups from a body or from a position and
 * direction, a list of player ships, and aim prediction toward a body. It also holds settable
 * revival percentages and a settable CombinedTangentX, and offers ship resurrection and rocket
 * registration.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using DordeRel.Common;
using Raldevel.Physics;
using Raldevel.Player.Perks;
using Raldevel.Shield;
using Raldevel.Sounds;
using Raldevel.Story;
using Raldevel.Units;
using Raldevel.Weapons;

namespace Raldevel.Player
{
    public interface IRaldevelPlayerService : IPlayerService
    {
        float CombinedTangentX { get; set; }

        NFysics.CollisionBodyOnCoordinates GetClosestPlayerBody(NFysics.CollisionBodyOnCoordinates body);

        NFysics.CollisionBodyOnCoordinates GetBestPlayerBody(Vector3 position, Vector3 direction); //returns the body closest to direciton
        
        List<PlayerShip> Ships {
            get;  }

        /// <summary>
        /// An implementation must assign angleToTarget before returning normally, so callers always
        /// get an angle back beside the direction.
        /// </summary>
        Vector3 GetPredictionDirection(NFysics.CollisionBodyOnCoordinates body, float predictionSpeed, float distanceReduction, out float angleToTarget);

        /// <summary>
        /// The setter can replace the whole array, not only its entries.
        /// </summary>
        float[] RevivalPercentage { get; set; }

        /// <summary>
        /// please use this instead of SetShipState, which is used for respawns
        /// </summary>
        /// <param name="index"></param>
        /// <param name="hullPercentage"></param>
        void ResurrectShip(int index, float hullPercentage);

        void AddRocket(IZUpdateableExpiring rocket);
    }

 
}
