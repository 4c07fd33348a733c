using System;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using Microsoft.Xna.Framework;

namespace NFysics {
    public class WalkingAccelModel : BaseAccelModel {

        #region Public methods

        public override Vector3 ApplyForces(float fTime, float mass) {
            base.ApplyForces(fTime, mass);

            switch (Locks) {
                case (BodyLocks.MaxSpeed | BodyLocks.AngleLock):
                    return FullSpeedAhead(fTime, false);
                case (BodyLocks.MaxSpeed | BodyLocks.RotationLock):
                    return FullSpeedAhead(fTime, false);
                case (BodyLocks.MaxSpeed):
                    return FullSpeedAhead(fTime, true);
                case (BodyLocks.AngleLock):
                    return AngleLockedMovement(fTime);
                case (BodyLocks.RotationLock):
                    return NormalGoundMovement(fTime, true);
                default:
                    return NormalGoundMovement(fTime);

            }
        }
        #endregion Public Methods


        #region Protected methods
        protected virtual void SpecifyRotation(float fTime) {
            YawAngle = RotateAngle(fTime, YawAngle, ref RotationYawSpeed, DirectionYawAngle);
        }
        /// <summary>
        /// Rotates the specified angle and rotation speed to the target angle.
        /// </summary>
        /// <param name="fTime">The frame time.</param>
        /// <param name="angle">The angle.</param>
        /// <param name="rotationSpeed">The rotation speed.</param>
        /// <param name="targetAngle">The target angle.</param>
        /// <returns></returns>
        private float RotateAngle(float fTime, float angle, ref float rotationSpeed,
                                  float targetAngle)
        {
            float dist = NFysics.Common.NMath.AngleDistance(angle, targetAngle);

            if (System.Math.Abs(dist) < 0.5f * (RotationDecel + RotationAccel) * fTime * fTime &&
                System.Math.Abs(rotationSpeed) < RotationDecel * fTime) {
                rotationSpeed = 0;
                return targetAngle;
            }

            if (TurningSpeed == 0) {
                TurningSpeed = 0;
            }
            float brakingTime = rotationSpeed / RotationDecel;

            if (dist < 0) {
                brakingTime = ZMath.QuadraticEquationPositive(RotationDecel / 2f,
                                                              rotationSpeed, dist);
            } else {
                brakingTime = ZMath.QuadraticEquationPositive(-RotationDecel / 2f,
                                                              rotationSpeed, dist);

            }

            float newAngle = angle + (rotationSpeed / 2f * brakingTime);

            float newDist = NFysics.Common.NMath.AngleDistance(newAngle,
                                                               targetAngle);

            if (dist > 0 && newDist > 0) {
                rotationSpeed = rotationSpeed + (RotationAccel * fTime);
            } else if (dist < 0 && newDist < 0) {
                rotationSpeed = rotationSpeed - (RotationAccel * fTime);
            } else if (dist < 0 && newDist > 0) {
                rotationSpeed = rotationSpeed + (RotationDecel * fTime);
            } else if (dist > 0 && newDist < 0) {
                rotationSpeed = rotationSpeed - (RotationDecel * fTime);
            }


            rotationSpeed = ZMath.KeepInsideBounds(rotationSpeed, -TurningSpeed, TurningSpeed);


            angle = angle + (rotationSpeed * fTime);
            NMath.NormalizeRotation(ref angle);
            return angle;
        }

        protected Vector3 FullSpeedAhead(float fTime, bool rotate) {


            SpecifyRotation(fTime);

            if (!rotate) {
                nextdirectionVector = NMath.NormalVectorFromYawAngle(YawAngle);
            }

            Vector3 newDir = nextdirectionVector;
            float kozep = SpeedVector.Y;


            if (newDir != Vector3.Zero && SpeedLenght <= IntendedMaxSpeed) {
                SpeedVector += newDir * MaxAccel;
                if (SpeedLenght > IntendedMaxSpeed) {
                    SpeedVector = newDir * IntendedMaxSpeed;
                }
            } else {
                Vector3 newSpeedVec = SpeedVector;
                newSpeedVec.Normalize();
                if (SpeedLenght > (MaxDecel * fTime)) {
                    SpeedVector = newSpeedVec * (SpeedLenght - (MaxDecel * fTime));
                } else {
                    SpeedVector = Vector3.Zero;
                }
            }
            speedVector.Y = kozep;

            SpeedLenght = speedVector.Length();
            newDir = SpeedVector * fTime;

            return newDir;
        }


        protected Vector3 AngleLockedMovement(float fTime) {


            SpecifyRotation(fTime);

            nextdirectionVector = NMath.NormalVectorFromYawAngle(YawAngle);


            Vector3 newDir = nextdirectionVector;
            float kozep = SpeedVector.Y;
            SpeedVector = newDir * SpeedLenght;

            if (newDir != Vector3.Zero && SpeedLenght <= IntendedMaxSpeed) {
                SpeedVector += newDir * MaxAccel * fTime;
                if (SpeedLenght > IntendedMaxSpeed) {
                    SpeedVector = newDir * IntendedMaxSpeed;
                }
            } else {
                Vector3 newSpeedVec = SpeedVector;
                newSpeedVec.Normalize();
                if (SpeedLenght > (MaxDecel * fTime)) {
                    SpeedVector = newSpeedVec * (SpeedLenght - (MaxDecel * fTime));
                } else {
                    SpeedVector = Vector3.Zero;
                }
            }

            SpeedVector = new Vector3(SpeedVector.X, kozep, SpeedVector.Z);
            newDir = SpeedVector * fTime;

            return newDir;
        }

        protected Vector3 NormalGoundMovement(float fTime) {
            SpecifyRotation(fTime);

            nextdirectionVector = directionVector;

            return NormalGoundAcceleration(fTime);
        }

        protected Vector3 NormalGoundMovement(float fTime, bool p) {
            SpecifyRotation(fTime);
            if (p) {
                nextdirectionVector = NMath.NormalVectorFromYawAngle(YawAngle);
            }

            return NormalGoundAcceleration(fTime);
        }

        private Vector3 NormalGoundAcceleration(float fTime) {
            float kozep = SpeedVector.Y;

            SpeedVector = new Vector3(SpeedVector.X, 0, SpeedVector.Z);

            Vector3 ndv = nextdirectionVector;
            if (ndv != Vector3.Zero && IntendedMaxSpeed > 0 && SpeedLenght * 0.99999f <=
                IntendedMaxSpeed) {
                if (SpeedVector != Vector3.Zero)
                {
                    float angle = (float)NFysics.Common.NMath.VectorAngle(speedVector, ndv);
                    speedVector.Normalize();
                    if (angle > MathHelper.Pi * fTime) {
                        angle = ((angle - MathHelper.Pi * fTime) / MathHelper.Pi);

                        if (SpeedLenght > (IntendedMaxSpeed * (1f - angle))) {

                            SpeedVector = (speedVector) * (SpeedLenght - MaxDecel *
                                fTime);
                        } else {
                            SpeedVector = (speedVector) * (SpeedLenght - angle * MaxDecel * fTime) + ndv * (1f - angle) * MaxAccel * fTime;
                        }
                    } else {


                        SpeedVector = ndv * SpeedLenght;
                        ndv = ndv * MaxAccel * fTime;
                        this.SpeedVector = this.SpeedVector + ndv;
                    }

                    if (SpeedLenght > IntendedMaxSpeed) {
                        speedVector.Normalize();
                        speedVector = speedVector * IntendedMaxSpeed;
                    }
                } else {
                    ndv = ndv * MaxAccel * fTime;
                    this.SpeedVector = this.SpeedVector + ndv;
                    if (SpeedLenght > IntendedMaxSpeed) {
                        speedVector.Normalize();
                        speedVector = speedVector * IntendedMaxSpeed;
                    }
                }
            } else {
                Vector3 newSpeedVec = SpeedVector;
                newSpeedVec.Normalize();
                if (SpeedLenght > (MaxDecel * fTime)) {
                    speedVector = (newSpeedVec) * (SpeedLenght - (MaxDecel * fTime));
                } else {
                    speedVector = Vector3.Zero;
                }
            }
            SpeedVector = new Vector3(SpeedVector.X, kozep, SpeedVector.Z);
            ndv.X = SpeedVector.X * fTime;
            ndv.Y = SpeedVector.Y * fTime;
            ndv.Z = SpeedVector.Z * fTime;
            return ndv;
        }
        #endregion Protected methods

        #region Others
        #endregion  Others
    }
}
