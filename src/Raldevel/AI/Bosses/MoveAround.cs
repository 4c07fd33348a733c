/*
 * Runs the boss's last movement pattern in two stages. First comes a 1.5-second transition that
 * blends the level frame between two orientations, raises its origin and slides the plasma mount
 * back into place. Then a loop steers the ship around four fixed waypoints. The transition's last
 * frame switches speeds and turns on plasmas and rear weapons. After that, the loop re-aims the
 * ship each time its move timer reaches maxTime.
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
    public class MoveAround : EndingPattern
    {
        /// <summary>
        /// Origin of the frame during the transition. Boss04Pattern passes the ship's position at
        /// the phase change.
        /// </summary>
        private readonly Vector3 position;
        private bool started;
        private float moveTime;
        private float maxTime = 2;
        private bool transitionComplete;
        private float transitioned;
        private float transitionTime = 1.5f;

        /// <summary>
        /// Origin offset at the end of the transition. The plasma mount runs from its negation, (0,
        /// -20, 0), to zero; that is the same offset MoveToPosition sets at full progress.
        /// </summary>
        private Vector3 movement = new Vector3(0, 20, 0);

        private Vector3 top = new Vector3(0, 0, -4100);
        private Vector3 left;
        private Vector3 right;
        private Vector3 bottom = new Vector3(0, 0, 0);
        /// <summary>
        /// Waypoint state: 0 only at the start, then 2 bottom, 3 right, 4 top, 1 left, and back to
        /// 2.
        /// </summary>
        private int movePosition;
        public MoveAround(float duration, Vector3 position)
            : base(duration)
        {
            // The other waypoints are offsets from (0, 0, -4100), taken before top is moved: left
            // (-230, 0, -3920), right (240, 0, -3870) and bottom (0, 0, -3895). Top then becomes
            // (0, 0, -3935). These lines replace the bottom initializer.
            this.left = top + new Vector3(-230, 0, 180);
            this.right = top + new Vector3(+240, 0, 230);
            this.bottom = top + new Vector3(0, 0, 205);

            this.top += new Vector3(0, 0, 165);
            this.position = position;
        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            if (!transitionComplete)
            {
                transitioned += zTime.F;

                // Progress is the SinLerp of elapsed time over 1.5 s, clamped to 0..1, so it holds
                // at 1 once the time is reached.
                float percentage = ZMath.KeepInsideBounds(ZMath.SinLerp(0, 1, transitioned / transitionTime), 0, 1);



                // The two orientations differ only in their up vector, Up or Down. They are passed
                // to Coordinates.Update together with the progress and the raised origin.
                Quaternion start = Quaternion.CreateFromRotationMatrix(Matrix.CreateWorld(Vector3.Zero, Vector3.Forward, Vector3.Up));
                Quaternion end = Quaternion.CreateFromRotationMatrix(Matrix.CreateWorld(Vector3.Zero, Vector3.Forward, Vector3.Down));

                ship.CollisionBody.Coordinates.Update(this.position + movement * percentage, end, start, percentage);
                // Tangent position is zeroed so the ship sits on the frame origin during the
                // transition.
                ship.CollisionBody.TangentPosition = Vector3.Zero;
                ship.CollisionBody.UpdatePosition();

                (ship as Boss04).PlasmaLauncher.MountPosition = (-movement) + movement * percentage;
                if (transitioned >= transitionTime)
                {

                    transitionComplete = true;
                    (ship as Boss04).Phase3Speeds();
                    (ship as Boss04).EnablePlasmas();
                    (ship as Boss04).EnableRear();
                    // The loop below runs in this same frame. Because started is still false, the
                    // first heading is chosen at once and moveTime is reset to 0.
                    moveTime = 0.25f;
                }

            }


            if (transitionComplete)
            {
                moveTime += zTime.F;
                // Re-aim when the timer reaches maxTime: 1.07 s after the opening heading, then
                // every 0.1 s while chasing a waypoint.
                if (moveTime >= maxTime)
                {
                    started = false;
                }

                if (!started)
                {
                    float direction = 0;

                    switch (movePosition)
                    {
                        // The opening move heads at yaw -100 degrees for 1.07 s and then goes to
                        // bottom, so case 0 is not used again.
                        case 0:// top
                            direction = MathHelper.ToRadians(-100f);
                            maxTime = 1.07f;
                            movePosition = 2;
                            break;
                        case 1://left
                            direction = NMath.AngleFromVector(left - ship.CollisionBody.Position);
                            maxTime = 0.1f;
                            // Advance when the waypoint is less than 0.3 s away at MaxSpeed; for
                            // example, 140 units at 500 per second gives 0.28. The heading set on
                            // this tick still points at the old waypoint, and the new one is aimed
                            // at 0.1 s later.
                            if ((NMath.FlatDistance(left, ship.CollisionBody.Position) / ship.CollisionBody.MaxSpeed) < 0.3f)
                            {
                                movePosition++;
                            }
                            break;
                        case 2://bottom
                            direction = NMath.AngleFromVector(bottom - ship.CollisionBody.Position);
                            (ship as Boss04).Phase4Speeds();
                            maxTime = 0.1f;
                            if ((NMath.FlatDistance(bottom, ship.CollisionBody.Position) / ship.CollisionBody.MaxSpeed) < 0.3f)
                            {
                                movePosition++;
                            }
                            break;
                        case 3://right
                            direction = NMath.AngleFromVector(right - ship.CollisionBody.Position);
                            maxTime = 0.1f;
                            if ((NMath.FlatDistance(right, ship.CollisionBody.Position) / ship.CollisionBody.MaxSpeed) < 0.3f)
                            {
                                movePosition++;
                            }
                            break;
                        case 4:
                            direction = NMath.AngleFromVector(top - ship.CollisionBody.Position);
                            maxTime = 0.1f;
                            if ((NMath.FlatDistance(top, ship.CollisionBody.Position) / ship.CollisionBody.MaxSpeed) < 0.3f)
                            {
                                // After top the loop goes on to left, not back to case 0.
                                movePosition = 1;
                            }
                            break;
                    }



                    ship.CollisionBody.Direction = NMath.NormalVectorFromYawAngle(direction);


                    // moveTime is zeroed after aiming, so the next re-aim comes maxTime later.
                    moveTime = 0;
                    started = true;
                }
            }
        }
    }
}
