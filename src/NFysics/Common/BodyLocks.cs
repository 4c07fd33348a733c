using System;

namespace NFysics.Common
{
    /// <summary>
    /// Restrictions on how a body moves.
    /// </summary>
    [Flags]
    public enum BodyLocks
    {
        /// <summary>Free movement.</summary>
        None = 0,
        /// <summary>Always accelerate to full speed.</summary>
        MaxSpeed = 1,
        /// <summary>Only move the way the body faces.</summary>
        AngleLock = 2,
        /// <summary>Accelerate the way the body faces while it turns.</summary>
        RotationLock = 4
    }
}
