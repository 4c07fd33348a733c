/*
 * Drives the laser mini-boss through start-up and then a back-and-forth sweep, all in
 * UpdatePattern, with several flags making up a small state machine. Time spent inside the box
 * counts toward turret activation at 2 and a speed boost at 4. The ship must first leave the box
 * (`loaded`) before its turrets can be enabled. Once moving, it alternates between two mirrored
 * yaw headings, switching whenever moveTime reaches moveDuration. From 2 after the sweep starts,
 * its depth is clamped to stay 100 inside the world edges.
 */
using System;
using Microsoft.Xna.Framework;
using NFysics.Common;
using DordeRel.Common;
using Raldevel.Level;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;
using Raldevel.World;

namespace Raldevel.AI.Bosses
{
    public class LaserMiniBossPattern : ShipPattern
    {
        int movePosition = 1;
        /// <summary>
        /// The first heading in UpdatePattern uses +0.5235988, so the two legs mirror each other.
        /// </summary>
        const float turnAngle = -0.5235988f;
        const float moveDuration = 8;

        bool loaded;
        bool moveStarted;
        bool booted;

        float waitTime;
        bool started;
        float moveTime;
        float startTime;

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            ILevelService level = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            // The body's coordinates are re-synced to the level's current coordinates every frame,
            // before any movement is set.
            ship.CollisionBody.Coordinates = level.Coordinates.GetInstanceOfCurrent();

            // The start-up timer only runs while the ship is inside the box.
            if (ship.InsideBox)
                startTime += zTime.F;

            // Booting takes priority: on the boot frame the else-if branches below are skipped.
            if (!booted && (startTime) >= 4f)
            {
                booted = true;

                // cos(-0.5235988) ≈ 0.866, minus 0.020 gives about 0.846, so the first speed
                // becomes about 150 / 0.846 ≈ 177.
                float modify = (float)Math.Cos(turnAngle) - 0.020f;


                ship.CollisionBody.SetSpeeds(new SpeedData(150f / modify, 2000f, 1000f, 0.3f));
                // The bonus cuts the current leg short: moveTime now reaches 8 after only about
                // 2.875 more.
                moveTime += 5.125f;
            }
            else
                if (!ship.InsideBox && !loaded)
                {
                    // The first exit from the box resets BeenInsideBox and arms the turret start.
                    ship.BeenInsideBox = false;
                    loaded = true;
                }
                else if (loaded && ship.InsideBox && (startTime) >= 2f && !moveStarted)
                {
                    ((Raldevel.Units.EnemyShips.LaserMiniBoss)ship).EnableTurrets();
                    moveStarted = true;
                }
            // moveTime keeps growing before the sweep starts too, but a leg is only chosen once
            // moveStarted is true.
            moveTime += zTime.F;
            if (moveTime >= moveDuration)
            {
                started = false;
            }
            // A leg starts on the first frame after moveStarted, and again each time moveTime
            // passes moveDuration.
            if (!started && moveStarted)
            {
                float direction = 0;
                // movePosition toggles between 1 and 2, so the headings alternate +0.5235988,
                // turnAngle, +0.5235988, and so on.
                switch (movePosition)
                {
                    case 1:
                        direction = 0.5235988f;
                        movePosition += 1;
                        break;
                    case 2:
                        direction = turnAngle;
                        movePosition -= 1;
                        break;
                }
                ship.CollisionBody.Direction = NMath.NormalVectorFromYawAngle(direction);
                ship.CollisionBody.UpdatePlanePosition(ship.CollisionBody.Coordinates);
                ship.CollisionBody.KeepOnTangent = true;
                moveTime = 0;
                started = true;

            }

            if (moveStarted)
            {
                waitTime += zTime.F;
                if (waitTime >= 2f)
                {
                    IWorldService worldService = (IWorldService)Z.Services.GetService(typeof(IWorldService));
                    Vector3 pos = new Vector3();
                    // Z is clamped between TopLeft.Z + 100 and BottomLeft.Z - 100. Y becomes 0
                    // because pos starts as a zero vector, and X is kept.
                    pos.Z = ZMath.KeepInsideBounds(ship.CollisionBody.TangentPosition.Z, worldService.TopLeft.Z + 100, worldService.BottomLeft.Z - 100);
                    pos.X = ship.CollisionBody.TangentPosition.X;
                    ship.CollisionBody.TangentPosition = pos;
                }

            }

        }

    }
}
