/*
 * Rotates a turret's yaw toward DirectionYawAngle with limited angular acceleration, deceleration
 * and top speed, and never moves it. The constructor turns an optional allowed arc into a blocked
 * angle that rotation must not pass through. ApplyForces calls RotateAngle and then clamps the yaw
 * into the arc, zeroing the rotation speed whenever a limit is hit.
 */
using System;
using Microsoft.Xna.Framework;
using NFysics.Common;
using DordeRel.Common;

namespace NFysics.Bodies.Acceleration_models
{
    class TurretAccelModel : BaseAccelModel
    {
        protected float rotationAreaStart;
        protected float rotationAreaEnd;
        protected float rotationAreaStartMid;
        protected float rotationAreaEndMid;

        //if area is postive block the thing above
        //if area is negative block the thing below
        readonly float angleBlock = -1;

        /// <summary>
        /// Equal angles mean no limit. When start is greater than end the arc wraps through zero,
        /// and the midpoint of the two already lies in the excluded gap: start 5 and end 1 block 3.
        /// Otherwise the midpoint is inside the arc and is turned by π: start 1 and end 2 block
        /// about 4.64. The Mid fields sit a quarter of the arc length inside each limit.
        /// </summary>
        internal TurretAccelModel (float angleStart, float angleEnd)
        {
            NMath.NormalizeRotation(ref angleStart);
            NMath.NormalizeRotation(ref angleEnd);

            rotationAreaStart = angleStart;
            rotationAreaEnd = angleEnd;
            if (rotationAreaStart == rotationAreaEnd)
            {
                angleBlock = -1;
                return;
            }
            if (rotationAreaStart > rotationAreaEnd)
            {
                angleBlock = (rotationAreaStart + rotationAreaEnd) / 2;
                rotationAreaStartMid = rotationAreaStart + ((rotationAreaEnd + MathHelper.TwoPi - rotationAreaStart) / 4);
                rotationAreaEndMid = rotationAreaEnd - ((rotationAreaEnd + MathHelper.TwoPi - rotationAreaStart) / 4);
            }
            else
            {
                angleBlock = ((rotationAreaStart + rotationAreaEnd) / 2) + MathHelper.Pi;
                NMath.NormalizeRotation(ref angleBlock);
                rotationAreaStartMid = rotationAreaStart + ((rotationAreaEnd - rotationAreaStart) / 4);
                rotationAreaEndMid = rotationAreaEnd - ((rotationAreaEnd - rotationAreaStart) / 4);
            }
        }

        /// <summary>
        /// External forces are ignored.
        /// </summary>
        public override void AddForce(Force f)
        {

        }

        public override Vector3 ApplyForces(float fTime, float mass)
        {
            if (float.IsNaN(DirectionYawAngle))
            {
                return Vector3.Zero;
            }

            if (rotationAreaStart == rotationAreaEnd)
            {
                YawAngle = RotateAngle(fTime, YawAngle, ref RotationYawSpeed, DirectionYawAngle);
            }
            else
            {
                YawAngle = RotateAngle(fTime, YawAngle, ref RotationYawSpeed, DirectionYawAngle);

                float tempAngle = YawAngle;
                YawAngle = NMath.ClampAngle(YawAngle, rotationAreaStart, rotationAreaEnd);
                if (tempAngle != YawAngle)
                {
                    RotationYawSpeed = 0;
                }
            }

            return Vector3.Zero;
        }

        /// <summary>
        /// Steps one angle toward targetAngle and updates rotationSpeed by reference. It predicts
        /// where the turret would stop if it began braking now (angle plus half the speed times the
        /// time from ZMath.QuadraticEquationPositive). It accelerates while that stop still falls
        /// short of the target and brakes when the stop would pass it. With a blocked angle,
        /// distances are measured along the way that avoids it.
        /// </summary>
        private float RotateAngle(float fTime, float angle, ref float rotationSpeed, float targetAngle)
        {
            float angleDistance;
            if (angleBlock < 0)
            {
                angleDistance = NMath.AngleDistance(angle, targetAngle);
            }
            else
            {
                angleDistance = NMath.AngleDistanceBlocked(angle, targetAngle, angleBlock);
            }
            float time = rotationSpeed / RotationDecel;
            if (angleDistance < 0)
            {
                time = ZMath.QuadraticEquationPositive(0.5f * RotationDecel, rotationSpeed, angleDistance);
            }
            else
            {
                time = ZMath.QuadraticEquationPositive(-0.5f * RotationDecel, rotationSpeed, angleDistance);
            }
            float newAngle = (angle + (rotationSpeed / 2 * time));


            float newAngleDiff;
            if (angleBlock < 0)
            {
                newAngleDiff = NMath.AngleDistance(newAngle, targetAngle);
            }
            else
            {
                newAngleDiff = NMath.AngleDistanceBlocked(newAngle, targetAngle, angleBlock);
            }
            // A distance of +1 whose predicted stop gives -0.5 is an overshoot, so the speed drops
            // by RotationDecel*fTime.
            if (angleDistance > 0 && newAngleDiff > 0)
            {
                rotationSpeed += RotationAccel * fTime;
            }
            else if (angleDistance < 0 && newAngleDiff < 0)
            {
                rotationSpeed -= RotationAccel * fTime;
            }
            else if (angleDistance < 0 && newAngleDiff > 0)
            {
                rotationSpeed += RotationDecel * fTime;
            }
            else if (angleDistance > 0 && newAngleDiff < 0)
            {
                rotationSpeed -= RotationDecel * fTime;
            }

            rotationSpeed = ZMath.KeepInsideBounds(rotationSpeed, -TurningSpeed, TurningSpeed);


            // Snap zone that stops jitter around the target: with RotationAccel and RotationDecel
            // of 10 and fTime 0.1, the turret locks on when within 0.1 rad and spinning no faster
            // than 1 rad/s.
            if (NMath.AngleDistanceAbs(angle, targetAngle) <= RotationAccel * fTime * fTime &&
                Math.Abs(rotationSpeed) <= RotationDecel * fTime)
            {
                angle = targetAngle;
                rotationSpeed = 0;
            }
            else
            {
                angle += rotationSpeed * fTime;
            }

            NMath.NormalizeRotation(ref angle);
            return angle;
        }
    }
}
