/*
 * Link kinds for fonts, sprites and particles, each also in a General variant.
 */
namespace DordeRel.Graphics
{
    public enum LinkType
    {
        Font,
        Sprite,
        Particle,

        GeneralFont,
        GeneralSprite,
        GeneralParticle
    }
}
