/*
 * Keeps the fourth boss chasing while holding it inside the world's bounding area. On the first
 * update it starts the chase, disables the main gun and sets the heading to yaw 0. On every update
 * it points the body at the current level coordinates and restarts the chase if the ship reports
 * it has stopped. It then clamps the tangent position and runs the base update.
 */
using System;
using Raldevel.Units;
using DordeRel.Common;
using Raldevel.World;
using Raldevel.Level;
using NFysics;
using NFysics.Common;
using Microsoft.Xna.Framework;
using Raldevel.Units.EnemyShips;

namespace Raldevel.AI.Bosses
{
    public class FleeAway : EndingPattern
    {
        private bool loaded;
        private bool chaseStarted;
        private Vector3 newPosition;

        private float waitTime;

        public FleeAway(float duration, Vector3 direction)
            : base(duration)
        {
            this.newPosition = direction;
        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            // Set to start at current level

            ILevelService levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            // Set on every call, before any other step, so the body always uses the level's
            // current coordinates.
            ship.CollisionBody.Coordinates = levelService.Coordinates.GetInstanceOfCurrent();

            if (!loaded)
            {
                (ship as Boss04).SetChase(zTime);
                (ship as Boss04).mainGunDisabled = true;
                ship.CollisionBody.Direction = NMath.NormalVectorFromYawAngle(0);

                ship.CollisionBody.KeepOnTangent = true;
                loaded = true;
                chaseStarted = true;
            }

            // chaseStarted is set on the first call and never cleared, so this block runs on every
            // call.
            if (chaseStarted)
            {
                if (!(ship as Boss04).chaseStarted)
                {
                    (ship as Boss04).SetChase(zTime);
                }

                IWorldService boundBox = (IWorldService)Z.Services.GetService(typeof(IWorldService));

                Vector3 temp = new Vector3();
                // Z is held between the top and bottom edges, each moved inward by the body
                // radius.
                temp.Z = ZMath.KeepInsideBounds(ship.CollisionBody.TangentPosition.Z,
                            boundBox.TopLeft.Z + ship.CollisionBody.Radius, boundBox.BottomLeft.Z - ship.CollisionBody.Radius);

                // percentage is how far Z lies from the top edge toward the bottom edge. The X
                // limits are interpolated between the top and bottom corner X values at that depth
                // and widened by the radius. For example, top Z 0, bottom Z 1000 and Z 250 give
                // 0.25, so the left limit is 0.75 × TopLeft.X + 0.25 × BottomLeft.X − radius.
                float percentage = (temp.Z - boundBox.TopLeft.Z) / MathHelper.Distance(boundBox.TopLeft.Z, boundBox.BottomLeft.Z);
                temp.X = ZMath.KeepInsideBounds(ship.CollisionBody.TangentPosition.X,
                            boundBox.TopLeft.X * (1 - percentage) + boundBox.BottomLeft.X * percentage - ship.CollisionBody.Radius,
                            boundBox.TopRight.X * (1 - percentage) + boundBox.BottomRight.X * percentage + ship.CollisionBody.Radius);


                // temp starts as zero, so Y of the tangent position is set to 0.
                ship.CollisionBody.TangentPosition = temp;


                base.UpdatePattern(zTime, ship);
            }




        }
    }
}
