/*
 * Marks a collidable, aligned body that has a ship state and a MultiTargetExplosion.
 */
using NFysics.Collisions;
using Microsoft.Xna.Framework;
using DordeRel.Common;
using NFysics;
using Raldevel.Units;

namespace Raldevel.Physics
{
    public interface IExplodable:ICollAligned,ICollBody,IAlignment
    {
        ShipState State { get;  }

        MultiTargetExplosion Explosion { get; }
    }
}
