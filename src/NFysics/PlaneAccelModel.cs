using System;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using Microsoft.Xna.Framework;

namespace NFysics {
    public class PlaneAccelModel : BaseAccelModel {

        #region Public Methods

        public override Vector3 ApplyForces(float fTime, float mass) {
            AirBrake(fTime, ref PushBackSpeed);

            base.ApplyForces(fTime, mass);

            YawAngle = 0;
            if (maxSpeed == 0) {
                RollAngle = (1f - fTime * 10f) * RollAngle + fTime * 10f * (-SpeedVector.X / lastMaxSpeed) * Rollmultiplier;
                pitchAngle = (1f - fTime * 10f) * pitchAngle + fTime * ((SpeedVector.Z) / lastMaxSpeed) * Rollmultiplier;
            }

            else {
                RollAngle = (1f - fTime * 10f) * RollAngle + fTime * 10f * (-SpeedVector.X / maxSpeed) * Rollmultiplier;
                pitchAngle = (1f - fTime * 10f) * pitchAngle + fTime * ((SpeedVector.Z) / maxSpeed) * Rollmultiplier;
            }



            nextdirectionVector = directionVector;
            return NormalMovement(fTime) + PushBackSpeed * fTime;
        }

        #endregion Public Methods

        #region Private methods

        private Vector3 NormalMovement(float fTime) {
            float yValue = SpeedVector.Y;

            SpeedVector = new Vector3(SpeedVector.X, 0, SpeedVector.Z);

            Vector3 posdif;

            Vector3 ndv = nextdirectionVector;

            Vector3 v3 = SpeedVector;
            v3.Normalize();
            if (SpeedLenght > (MaxDecel * fTime)) {
                SpeedVector = (v3) * (SpeedLenght - (MaxDecel * fTime));
            } else {
                SpeedVector = Vector3.Zero;

            }
            if (ndv != Vector3.Zero && SpeedLenght * 0.99999f <= IntendedMaxSpeed) {
                ndv = ndv * MaxAccel * fTime;
                this.SpeedVector = this.SpeedVector + ndv;
                if (SpeedLenght > IntendedMaxSpeed * 0.99999f) {
                    posdif = SpeedVector;
                    posdif.Normalize();
                    SpeedVector = posdif * IntendedMaxSpeed;
                }
            }

            SpeedVector = new Vector3(SpeedVector.X, yValue, SpeedVector.Z);
            posdif = SpeedVector * fTime;
            return posdif;
        }
        #endregion

        #region Protected methods

        protected void Brake(float fTime) {
            float brakeMag;
            if (maxSpeed == 0) {
                brakeMag = MaxDecel * ((SpeedLenght / lastMaxSpeed) * 0.9f + 0.1f);
            } else {
                brakeMag = MaxDecel * ((SpeedLenght / maxSpeed) * 0.9f + 0.1f);
            }

            if (SpeedLenght > (brakeMag * fTime)) {
                speedVector.Normalize();

                SpeedVector = (speedVector) * (SpeedLenght - (brakeMag * fTime));
            } else {
                SpeedVector = Vector3.Zero;
            }
        }

        protected void AirBrake(float fTime, ref Vector3 speed) {

            float micspeed = speed.Length();
            float brakeMag;
            if (maxSpeed == 0) {
                brakeMag = 5000f * ((micspeed / lastMaxSpeed) * 0.95f + 0.05f);
            } else {
                brakeMag = 5000f * ((micspeed / maxSpeed) * 0.95f + 0.05f);
            }

            Vector3 newSpeed = speed;
            if (micspeed > (brakeMag * fTime)) {
                newSpeed.Normalize();
                speed = (newSpeed) * (micspeed - (brakeMag * fTime));
            } else {
                speed = Vector3.Zero;
            }
        }


        #endregion Protected methods
    }
}
