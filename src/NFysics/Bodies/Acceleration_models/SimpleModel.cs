using System;
using Microsoft.Xna.Framework;
using NFysics.Common;


namespace NFysics.Bodies.Acceleration_models {

    /// <summary>
    /// The SimpleModel of a body.
    /// Determines total velocity is direction*speed.
    /// </summary>
    public class SimpleModel : IAccelModel {

        #region Fields and Methods

        #region References
        #endregion References

        #region Public Fields
        #endregion Public Fields

        #region Protected Fields
        protected Vector3 speedVector;
        protected float SpeedLenght;
        #endregion Protected Fields

        #region Private Fields

        private Vector3 directionVector;
        #endregion Private Fields

        #endregion Fields and Methods

        #region Properties

        #region Public Properties

        /// <summary>Maximum speed of the body.</summary>
        public float MaxSpeed { get; set; }
        /// <summary>Maximum acceleration of the body.</summary>
        public float MaxAccel { get; set; }
        /// <summary>Maximum braking capabalities of the body.</summary>
        public float MaxDecel { get; set; }

        public virtual Vector3 Direction {
            get { return directionVector; }
            set {
                float len = value.Length();
                if (len < 1) {
                    this.directionVector = value;
                } else {
                    directionVector = value / len;
                }
            }
        }

        public virtual Matrix Orientation {
            get {
                if (!OrientationUpdated) {
                    Matrix.CreateFromYawPitchRoll(-YawAngle, PitchAngle, RollAngle, out orientation);
                    Matrix.CreateFromYawPitchRoll(-YawAngle, 0, 0, out orientationYaw);
                    OrientationUpdated = true;
                }
                return orientation;
            }
            set {
                orientation = value;
            }
        }

        public virtual Matrix OrientationYaw {
            get {
                if (!OrientationUpdated) {
                    Matrix.CreateFromYawPitchRoll(-YawAngle, PitchAngle, RollAngle, out orientation);
                    Matrix.CreateFromYawPitchRoll(-YawAngle, 0, 0, out orientationYaw);
                    OrientationUpdated = true;
                }
                return orientationYaw;
            }
            set {
                orientationYaw = value;
            }
        }
        public float YawAngle { get; set; }

        public float RollAngle { get; set; }

        public float PitchAngle { get; set; }

        public BodyLocks Locks { get; set; }


        public virtual Vector3 SpeedVector {
            get { return speedVector; }
            set {
                speedVector = value;
                SpeedLenght = speedVector.Length();
            }
        }

        public bool OrientationUpdated { get; set; }

        #endregion Public Properties
        #endregion Properties

        #region Public methods

        public void InstantTurn() {

            if (Direction == Vector3.Zero) { return; }

            YawAngle = NMath.AngleFromVector(Direction);
            OrientationUpdated = false;
        }

        public void InstantAccel() {
            SpeedVector = MaxSpeed * Direction;
        }

        /// <summary>
        /// Specifies a force that needs to be applied this frame.
        /// </summary>
        /// <param name="f"></param>
        public virtual void AddForce(Force f) {
        }

        /// <summary>
        /// Applies the forces.
        /// </summary>
        /// <param name="fTime">Time.</param>
        /// <param name="mass">Mass of the body.</param>
        /// <returns></returns>
        public virtual Vector3 ApplyForces(float fTime, float mass) {
            if (SpeedLenght < MaxSpeed) {
                SpeedVector = Direction * MaxSpeed;

                return (SpeedVector * fTime);
            } else {
                return (SpeedVector * fTime);
            }

        }


        /// <summary>
        /// Resets the acceleration model. NOTE: Does not call InitValues.
        /// </summary>
        public void Reset() {
            YawAngle = 0f;
            RollAngle = 0f;
            PitchAngle = 0f;

            SpeedVector = Vector3.Zero;
            Direction = Vector3.Zero;


            MaxAccel = 0f;
            MaxDecel = 0f;
            MaxSpeed = 0f;

            OrientationUpdated = false;
        }

        #endregion Public methods

        #region Protected methods
        #endregion Protected methods

        #region Private
        #endregion Private

        #region Others
        internal Matrix orientation = Matrix.CreateFromYawPitchRoll(0, 0, 0);

        internal Matrix orientationYaw = Matrix.CreateFromYawPitchRoll(0, 0, 0);
        #endregion Others
    }

    public class BasicAcceleration : Bodies.Acceleration_models.SimpleModel {

        public override Vector3 ApplyForces(float fTime, float mass) {
            Brake(fTime);

            Vector3 newSpeed = SpeedVector;
            newSpeed.Y = 0;
            if (SpeedLenght < MaxSpeed) {
                newSpeed += (Direction * fTime * MaxAccel);
                if (newSpeed.Length() > MaxSpeed) {
                    newSpeed.Normalize();
                    newSpeed = newSpeed * MaxSpeed;
                }
            }
            SpeedVector = newSpeed;
            return (SpeedVector * fTime);

        }

        protected virtual void Brake(float fTime) {

            Vector3 newSpeed = SpeedVector;
            newSpeed.Normalize();
            if (SpeedLenght > (MaxDecel * fTime)) {
                SpeedVector = (newSpeed) * (SpeedLenght - (MaxDecel * fTime));
            } else {
                SpeedVector = Vector3.Zero;
            }
        }


    }
}
