using System;

namespace DordeRel.Graphics.Particles
{
    /// <summary>
    /// Arguments of a particle event
    /// </summary>
    public class ParticlesEventArgs : EventArgs
    {
    }
}
