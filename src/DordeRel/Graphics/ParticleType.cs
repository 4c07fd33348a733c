/*
 * Particle categories, where the trailing Count equals 4, the number of members before it.
 */
namespace DordeRel.Graphics
{
    public enum ParticleType
    {
        Additive,
        Normal,
        OnTop,
        Important,
        Count
    }
}
