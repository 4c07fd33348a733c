/*
 * Drives a crashing body: linear speed bleeds off at the constant MaxDecel rate while the body
 * tumbles about RotateAround with a spin that grows by RotationAroundAccel. ApplyForces folds
 * pending push-back into the speed, decelerates it and then calls Spin, which integrates the
 * tumble and the yaw, pitch and roll angles and clears OrientationUpdated. The Orientation getter
 * multiplies the tumble matrix by the yaw-pitch-roll matrix, while OrientationYaw rebuilds its own
 * product only while the flag is clear. BodyFactory fills this model from a body's current model
 * before installing it.
 */
using System;
using DordeRel.Common;
using NFysics.Common;
using Microsoft.Xna.Framework;

namespace NFysics.Bodies.Acceleration_models
{
    public class ShipCrashAccelModel : BaseAccelModel
    {
        internal Matrix ExtendedOrientation = Matrix.Identity;

        /// <summary>
        /// Speed at which Brake's deceleration reaches the full MaxDecel; below it the brake scales
        /// linearly, so a speed of 2,500,000 gives a tenth of MaxDecel.
        /// </summary>
        private const float terminalVelocity = 25000000f;

        internal Vector3 RotateAround;
        internal float RotationAroundAccel;
        internal Matrix OldOrientation;
        protected float rotationAroundSpeed;
        protected float rotationAround;

        public override Matrix Orientation
        {
            get
            {
                orientation = ExtendedOrientation * Matrix.CreateFromYawPitchRoll(-YawAngle, PitchAngle, RollAngle);
                OrientationUpdated = true;
                return orientation;
            }
            set
            {
                base.Orientation = value;
            }
        }

        internal virtual Matrix OrientationYaw
        {
            get
            {
                if (!OrientationUpdated)
                {
                    orientationYaw = Matrix.CreateFromYawPitchRoll(-YawAngle, PitchAngle, RollAngle) * ExtendedOrientation;
                    OrientationUpdated = true;
                }
                return orientationYaw;
            }
            set
            {
                orientationYaw = value;
            }
        }

        public override Vector3 ApplyForces(float fTime, float mass)
        {
            base.ApplyForces(fTime, mass);

            SpeedVector = PushBackSpeed + SpeedVector;
            PushBackSpeed = Vector3.Zero;

            Vector3 normSpeedVector = SpeedVector;
            normSpeedVector.Normalize();

            // Linear braking: with MaxDecel 500 and fTime 0.1, a speed of 100 drops to 50, and any
            // speed at or below the 50 step stops outright instead of reversing.
            if (SpeedLenght > MaxDecel * fTime)
            {
                SpeedVector = normSpeedVector * (SpeedLenght - (MaxDecel) * (fTime));
            }
            else
            {
                SpeedVector = Vector3.Zero;
            }

            Spin(fTime);
            return SpeedVector * fTime;
        }

        protected void Spin(float fTime)
        {
            rotationAroundSpeed += RotationAroundAccel * fTime;
            rotationAround += rotationAroundSpeed * fTime;

            YawAngle += RotationYawSpeed * fTime;
            rollAngle += RotationRollSpeed * fTime;
            pitchAngle += RotationPitchSpeed * fTime;

            // Wrapping keeps the tumble angle within -π..π even though its speed keeps rising.
            rotationAround = MathHelper.WrapAngle(rotationAround);
            ExtendedOrientation = Matrix.CreateFromAxisAngle(RotateAround, rotationAround);

            OrientationUpdated = false;
        }

        protected void Brake(float fTime)
        {
            float tempSpeed = MaxDecel * (SpeedLenght / terminalVelocity);//AirBrake constant

            if (SpeedLenght > tempSpeed * fTime)
            {
                speedVector.Normalize();
                SpeedVector = speedVector * (SpeedLenght - (tempSpeed) * (fTime));
            }
            else
            {
                SpeedVector = Vector3.Zero;
            }
        }

        public override void Reset()
        {
            this.rotationAround = 0;
            this.rotationAroundSpeed = 0;
            base.Reset();
        }

    }
}
