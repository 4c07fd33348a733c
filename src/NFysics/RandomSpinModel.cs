using NFysics;
using NFysics.Common;
using Microsoft.Xna.Framework;
using DordeRel.Common;

namespace NFysics
{
    class RandomSpinModel : WalkingAccelModel
    {
        internal Vector3 RotateAround;


        protected float rotationAround;

        internal Matrix OldOrientation;
        internal Matrix ExtendedOrientation = Matrix.Identity;


        internal RandomSpinModel()
        {
            this.RotationYawSpeed = ZRnd.G.NextFloatBetween(-2,2);
            RotationRollSpeed = ZRnd.G.NextFloatBetween(-2, 2);
            RotationPitchSpeed = ZRnd.G.NextFloatBetween(-2, 2);
        }

        public override Vector3 ApplyForces(float fTime, float mass)
        {
            Spin(fTime);
            return base.ApplyForces(fTime, mass);
        }

        protected void Spin(float fTime)
        {
            YawAngle += RotationYawSpeed * fTime;
            rollAngle += RotationRollSpeed * fTime;
            pitchAngle += RotationPitchSpeed * fTime;
            OrientationUpdated = false;
        }
    }
}
