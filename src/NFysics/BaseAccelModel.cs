using System;
using System.Collections.Generic;
using NFysics.Common;
using Microsoft.Xna.Framework;

namespace NFysics {

    public abstract class BaseAccelModel : IAccelModel {

        #region Fields and Methods

        public BodyLocks Locks { get; set; }
        /// <summary>The extra forces that need to be applied this frame.</summary>
        internal List<Force> ExtForces = new List<Force>(50);

        /// <summary>The speed at which the body turns.</summary>
        internal float TurningSpeed = 10f;
        internal float Rollmultiplier = 1f;
        internal float SpeedLenght;

        /// <summary>The extra speed of the attached bodie(s)</summary>
        internal Vector3 PushBackSpeed = Vector3.Zero;

        protected Vector3 directionVector;

        protected Vector3 lastNonZeroDirection;
        protected float lastMaxSpeed;
        protected float maxSpeed;
        protected float speedModifier = 1f;
        protected Vector3 nextdirectionVector;

        /// <summary>Physics only exported.</summary>
        internal Matrix orientation = Matrix.CreateFromYawPitchRoll(0, 0, 0);
        /// <summary>Physics only exported.</summary>
        internal Matrix orientationYaw = Matrix.CreateFromYawPitchRoll(0, 0, 0);

        private bool directionYawUpdated = false;
        private float directionYawAngle;
        private Vector3 rotationVector = Vector3.Up;
        private float yawAngle = -MathHelper.PiOver2;

        internal float RotationYawSpeed;
        internal float RotationPitchSpeed;
        internal float RotationRollSpeed;

        internal float RotationAccel;
        internal float RotationDecel;

        #endregion Fields and Methods

        #region Properties

        public virtual float MaxSpeed {
            get { return maxSpeed; }
            set {
                if (value != 0 && value != maxSpeed) {
                    lastMaxSpeed = maxSpeed;
                }
                maxSpeed = value;
            }
        }

        public float MaxAccel { get; set; }

        public float MaxDecel { get; set; }

        public virtual Vector3 SpeedVector {
            get { return speedVector; }
            set {
                speedVector = value;
                SpeedLenght = speedVector.Length();
            }
        }

        public virtual Vector3 Direction {
            get { return directionVector; }
            set {
                speedModifier = System.Math.Min(value.Length(), 1f);
                if (value != Vector3.Zero) {
                    value.Normalize();
                    directionYawUpdated = false;
                }

                directionVector = value;
            }
        }

        internal virtual Vector3 RotationDirection {
            get { return rotationVector; }
            set {
                if (value != Vector3.Zero) {
                    value.Normalize();
                    rotationVector = value;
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

        protected float DirectionYawAngle {
            get {
                if (!directionYawUpdated) {
                    if (directionVector == Vector3.Zero) {
                        directionYawAngle = 0;
                    } else {
                        directionYawAngle = NMath.AngleFromVector(directionVector);
                    }
                    directionYawUpdated = true;
                }

                return directionYawAngle;
            }
        }

        public bool OrientationUpdated { get; set; }

        public float YawAngle {
            get { return yawAngle; }
            set {
                yawAngle = value;
                OrientationUpdated = false;
            }
        }

        public float RollAngle {
            get { return rollAngle; }
            set {
                rollAngle = value;
                OrientationUpdated = false;
            }
        }

        public float PitchAngle
        {
            get { return pitchAngle; }
            set
            {
                pitchAngle = value;
                OrientationUpdated = false;
            }
        }

        protected virtual float IntendedMaxSpeed {
            get { return maxSpeed * speedModifier; }
        }

        #endregion Properties

        #region Protected methods

        protected float rollAngle;
        protected Vector3 speedVector;
        protected float pitchAngle;
        #endregion Protected methods

        #region Public methods
        public virtual void InstantTurn() {
            if (directionVector == Vector3.Zero) {
                return;
            }

            float ang = DirectionYawAngle;

            YawAngle = ang;
        }

        public void InstantAccel() {
            SpeedVector = maxSpeed * directionVector;
        }

        /// <summary>
        /// Specifies a force that needs to be applied this frame.
        /// </summary>
        /// <param name="f"></param>
        public virtual void AddForce(Force f) {
            if (f.Stacking != ForceStackType.Add) {
                for (int i = 0; i < ExtForces.Count; i++) {
                    if (ExtForces[i].ForceName == f.ForceName) {
                        if (f.Stacking == ForceStackType.Ignore) {
                            return;
                        }

                        if (f.Stacking == ForceStackType.Merge) {
                            Force.MergeForce(ref f, ExtForces[i]);
                            ExtForces[i] = f;
                        }

                        if (f.Stacking == ForceStackType.Overwrite) {
                            ExtForces[i] = f;
                        }
                        return;
                    }
                }
            }
            ExtForces.Add(f);
        }

        /// <summary>
        /// Applies the forces.
        /// </summary>
        /// <param name="fTime">Time.</param>
        /// <param name="mass">Mass of the body.</param>
        /// <returns></returns>
        public virtual Vector3 ApplyForces(float fTime, float mass) {
            if (ExtForces.Count > 0) {
                for (int i = ExtForces.Count - 1; i >= 0; i--) {
                    Force f = ExtForces[i];
                    if (Force.Apply(ref f, fTime, ref PushBackSpeed, mass)) {
                        ExtForces.RemoveAt(i);
                    } else {
                        ExtForces[i] = f;
                    }
                }
            }

            if (directionVector != Vector3.Zero) {
                lastNonZeroDirection = directionVector;
            }


            return Vector3.Zero;
        }

        /// <summary>
        /// Resets the acceleration model. NOTE: Does not call InitValues.
        /// </summary>
        public virtual void Reset() {
            directionVector = Vector3.Zero;
            ExtForces.Clear();

            SpeedVector = Vector3.Zero;
            maxSpeed = 0;

            MaxDecel = 0;
            MaxAccel = 0;

            speedModifier = 0;

            yawAngle = 0;
            rollAngle = 0;
            pitchAngle = 0;

            RotationAccel = 0;

            TurningSpeed = 0;

            OrientationUpdated = false;
            directionYawUpdated = false;

            RotationYawSpeed = 0;
            RotationPitchSpeed = 0;
            RotationRollSpeed = 0;
        }

        #endregion Public methods

        #region Others

        protected BaseAccelModel() { }

        #endregion Others
    }
}
