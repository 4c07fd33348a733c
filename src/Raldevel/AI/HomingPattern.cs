/*
 * Steers a ship at the player each update, using one of four HomingType modes. Normal aims at the
 * closest player's position. PredictSpeed leads that player by their speed vector. PredictWorld
 * and PredictTurretAngle use the player service's prediction. After steering, KeepOnScreen bends
 * the heading back toward a point just ahead of the level position, except in the
 * PredictTurretAngle mode.
 */
using System;
using Microsoft.Xna.Framework;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using Raldevel.Common;
using Raldevel.Level;
using Raldevel.Player;
using Raldevel.Units;

namespace Raldevel.AI
{
    public class HomingPattern : ShipPattern
    {
        float brakeDistance = 40000;
        float turnDistance = 122500;
        float distanceToTarget = 2000;
        /// <summary>
        /// Set from the main gun's mount depth (-MountPosition.Z) and passed to the player
        /// service's prediction. It stays 0 for ships without a main gun.
        /// </summary>
        public float DistanceReduction;

        public HomingType HomingType;

        public HomingPattern(Ship enemyShip)
        {
            if (enemyShip.mainGun != null)
                DistanceReduction = -enemyShip.mainGun.MountPosition.Z;
        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            SetHoming(ship);
            if (HomingType != HomingType.PredictTurretAngle)
                KeepOnScreen(ship);
        }

        protected virtual void SetHoming(Ship ship)
        {
            switch (HomingType)
            {
                case HomingType.Normal:
                    HomeOnPosition(ship);
                    break;
                case HomingType.PredictWorld:
                    HomeOnWorldPrediction(ship);
                    break;
                case HomingType.PredictSpeed:
                    HomeOnPrediction(ship);
                    break;
                // Steers like PredictWorld; the only difference is that UpdatePattern skips
                // KeepOnScreen for this mode.
                case HomingType.PredictTurretAngle:
                    HomeOnWorldPrediction(ship);
                    break;
            }
        }

        static void HomeOnPosition(Ship ship)
        {
            ship.MoveDirection = ship.CollisionBody.Coordinates.RotateToPlane(StupidLinker.PlayerService.GetClosestPlayerBody(ship.CollisionBody).Position - ship.CollisionBody.Position);
        }

        protected virtual void HomeOnWorldPrediction(Ship ship)
        {
            ship.MoveDirection = StupidLinker.PlayerService.GetPredictionDirection(ship.CollisionBody, ship.HomingSpeed, DistanceReduction, out distanceToTarget);
        }

        static void HomeOnPrediction(Ship ship)
        {
            CollisionBodyOnCoordinates player = StupidLinker.PlayerService.GetClosestPlayerBody(ship.CollisionBody);
            float lengthTo = Vector3.Distance(ship.CollisionBody.Position, player.Position);
            // The lead factor is distance/700 - 0.05, clamped to 0–0.7: 35 gives 0, 350 gives
            // 0.45, and 525 or more gives 0.7.
            ship.MoveDirection = ship.CollisionBody.Coordinates.RotateToPlane(player.Position + (player.SpeedVector * ZMath.KeepInsideBounds(lengthTo / 700 - 0.05f, 0, 0.7f)) - ship.CollisionBody.Position);
        }

        private void KeepOnScreen(Ship ship)
        {
            ILevelService level = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            // The pull point is 70 units along the level's Forward direction from the level's
            // current position.
            Vector3 target = level.CurrentPosition + level.Coordinates.Forward * 70;
            float oldDistance;
            float newDistance;
            Vector3 oldV = target - ship.Position;

            oldDistance = oldV.LengthSquared();
            // Checks whether one step along the current heading would carry the ship farther from
            // that point.
            newDistance = (target - ship.Position - ship.CollisionBody.Coordinates.RotateToWorld(ship.CollisionBody.Direction)).LengthSquared();

            // Correction happens only while moving away, while beyond 200 units (40000 squared),
            // and while the yaw angle and the stored distanceToTarget value differ by more than
            // 0.2 in AngleDistanceAbs.
            if (newDistance > oldDistance && oldDistance > brakeDistance && NMath.AngleDistanceAbs(ship.CollisionBody.YawAngle, distanceToTarget) > 0.2f)
            {
                if (oldDistance < turnDistance)
                {
                    // Between 200 and 350 units the heading is shortened in proportion to
                    // distance: oldDistance 81250 gives (81250 - 40000) / (122500 - 40000) = 0.5.
                    ship.CollisionBody.Direction *= (oldDistance - brakeDistance) / (turnDistance - brakeDistance);
                }
                else
                {
                    // Beyond 350 units (122500 squared) the heading points straight at the pull
                    // point.
                    ship.CollisionBody.Direction = ship.CollisionBody.Coordinates.RotateToPlane(target - ship.Position);
                }
            }
        }
    }
}
