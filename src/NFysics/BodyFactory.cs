/*
 * Builds collision bodies and swaps their movement models. CreateBody maps a BodyType to a
 * movement model, applies the roll multiplier and attaches an optional collision skin, and the
 * turret helpers turn angles into an allowed yaw arc. CopyAccelModelToCrashingAccel carries a
 * body's motion state into a ShipCrashAccelModel and installs it. SwapToAdvancedBody rebuilds a
 * body as a CollisionBodyAdvanced centred on its current world position.
 */
using System;
using Microsoft.Xna.Framework;
using NFysics.Collisions;
using NFysics.Common;
using NFysics.Bodies.Acceleration_models;

namespace NFysics
{
    /// <summary>
    /// Provides methods for creating CollisionBodyOnCoordinates objects.
    /// A preset Coordinate system is automatically applied for all collisionbodies.
    /// </summary>
    public static class BodyFactory
    {
        /// <summary>
        /// Passed to bodies created with addSpeed true and read at creation time, so each such body
        /// uses whatever value it holds then.
        /// </summary>
        public static CoordinateSystem coordinates;

        public static CollisionBodyOnCoordinates CreateTurretBody(float angleStart, float angleEnd)
        {
            return new CollisionBodyOnCoordinates(new TurretAccelModel(angleStart, angleEnd), CoordinateSystem.Identity);
        }

        public static CollisionBodyOnCoordinates CreateTurretBodyWithTargetAngle(float angleTarget, float angleMaxRotate)
        {
            // A half-range of π or more covers the whole circle, so equal start and end give an
            // unrestricted turret; target 0 with half-range π/4 gives the arc -π/4..π/4.
            if (angleMaxRotate < MathHelper.Pi)
            {
                return CreateTurretBody(angleTarget - angleMaxRotate, angleTarget + angleMaxRotate);
            }
            return CreateTurretBody(angleTarget, angleTarget);
        }

        public static CollisionBodyOnCoordinates CreateBody(BodyType bodyType, bool addSpeed, CollisionSkin collisionSkin)
        {
            CollisionBodyOnCoordinates body = CreateBody(bodyType, addSpeed, 1f);
            // Assigning the skin makes it update its transforms from the new body.
            body.CollisionSkin = collisionSkin;
            return body;
        }

        public static CollisionBodyOnCoordinates CreateBody(BodyType bodyType, bool addSpeed, float rollMultiplier, CollisionSkin collisionSkin)
        {
            CollisionBodyOnCoordinates body = CreateBody(bodyType, addSpeed, rollMultiplier);
            body.CollisionSkin = collisionSkin;
            return body;
        }

        public static CollisionBodyOnCoordinates CreateBody(BodyType bodyType, bool addSpeed, float rollMultiplier)
        {
            IAccelModel accelModel;

            switch (bodyType)
            {
                case BodyType.SpaceShipOnAPlane:
                    accelModel = new PlaneAccelModel();
                    break;
                case BodyType.WalkingNonPitch:
                    accelModel = new WalkingAccelModel();
                    break;
                case BodyType.WalkingSpaceNonPitch:
                    accelModel = new WalkingSpaceAccelModel();
                    break;
                case BodyType.RandomSpin:
                    accelModel = new RandomSpinModel();
                    break;
                case BodyType.Simple:
                    accelModel = new Bodies.Acceleration_models.SimpleModel();
                    break;
                case BodyType.SimpleWithForces:
                    accelModel = new Bodies.Acceleration_models.SimpleModelWithForces();
                    break;
                case BodyType.Basic:
                    accelModel = new Bodies.Acceleration_models.BasicAcceleration();
                    break;
                // Advanced bodies return early with a default AdvancedSpaceModel and a fresh
                // coordinate system, so rollMultiplier, addSpeed and the collision type are not
                // applied.
                case BodyType.AdvancedBody:
                    return new CollisionBodyAdvanced(null, new CoordinateSystem());
                default:
                    // An unknown type yields a body with no movement model, and its constructor
                    // then skips the default speeds.
                    accelModel = null;
                    break;
            }

            if (accelModel is BaseAccelModel)
            {
                ((accelModel as BaseAccelModel)).Rollmultiplier = rollMultiplier;
            }

            // With addSpeed the body uses the shared coordinates and KeepOnTangent, which makes
            // ApplyMove drop the tangent-space Y of its speed and position.
            if (addSpeed)
            {
                return new CollisionBodyOnCoordinates(accelModel, coordinates) { CollisionType = CollisionTypes.YAlignedRigid, KeepOnTangent =true };
            }
            return new CollisionBodyOnCoordinates(accelModel, new CoordinateSystem()) { CollisionType = CollisionTypes.YAlignedRigid };
        }

        public static CollisionBodyOnCoordinates CreateBody(BodyType bodyType, bool addSpeed)
        {
            return CreateBody(bodyType, addSpeed, 1f);
        }

        public static void CopyAccelModelToCrashingAccel(CollisionBodyOnCoordinates body, Vector3 rotationAxis, float multiplier, ShipCrashAccelModel accelModel, out IAccelModel oldModel)
        {
            // The previous model is captured before the swap so the caller can restore it.
            oldModel = body.AccelModel;
            CopyAccelModelToCrashingAccel(body, rotationAxis, multiplier, accelModel);
        }

        public static void CopyAccelModelToCrashingAccel(CollisionBodyOnCoordinates body, Vector3 rotationAxis, float multiplier, ShipCrashAccelModel accelModel)
        {
            ShipCrashAccelModel shipMoveModel = accelModel;
            shipMoveModel.Reset();

            // body.AccelModel must be a BaseAccelModel; its ExtForces list is shared rather than
            // copied, and its pending push-back is folded into the speed.
            BaseAccelModel model = (body.AccelModel as BaseAccelModel);

            shipMoveModel.ExtForces = model.ExtForces;
            shipMoveModel.OldOrientation = model.Orientation;
            shipMoveModel.orientationYaw = model.orientationYaw;

            shipMoveModel.RotationYawSpeed = model.RotationYawSpeed;
            shipMoveModel.RotationRollSpeed = model.RotationRollSpeed;
            shipMoveModel.RotationPitchSpeed = model.RotationPitchSpeed;

            shipMoveModel.YawAngle = model.YawAngle;
            shipMoveModel.RollAngle = model.RollAngle;
            shipMoveModel.PitchAngle = model.PitchAngle;

            shipMoveModel.SpeedVector = model.SpeedVector + model.PushBackSpeed;
            shipMoveModel.Direction = model.Direction;

            // Roll multiplier 1 and multiplier 2 give a tumble acceleration of 10.
            shipMoveModel.RotationAroundAccel = model.Rollmultiplier * multiplier * 5;

            // CreateFromAxisAngle needs a unit axis.
            rotationAxis.Normalize();
            shipMoveModel.RotateAround = rotationAxis;

            body.AccelModel = shipMoveModel;
        }

        public static CollisionBodyAdvanced SwapToAdvancedBody(CollisionBodyOnCoordinates body, float additionalYaw)
        {
            // The new system is centred on the body's world position, so a zero tangent position
            // keeps it in place; only rotation speeds, angles, skin, collision type and mass carry
            // over, and linear speed does not.
            CollisionBodyAdvanced body1 = new CollisionBodyAdvanced(new Bodies.Acceleration_models.AdvancedSpaceModel(), new  CoordinateSystem(
                body.Position, Vector3.Forward, Vector3.Up));
            body1.TangentPosition = Vector3.Zero;
            body1.CopyRotationSpeeds(body.AccelModel as BaseAccelModel);
            body1.AccelModel.YawAngle = body.YawAngle + additionalYaw;
            body1.AccelModel.RollAngle = body.AccelModel.RollAngle;
            body1.AccelModel.PitchAngle = body.AccelModel.PitchAngle;
            body1.CollisionSkin = body.CollisionSkin;
            body1.CollisionType = body.CollisionType;
            body1.Mass = body.Mass;
            body1.UpdatePosition();
            return body1;
        }
    }
}
