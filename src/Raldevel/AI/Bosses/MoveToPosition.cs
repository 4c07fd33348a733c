/*
 * Brings the fourth boss back into the play area, then settles it onto a reoriented level frame.
 * While the ship is outside the box, it is placed once at tangent distance 400 along yaw 0,
 * heading at yaw 180, and slowed. Once it is inside, a 3.45-second wait starts, followed by a
 * 1.5-second transition that blends two frame orientations, lowers the origin by 20 and moves the
 * plasma mount with it. When the transition ends, plasmas are enabled, and every later update
 * enables the turrets.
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
    public class MoveToPosition : EndingPattern
    {
        private bool loaded;
        private bool moveStarted;
        private float waitTime;

        private float transitioned;
        private bool transitionComplete;
        private Vector3 position;
        private float transitionTime = 1.5f;
        private Vector3 movement = new Vector3(0, -20, 0);

        public MoveToPosition(float duration)
            : base(duration)
        {

        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            // Set to start at current level

            ILevelService levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            // Placement happens only while the ship is outside the box. If the ship is already
            // inside before it has been placed, neither branch runs.
            if (!ship.InsideBox && !loaded)
            {
                (ship as Boss04).SetSlow();
                ship.CollisionBody.Coordinates = levelService.Coordinates.GetInstanceOfCurrent();
                ship.CollisionBody.TangentPosition = 400 * NMath.NormalVectorFromYawAngle(0);
                ship.CollisionBody.UpdatePlanePosition(ship.CollisionBody.Coordinates);

                ship.CollisionBody.Direction = NMath.NormalVectorFromYawAngle(MathHelper.ToRadians(180));
                ship.CollisionBody.InstantTurn();
                ship.CollisionBody.InstantAccel();

                ship.CollisionBody.KeepOnTangent = true;
                loaded = true;
            }
            else if (loaded && ship.InsideBox)
            {
                // Once set, moveStarted stays true even if the ship leaves the box again.
                moveStarted = true;
            }

            if (moveStarted)
            {
                waitTime += zTime.F;
                // The base update runs only after this 3.45-second wait.
                if (waitTime >= 3.45f)
                {
                    if (!transitionComplete)
                    {
                        // The origin is retaken from the body on each frame, with Y forced to 0
                        // before the offset is added.
                        position = ship.CollisionBody.Position;
                        position.Y = 0;
                        ship.CollisionBody.SetSpeeds(0, 0, 1e6f);
                        transitioned += zTime.F;

                        // Progress is the SinLerp of elapsed time over 1.5 s, clamped to 0..1.
                        float percentage = ZMath.KeepInsideBounds(ZMath.SinLerp(0, 1, transitioned / transitionTime), 0, 1);



                        Quaternion start = Quaternion.CreateFromRotationMatrix(Matrix.CreateWorld(Vector3.Zero, Vector3.Forward, Vector3.Down));
                        Quaternion end = Quaternion.CreateFromRotationMatrix(Matrix.CreateWorld(Vector3.Zero, Vector3.Forward, Vector3.Up));

                        // The origin is lowered by up to 20 units in Y, and the plasma mount is
                        // offset by the same amount. At full progress the mount sits at (0, -20,
                        // 0), which is where MoveAround starts it.
                        ship.CollisionBody.Coordinates.Update(this.position + movement * percentage, end, start, percentage);

                        (ship as Boss04).PlasmaLauncher.MountPosition = movement * percentage;
                        ship.CollisionBody.TangentPosition = Vector3.Zero;


                        if (transitioned >= transitionTime)
                        {

                            // Plasmas, which Boss04Pattern disables when this phase starts, are
                            // turned back on here.
                            transitionComplete = true;
                            (ship as Boss04).EnablePlasmas();
                        }
                    }
                    else
                    {
                        (ship as Boss04).EnableTurrets();
                    }
                    base.UpdatePattern(zTime, ship);
                }
            }




        }
    }
}
