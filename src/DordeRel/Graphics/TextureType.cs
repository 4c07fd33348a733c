/*
 * Three texture categories: sprite, particle and bullet.
 */
namespace DordeRel.Graphics
{
    public enum TextureType
    {
        Sprite, Particle, Bullet
    }
}
