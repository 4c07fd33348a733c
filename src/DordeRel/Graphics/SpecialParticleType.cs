/*
 * Named special particle effects, where the trailing Count is 14, the number of effects before it.
 */
namespace DordeRel.Graphics
{
    public enum SpecialParticleType
    {
        Smoke,
        BigSmoke,
        OldBigSmoke,
        Trail,
        Snow,
        Explosion,
        OrangeFire,
        BlueFire,
        Engine,
        BigFire,
        Rain,
        OldBigFire,
        Spark,
        SparkLine,
        Count
    }
}
