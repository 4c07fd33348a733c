using Microsoft.Xna.Framework;
using DordeRel.Common;
using NFysics.Common;
using NFysics.Bodies.Acceleration_models;

namespace NFysics
{
    /// <summary>
    /// Advanced CollisionBodyOnCoordinates class that can formatt the body like a spaceship would without jerking movements (Often used with AdvancedSpaceModel).
    /// </summary>
    public class CollisionBodyAdvanced : CollisionBodyOnCoordinates
    {
        /// <summary>
        /// Advanced CollisionBodyOnCoordinates class that can formatt the body like a spaceship would without jerking movements (Often used with AdvancedSpaceModel).
        /// </summary>
        /// <param name="accelModel">Uses an advanced Accel Model</param>
        /// <param name="coordinateSystem">Setts the tangent space of the body you can insert BodyFactory.coordinates</param>
        public CollisionBodyAdvanced(BaseAccelModel accelModel, CoordinateSystem coordinateSystem)
            :base(accelModel, coordinateSystem)
        {
            AccelModel = accelModel ?? new AdvancedSpaceModel();
            BaseAccelModel = AccelModel as BaseAccelModel;
        }

        /// <summary>
        /// Move the body to a target position. Note the position is the already global position.
        /// </summary>
        public void MoveTo(Vector3 position)
        {
            (AccelModel as AdvancedSpaceModel).SetTargetPosition(position);
        }

        public override void ApplyForces(float fTime)
        {
            AdvancedSpaceModel model = this.AccelModel as AdvancedSpaceModel;
            if (model != null)
                model.currentPosition = this.TangentPosition;
            KeepOnTangent = false;
            base.ApplyForces(fTime);
        }

        /// <summary>
        /// Sets the yaw angle of the body.
        /// </summary>
        public void RotateToAngle(float angle)
        {
            (AccelModel as AdvancedSpaceModel).TargetYaw = angle;
        }

        /// <summary>
        /// Rotate left at max speed.
        /// </summary>
        public void RotateLeft()
        {
            (AccelModel as AdvancedSpaceModel).TargetYaw = -MathHelper.Pi * 150;
        }

        /// <summary>
        /// Rotate right at max speed
        /// </summary>
        public void RotateRight()
        {
            (AccelModel as AdvancedSpaceModel).TargetYaw = MathHelper.Pi * 150;
        }

        /// <summary>
        /// Will rotate towards the current angle.
        /// </summary>
        public void RotateStop()
        {
            (AccelModel as AdvancedSpaceModel).TargetYaw = AccelModel.YawAngle;
        }

        /// <summary>
        /// Returns the yaw speed.
        /// </summary>
        public float YawSpeed { 
            get 
            {
                var acc = AccelModel as AdvancedSpaceModel;
                return acc != null ? acc.RotationYawSpeed : 0;
            } 
        }

        public void RollLeft()
        {
            (AccelModel as AdvancedSpaceModel).TargetRoll = -MathHelper.Pi * 150;
        }

        public void RollRight()
        {
            (AccelModel as AdvancedSpaceModel).TargetRoll = MathHelper.Pi * 150;
        }

        public void CopyRotationSpeeds(BaseAccelModel accelModel)
        {
            BaseAccelModel baseModel = AccelModel as BaseAccelModel;
            baseModel.RotationYawSpeed = accelModel.RotationYawSpeed;
            baseModel.RotationRollSpeed = accelModel.RotationRollSpeed;
            baseModel.RotationPitchSpeed = accelModel.RotationPitchSpeed;
        }
    }
}
