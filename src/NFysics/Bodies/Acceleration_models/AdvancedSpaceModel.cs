using System;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using Microsoft.Xna.Framework;

namespace NFysics.Bodies.Acceleration_models
{
    class AdvancedSpaceModel : BaseAccelModel
    {
        public override Vector3 Direction
        {
            get
            {
                return directionVector;
            }
            set
            {
                usingDirection = true;
                base.Direction = value;
            }
        }


        protected bool usingDirection = true;
        internal float TargetYaw;
        internal float TargetPitch;
        internal float TargetRoll;
        protected Vector3 targetPosition;
        internal Vector3 currentPosition;

        public override void InstantTurn()
        {
            OrientationUpdated = false;
            YawAngle = TargetYaw;
        }

        public override Vector3 ApplyForces(float fTime, float mass)
        {
            AirBrake(fTime, ref PushBackSpeed);
            base.ApplyForces(fTime, mass);

            if (usingDirection)
            {

                nextdirectionVector = directionVector;
                Rotate(fTime);
                return NormalMovement(fTime) + PushBackSpeed * fTime;
            }
            else
            {
                float breakDistance = SpeedLenght / MaxDecel;
                speedModifier = ZMath.KeepInsideBounds((targetPosition - currentPosition - SpeedVector * breakDistance).Length() / 150f, 0f, 1f);
                if (float.IsNaN(speedModifier))
                {
                    speedModifier = 0f;
                }
                nextdirectionVector = directionVector;
                Rotate(fTime);
                return NormalMovement(fTime) + PushBackSpeed * fTime;
            }
        }

        internal void SetTargetPosition(Vector3 position)
        {
           targetPosition = position;
           Direction = -currentPosition + targetPosition;

           usingDirection = false;
        }

        private void Rotate(float fTime)
        {
            if (System.Math.Abs(YawAngle - TargetYaw) > 0.000001f || System.Math.Abs(RotationYawSpeed) > 0.000001f)
            {
                YawAngle = RotateAngle(fTime, YawAngle, ref RotationYawSpeed, TargetYaw);
            }

            if (System.Math.Abs(RollAngle - TargetRoll) > 0.000001f || System.Math.Abs(RotationRollSpeed) > 0.000001f)
            {
                RollAngle = RotateAngle(fTime, RollAngle, ref RotationRollSpeed, TargetRoll);
            }

            if (System.Math.Abs(PitchAngle - TargetPitch) > 0.000001f || System.Math.Abs(RotationPitchSpeed) > 0.000001f)
            {
               PitchAngle = RotateAngle(fTime, PitchAngle, ref RotationPitchSpeed, TargetPitch);
            }
        }

        private float RotateAngle(float fTime, float angle, ref float rotationSpeed,
float targetAngle)
        {
            float dist = NFysics.Common.NMath.AngleDistance(angle, targetAngle);
            float brakingTime = rotationSpeed / RotationDecel;

            if (dist < 0)
            {
                brakingTime = ZMath.QuadraticEquationPositive(RotationDecel / 2f,
rotationSpeed, dist);
            }
            else
            {
                brakingTime = ZMath.QuadraticEquationPositive(-RotationDecel / 2f,
rotationSpeed, dist);
            }

            float newAngle = angle + (rotationSpeed / 2f * brakingTime);

            float newDist = NFysics.Common.NMath.AngleDistance(newAngle,
targetAngle);

            if (dist > 0 && newDist > 0)
            {
                rotationSpeed = rotationSpeed + (RotationAccel * fTime);
            }
            else if (dist < 0 && newDist < 0)
            {
                rotationSpeed = rotationSpeed - (RotationAccel * fTime);
            }
            else if (dist < 0 && newDist > 0)
            {
                rotationSpeed = rotationSpeed + (RotationDecel * fTime);
            }
            else if (dist > 0 && newDist < 0)
            {
                rotationSpeed = rotationSpeed - (RotationDecel * fTime);
            }

            rotationSpeed = ZMath.KeepInsideBounds(rotationSpeed, -TurningSpeed,
                                                   TurningSpeed);

            angle = angle + (rotationSpeed * fTime);
            NMath.NormalizeRotation(ref angle);
            return angle;
        }
        private Vector3 NormalMovement(float fTime)
        {
            Vector3 posdif;

            Vector3 ndv = nextdirectionVector;

            Vector3 v3 = SpeedVector;
            v3.Normalize();
            if (SpeedLenght > (MaxDecel * fTime))
            {
                SpeedVector = (v3) * (SpeedLenght - (MaxDecel * fTime));
            }
            else
            {
                SpeedVector = Vector3.Zero;

            }
            if (ndv != Vector3.Zero && SpeedLenght * 0.99999f <= IntendedMaxSpeed)
            {
                ndv = ndv * MaxAccel * fTime;
                this.SpeedVector = this.SpeedVector + ndv;
                if (SpeedLenght > IntendedMaxSpeed * 0.99999f)
                {
                    posdif = SpeedVector;
                    posdif.Normalize();
                    SpeedVector = posdif * IntendedMaxSpeed;
                }
            }

            posdif = SpeedVector * fTime;
            return posdif;
        }

        protected void AirBrake(float fTime, ref Vector3 speed)
        {

            float micspeed = speed.Length();
            float brakeMag;
            if (maxSpeed == 0)
            {
                brakeMag = MaxDecel * ((micspeed / lastMaxSpeed) * 0.95f + 0.05f);
            }
            else
            {
                brakeMag = MaxDecel * ((micspeed / maxSpeed) * 0.95f + 0.05f);
            }

            Vector3 newSpeed = speed;
            if (micspeed > (brakeMag * fTime))
            {
                newSpeed.Normalize();
                speed = (newSpeed) * (micspeed - (brakeMag * fTime));
            }
            else
            {
                speed = Vector3.Zero;
            }
        }
    }
}
