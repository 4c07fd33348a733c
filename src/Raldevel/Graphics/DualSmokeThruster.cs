using DordeRel.Graphics;

namespace Raldevel.Graphics
{
    /// <summary>
    /// A twin thruster that leaves smoke.
    /// </summary>
    public class DualSmokeThruster : TwinThruster
    {
        public DualSmokeThruster()
        {
            ParticleType = SpecialParticleType.Smoke;
        }
    }
}
