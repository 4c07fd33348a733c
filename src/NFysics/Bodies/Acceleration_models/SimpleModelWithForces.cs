/*
 * Moves a body at full MaxSpeed along Direction plus one external force at a time; AddForce
 * replaces any force still in effect, and the force is dropped once Force.Apply returns true.
 */
using Microsoft.Xna.Framework;
using NFysics.Common;

namespace NFysics.Bodies.Acceleration_models
{
    class SimpleModelWithForces : SimpleModel
    {
        bool hasForce;
        Common.Force gravity;
        Vector3 PushBackSpeed;
        public override void AddForce(Force f)
        {
            gravity = f;
            hasForce = true;
        }

        public override Vector3 ApplyForces(float fTime, float mass)
        {
            if (hasForce && Common.Force.Apply(ref gravity, fTime, ref PushBackSpeed, mass))
            {
                hasForce = false;
            }

            // Any speed below MaxSpeed is snapped straight to Direction times MaxSpeed.
            if (SpeedLenght < MaxSpeed)
            {
                SpeedVector = this.Direction * MaxSpeed;
            }

            return (SpeedVector + PushBackSpeed) * fTime;
        }
    }
}
