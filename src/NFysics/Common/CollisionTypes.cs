using System;

namespace NFysics.Common
{
    /// <summary>
    /// How a body takes part in collisions. Detection needs the Virtual bit on both bodies,
    /// pushing the bodies apart needs YAlignedRigid on both.
    /// </summary>
    [Flags]
    public enum CollisionTypes
    {
        /// <summary>Collides with nothing.</summary>
        None = 0,
        /// <summary>Collisions are detected and reported, but the bodies are not pushed.</summary>
        Virtual = 1,
        /// <summary>Collisions are detected, reported and the bodies pushed apart.</summary>
        YAlignedRigid = Virtual | 2,
        /// <summary>A solid wall.</summary>
        Solid = 4
    }
}
