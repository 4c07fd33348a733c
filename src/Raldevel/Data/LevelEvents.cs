using Microsoft.Xna.Framework;

namespace Raldevel.Data
{
    /// <summary>
    /// Represents a change of the world movement in the level script.
    /// </summary>
    public class LevelEvents
    {
        /// <summary>
        /// Represents the event time: phase * 10000 + seconds from the start of the phase.
        /// </summary>
        public float Time;

        /// <summary>
        /// Represents the speed the world moves at after the transition.
        /// </summary>
        public Vector3 WorldMoveSpeed;

        /// <summary>
        /// Represents the time in seconds the transition takes.
        /// </summary>
        public float MoveTransition;

        /// <summary>
        /// Represents the forward vector of the level after the transition.
        /// </summary>
        public Vector3 ForwardVector;

        /// <summary>
        /// Represents the up vector of the level after the transition.
        /// </summary>
        public Vector3 UpVector;

        /// <summary>
        /// Represents whether the level ends at this event.
        /// </summary>
        public bool EndLevel;
    }
}
