using Microsoft.Xna.Framework;
using NFysics.Common;

namespace NFysics
{
    /// <summary>
    /// Moves and turns a body: each frame it turns the body's direction, speeds and forces into a displacement.
    /// </summary>
    public interface IAccelModel
    {
        /// <summary>Restrictions on the movement.</summary>
        BodyLocks Locks { get; set; }

        /// <summary>Maximum speed.</summary>
        float MaxSpeed { get; set; }

        /// <summary>Maximum acceleration.</summary>
        float MaxAccel { get; set; }

        /// <summary>Maximum deceleration.</summary>
        float MaxDecel { get; set; }

        /// <summary>The direction the body wants to move.</summary>
        Vector3 Direction { get; set; }

        /// <summary>The current speed in the body's tangent space.</summary>
        Vector3 SpeedVector { get; set; }

        /// <summary>Orientation from yaw, pitch and roll.</summary>
        Matrix Orientation { get; }

        /// <summary>Orientation from yaw only.</summary>
        Matrix OrientationYaw { get; }

        /// <summary>False while the orientation matrices are out of date.</summary>
        bool OrientationUpdated { get; }

        /// <summary>Yaw angle.</summary>
        float YawAngle { get; set; }

        /// <summary>Roll angle.</summary>
        float RollAngle { get; set; }

        /// <summary>Pitch angle.</summary>
        float PitchAngle { get; set; }

        /// <summary>Turns to face Direction at once.</summary>
        void InstantTurn();

        /// <summary>Moves at full speed in Direction at once.</summary>
        void InstantAccel();

        /// <summary>Adds an external force.</summary>
        void AddForce(Force f);

        /// <summary>Advances the model by fTime seconds and returns the displacement in tangent space.</summary>
        Vector3 ApplyForces(float fTime, float mass);

        /// <summary>Stops the body and clears its speeds, angles and forces.</summary>
        void Reset();
    }
}
