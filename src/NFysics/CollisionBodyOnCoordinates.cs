using System;
using Microsoft.Xna.Framework;
using NFysics.Collisions;
using NFysics.Common;
using System.Collections.Generic;
using DordeRel.Common;
using NFysics.Bodies.Acceleration_models;

namespace NFysics
{
    /// <summary>
    /// Provides a very powerful class for collisionbodies with all relevant functions.
    /// Contents a CollisionSkin and a generic AccelModel.
    /// </summary>
    public class CollisionBodyOnCoordinates : BaseBody
    {
        #region Collision Skin

        /// <summary>
        /// Sets up the CollisionSkin of the Object.
        /// </summary>
        public CollisionSkin CollisionSkin
        {
            get
            {
                return collisionSkin;
            }
            set
            {
                collisionSkin = value;
                // Requires a non-null skin. Transforms are refreshed at once to the body's current
                // state.
                collisionSkin.UpdateTransforms(this);
            }
        }

        #endregion

        /// <summary>
        /// The current AccelModel that handles the movement of the object.
        /// </summary>
        public IAccelModel AccelModel;
        /// <summary>
        /// Same model seen as BaseAccelModel, or null when it is not one. Only the constructor sets
        /// it, so later assignments to AccelModel do not update it.
        /// </summary>
        public BaseAccelModel BaseAccelModel;

        /// <summary>
        /// The last position of the object in world space.
        /// </summary>
        public Vector3 LastPosition { get; set; }

        internal Vector3 NextVector;
        public Vector3 PredictVector;
        internal Vector3 SafeVector;

        /// <summary>
        /// Marks orientation and orientationYaw as cached. ApplyForces, InstantTurn and Reset clear
        /// it.
        /// </summary>
        protected bool orientationUpdated;
        protected Matrix orientation;
        protected Matrix orientationYaw;

        /// <summary>
        /// The AddSpeed displacement is kept apart from PredictVector so the plane conversions can
        /// add it and strip it again.
        /// </summary>
        protected Vector3 addedPredictVector;

        protected List<int> ignoreList = new List<int>();

        NFysics.Common.CollisionTypes collisionType;

        NFysics.Collisions.CollisionSkin collisionSkin;
        protected Common.CoordinateSystem coordinates;

        /// <summary>
        /// tangentPosition and realWorldPosition are kept in step through coordinates. Each setter
        /// updates the other.
        /// </summary>
        Vector3 tangentPosition;
        Vector3 realWorldPosition;
        public bool KeepOnTangent;

        public Vector3 PositionOnPlane;
        public Vector3 PredictOnWorld;
        public int Owner { get; set; }

        /// <summary>
        /// Constructor for CollisionBodyOnCoordinate class.
        /// </summary>
        /// <param name="accelModel">Acceleration model for body movement</param>
        /// <param name="coordinateSystem">Sets the coordinate system of the body. Use BodyFactory.coordinates for returning collisionbody that follows w.r.t. the objects global position</param>
        public CollisionBodyOnCoordinates(IAccelModel accelModel, CoordinateSystem coordinateSystem)
        {
            AccelModel = accelModel;
            BaseAccelModel = accelModel as BaseAccelModel;
            if (AccelModel != null)
            {
                // Default limits are 50/500/500. The SetSpeeds override also fixes the rotation
                // values.
                SetSpeeds(50, 500, 500);
            }
            // realWorldPosition is still zero here, so the setter derives the tangent position of
            // the world origin and maps it back.
            Coordinates = coordinateSystem;
            Owner = -1;
        }

        /// <summary>
        /// Radius of the objects collision skin. Note that this should be same as the largest collisionskin used for sphere encapsulating bodies.
        /// </summary>
        public override float Radius
        {
            get
            {
                // Without a skin a tiny radius is reported. The setter is ignored because the
                // radius comes from the skin.
                if (CollisionSkin == null)
                    return 0.001f;

                return CollisionSkin.Radius;
            }
            set
            {

            }
        }

        /// <summary>
        /// Radius squared for faster checks in collision detection.
        /// </summary>
        public override float RSquared
        {
            get
            {
                // Unlike Radius this has no null check, so a skin is required.
                return CollisionSkin.RSquared;
            }
        }

        /// <summary>
        /// Axis locks for the object. Used to restrict the movement of the object.
        /// </summary>
        public BodyLocks Lock
        {
            get
            {
                return AccelModel.Locks;
            }
            set
            {
                AccelModel.Locks = value;
            }
        }

        /// <summary>
        /// Returns the yaw angle of the body.
        /// </summary>
        public float YawAngle
        {
            get
            {
                return AccelModel.YawAngle;
            }
        }

        /// <summary>
        /// The maximum speed the object is allowed to travel.
        /// </summary>
        public float MaxSpeed
        {
            get
            {
                return AccelModel.MaxSpeed;
            }
            set
            {
                AccelModel.MaxSpeed = value;
            }
        }


        public override Vector3 Direction
        {
            get
            {
                return AccelModel.Direction;
            }
            set
            {
                AccelModel.Direction = value;
            }
        }

        /// <summary>
        /// Returns the type of the collisionbody.
        /// </summary>
        public CollisionTypes CollisionType
        {
            get
            {
                return collisionType;
            }
            set
            {
                collisionType = value;
            }
        }

        /// <summary>
        /// Position of the object in tangent (relative) space.
        /// </summary>
        public Vector3 TangentPosition
        {
            get
            {
                return tangentPosition;
            }
            set
            {
                tangentPosition = value;
                UpdatePosition();
            }
        }

        /// <summary>
        /// The coordinate system the object uses to position itself at a global position.
        /// </summary>
        public CoordinateSystem Coordinates
        {
            get
            {
                return coordinates;
            }
            set
            {
                coordinates = value;
                coordinates.AlignToPlane(ref realWorldPosition, out tangentPosition);
                UpdatePosition();
            }
        }

        /// <summary>
        /// World Position of the object.
        /// </summary>
        public override Vector3 Position
        {
            get
            {
                return realWorldPosition;
            }
            set
            {
                realWorldPosition = value;
                coordinates.AlignToPlane(ref value, out tangentPosition);
            }
        }

        /// <summary>
        /// Current oriantation of the object w.r.t. global position. This orientation only shows the directions the object will face.
        /// </summary>
        public override Matrix Orientation
        {
            get
            {
                // Both matrices are rebuilt together on first read and cached until
                // orientationUpdated is cleared.
                if (!orientationUpdated)
                {
                    Matrix TangentOrientation = AccelModel.OrientationYaw;
                    Coordinates.RevertToWorld(ref TangentOrientation, out orientationYaw);

                    TangentOrientation = AccelModel.Orientation;
                    Coordinates.RevertToWorld(ref TangentOrientation, out orientation);
                    orientationUpdated = true;
                }
                return orientation;
            }
        }

        public Matrix OrientationYaw
        {
            get
            {
                if (!orientationUpdated)
                {
                    Matrix TangentOrientation = AccelModel.OrientationYaw;
                    Coordinates.RevertToWorld(ref TangentOrientation, out orientationYaw);

                    TangentOrientation = AccelModel.Orientation;
                    Coordinates.RevertToWorld(ref TangentOrientation, out orientation);
                    orientationUpdated = true;
                }
                return orientationYaw;
            }
        }

        /// <summary>
        /// Returns original orientation of the object
        /// </summary>
        public Matrix OriginalOrientationYaw { get { return this.AccelModel.OrientationYaw; } }

        /// <summary>
        /// Descibris Absolute movement of the object.
        /// </summary>
        public override Vector3 SpeedVector
        {
            get
            {
                // The getter returns world-rotated model speed plus AddSpeed, while the setter
                // writes raw model speed. Reading a value and writing it back is therefore not a
                // round trip.
                return Coordinates.RotateToWorld(AccelModel.SpeedVector + AddSpeed);
            }
            set
            {
                AccelModel.SpeedVector = value;
            }
        }

        public Vector3 TangentSpeed
        {
            get
            {
                return AccelModel.SpeedVector + AddSpeed;
            }
        }

        /// <summary>
        /// Additional world aligned movement of the ojbect. Used for translation of the object. 
        /// The speed will disapear the next frame automatically, so there is no need to rest variable to zero.
        /// </summary>
        public Vector3 AddSpeed { get; set; }

        /// <summary>
        /// These four forward to BaseAccelModel and need it to be non-null.
        /// </summary>
        public float Rollmultiplier { get { return BaseAccelModel.Rollmultiplier; } set { BaseAccelModel.Rollmultiplier = value; } }
        public float TurningSpeed { get { return BaseAccelModel.TurningSpeed; } set { BaseAccelModel.TurningSpeed = value; } }
        public float RotationAccel { get { return BaseAccelModel.RotationAccel; } set { BaseAccelModel.RotationAccel = value; } }
        public float RotationDecel { get { return BaseAccelModel.RotationDecel; } set { BaseAccelModel.RotationDecel = value; } }

        /// <summary>
        /// Adds any body to be checked for in the CheckIgnore (don't find collision with the object)
        /// </summary>
        /// <param name="body"></param>
        public void AddToIgnore(int body) { ignoreList.Add(body); }

        /// <summary>
        /// Clears the collision ignore list.
        /// </summary>
        public void ClearIgnore() { ignoreList.Clear(); }

        /// <summary>
        /// Immediately stops the object and sets the accel model to always stay still.
        /// </summary>
        /// <param name="accelModel"></param>
        public void InsertStandStillAccelModel(BaseAccelModel accelModel)
        {
            // The new model is zeroed before it takes over. BaseAccelModel still refers to the
            // previous model.
            accelModel.SpeedVector = Vector3.Zero;
            accelModel.Direction = Vector3.Zero;
            accelModel.ExtForces = new List<Force>();
            AccelModel = accelModel;
        }

        /// <summary>
        /// Checks if the object is to be ignored from a collision check (used if ignore model is set).
        /// </summary>
        internal bool CheckIgnore(int body)
        {
            // Linear scan, so duplicate entries are harmless.
            if (ignoreList.Count > 0)
            {
                foreach (var b in ignoreList)
                {
                    if (body == b)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Turn the object to face Direction instantly
        /// </summary>
        public virtual void InstantTurn()
        {
            // Clear the cache first so the next read picks up the new heading.
            orientationUpdated = false;
            AccelModel.InstantTurn();
        }

        /// <summary>
        /// Moves the object in Direction instantly
        /// </summary>
        public virtual void InstantAccel() { AccelModel.InstantAccel(); }

        /// <summary>
        /// Sets the speeds of the object w.r.t. distance and radius of turning.
        /// </summary>
        public void SetSpeeds(SpeedData data)
        {
            AccelModel.MaxSpeed = data.MaxSpeed;
            AccelModel.MaxAccel = data.Accel;
            AccelModel.MaxDecel = data.Decel;

            // Rotation limits apply only when the model is a BaseAccelModel.
            if (BaseAccelModel != null)
            {
                BaseAccelModel.RotationAccel = data.RotationAccel;
                BaseAccelModel.RotationDecel = data.RotationDecel;
                BaseAccelModel.TurningSpeed = data.MaxRotationSpeed;
            }            
        }

        /// <summary>
        /// Sets rotating and acceleration attributes for the CollisionBody.
        /// </summary>
        public override void SetSpeeds(float maxSpeed, float maxAccel, float maxDecel)
        {
            AccelModel.MaxSpeed = maxSpeed;
            AccelModel.MaxAccel = maxAccel;
            AccelModel.MaxDecel = maxDecel;

            if (BaseAccelModel != null)
            {
                // Rotation values are fixed here, independent of the arguments.
                BaseAccelModel.RotationAccel = 10;
                BaseAccelModel.RotationDecel = 10;

                BaseAccelModel.TurningSpeed = 5;
            }
        }

        public void AddForce(Force f)
        {
            AccelModel.AddForce(f);
        }

        public void UpdateFromPlanePredict(CoordinateSystem planeCoordinates)
        {
            // Inverse of UpdatePlanePosition. It converts the possibly adjusted world prediction
            // back to tangent space and strips the AddSpeed part out again.
            PredictVector = Coordinates.RotateToPlane(PredictOnWorld) - addedPredictVector;

            UpdateCollisionSkin();
        }

        public void UpdatePlanePosition(CoordinateSystem planeCoordinates)
        {
            // Projects the world position onto another plane. The world prediction includes the
            // AddSpeed displacement.
            PositionOnPlane = planeCoordinates.AlignToPlane(realWorldPosition);
            PredictOnWorld = Coordinates.RotateToWorld(PredictVector + addedPredictVector);

            UpdateCollisionSkin();
        }

        private void UpdateCollisionSkin()
        {
            if (CollisionSkin != null)
            {
                CollisionSkin.UpdateTransforms(this);
            }
        }

        public void UpdatedCoordinates()
        {
            // Round trip world → tangent → world, so both positions match the current coordinate
            // system again.
            coordinates.AlignToPlane(ref realWorldPosition, out tangentPosition);
            Coordinates.RevertToWorld(ref tangentPosition, out realWorldPosition);
        }

        public void UpdatePosition()
        {
            Coordinates.RevertToWorld(ref tangentPosition, out realWorldPosition);
        }

        /// <summary>
        /// Object acceleration and speed forces are applied here.
        /// </summary>
        /// <param name="fTime">Elapsed Time</param>
        public virtual void ApplyForces(float fTime)
        {
            // Recorded before any movement this frame.
            LastPosition = Position;

            // Tangent-space displacement for this frame.
            PredictVector = AccelModel.ApplyForces(fTime, this.Mass);

            // The cache is invalidated when the model reports a change or the coordinates moved.
            // Changed is consumed here.
            if (!AccelModel.OrientationUpdated || coordinates.Changed)
            {
                coordinates.Changed = false;
                orientationUpdated = false;
            }

            // ApplyMove does not add this part; only the plane conversions use it.
            addedPredictVector = (AddSpeed) * fTime;
        }
        
        /// <summary>
        /// Moves the object w.r.t. to ApplyForces
        /// </summary>
        public void ApplyMove()
        {
            // The old Y of position and speed is dropped, then the full PredictVector is added.
            // The TangentPosition setter updates the world position.
            if (KeepOnTangent)
            {
                AccelModel.SpeedVector = new Vector3(AccelModel.SpeedVector.X, 0, AccelModel.SpeedVector.Z);
                TangentPosition = new Vector3(TangentPosition.X, 0, TangentPosition.Z) + PredictVector;
                return;
            }

            TangentPosition = TangentPosition + PredictVector;
        }

        /// <summary>
        /// Resets the object. Removing speed and considers the object to not be rotating.
        /// </summary>
        public void Reset()
        {
            // Also invalidates the orientation cache.
            orientationUpdated = false;
            AccelModel.Reset();
        }

        /// <summary>
        /// Stops the object from rotating.
        /// </summary>
        public void StopRotate()
        {
            // Setting the target to the current heading ends the turn. RotationDecel then stays at
            // 10000 until SetSpeeds runs.
            AccelModel.Direction = NMath.NormalVectorFromYawAngle(AccelModel.YawAngle);
            if (BaseAccelModel != null)
                BaseAccelModel.RotationDecel = 10000;
        }
    }
}
