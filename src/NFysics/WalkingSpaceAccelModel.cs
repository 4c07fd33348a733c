using Microsoft.Xna.Framework;
using NFysics.Common;
using DordeRel.Common;

namespace NFysics
{
    /// <summary>
    /// Class for moving bodies in space. Can be used to make AI in non-planar stages.
    /// Can turn in sharp turns without losing speed and slows down in gravity mode.
    /// </summary>
    public class WalkingSpaceAccelModel : WalkingAccelModel
    {
        public WalkingSpaceAccelModel()
        {
            this.Locks = BodyLocks.RotationLock;
        }

        public override Vector3 ApplyForces(float fTime, float mass)
        {
            // Push-back speed decays before the base step runs.
            AirBrake(fTime, ref PushBackSpeed);

            Vector3 ret = base.ApplyForces(fTime, mass);

            // Avoids dividing by a near-zero TurningSpeed.
            if (TurningSpeed < 0.01f)
            {
                RollAngle = 0f;
            }
            else
            {
                // Smooths roll toward the yaw-speed ratio at rate 10 per second. At fTime 0.05,
                // half of the old roll is kept.
                RollAngle = (1 - fTime * 10) * RollAngle + fTime * 10 * (RotationYawSpeed / TurningSpeed) * Rollmultiplier;
            }

            return ret + PushBackSpeed * fTime;
        }

        protected void AirBrake(float fTime, ref Vector3 speed)
        {
            float length = speed.Length();
            float brakeSpeed;
            // Braking grows from 5% of MaxDecel at rest to 100% at maxSpeed. MaxDecel 500 at half
            // speed gives 262.5.
            if (maxSpeed != 0)
                brakeSpeed = MaxDecel * (length / maxSpeed * 0.95f + 0.05f);
            else
                brakeSpeed = MaxDecel * (length / lastMaxSpeed * 0.95f + 0.05f);
            Vector3 normSpeedVector = speed;

            // Stops exactly at zero instead of reversing, and avoids dividing by a zero length.
            if (length > brakeSpeed * fTime)
            {
                normSpeedVector = normSpeedVector / length;
                speed = normSpeedVector * (length - (brakeSpeed) * (fTime));
            }
            else
            {
                speed = Vector3.Zero;
            }
        }
    }
}
