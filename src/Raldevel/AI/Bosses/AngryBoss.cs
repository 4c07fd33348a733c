/*
 * Repositions a boss ship in one step. It picks one of four placements from the constructor's
 * value and puts the ship on the current level's tangent plane at that spot, facing a fixed
 * heading. It then marks the ship as not spawned and the pattern as expired. The level's
 * coordinates come from the level service, so that service must be registered before the first
 * update.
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
    public class AngryBoss : EndingPattern
    {
        private bool loaded;
        private bool moveStarted;
        private float waitTime;

        private float transitionTime = 0.5f;
        private float transitioned;
        private bool transitionComplete;
        private int value;

        public AngryBoss(float duration, int value)
            : base(duration)
        {
            this.value = value;
        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            loaded = true;

            float normalDistance = 800f;
            float yawPosition = 0;
            float yawDirection = 0;

            // value picks the placement, and in every case the heading yaw is the placement yaw
            // plus or minus 180 degrees. For example, value 2 puts the ship 1100 units out at yaw
            // -90 degrees, heading at yaw 90. Any other value keeps the defaults: placement and
            // heading both at yaw 0, distance 800.
            switch (value)
            {
                case 1:
                    yawPosition = MathHelper.ToRadians(0f);
                    yawDirection = MathHelper.Pi;
                    break;
                case 2:
                    yawPosition = MathHelper.ToRadians(-90);
                    yawDirection = MathHelper.ToRadians(90);
                    normalDistance = 1100f;
                    break;
                case 3:
                    yawPosition = MathHelper.Pi;
                    yawDirection = 0f;
                    break;
                case 4:
                    yawPosition = MathHelper.ToRadians(90f);
                    yawDirection = MathHelper.ToRadians(-90);
                    normalDistance = 1100f;
                    break;
            }

            ILevelService levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));

            // Coordinates and TangentPosition are both set before UpdatePlanePosition, which is
            // handed those same coordinates.
            ship.CollisionBody.Coordinates = levelService.Coordinates.GetInstanceOfCurrent();
            ship.CollisionBody.TangentPosition = normalDistance * NMath.NormalVectorFromYawAngle(yawPosition);
            ship.CollisionBody.UpdatePlanePosition(ship.CollisionBody.Coordinates);

            ship.CollisionBody.Direction = NMath.NormalVectorFromYawAngle(yawDirection);
            // InstantTurn and InstantAccel come after Direction is set, so they act on the new
            // heading.
            ship.CollisionBody.InstantTurn();
            ship.CollisionBody.InstantAccel();

            ship.CollisionBody.KeepOnTangent = true;

            // The cast expects an EnemyShip. HasExpired is set at the end of the first update.
            EnemyShip boss = ship as EnemyShip;
            boss.Spawned = false;
            this.HasExpired = true;

        }
    }
}
