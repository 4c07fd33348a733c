/*
 * Explosion variants: normal, without smoke, and boss.
 */
namespace Raldevel.Graphics
{
    public enum ExplosionType
    {
        Normal, NoSmoke, Boss
    }
}
