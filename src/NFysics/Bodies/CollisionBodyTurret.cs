/*
 * Builds a body whose movement model is a TurretAccelModel limited to angleStart..angleEnd; the
 * accelModel argument only passes through the base constructor, which applies its default speeds
 * to it.
 */
using Microsoft.Xna.Framework;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Common;
using NFysics.Bodies.Acceleration_models;

namespace NFysics.Bodies
{
    public class CollisionBodyTurret : CollisionBodyOnCoordinates
    {
        public CollisionBodyTurret(BaseAccelModel accelModel, CoordinateSystem coordinateSystem, float angleStart, float angleEnd) 
            : base (accelModel, coordinateSystem)
        {
            AccelModel = new TurretAccelModel(angleStart, angleEnd);
        }
    }
}
