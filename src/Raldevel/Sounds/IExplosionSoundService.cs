/*
 * Explosion sound service that picks an int sound by intensity and returns a volume through an out
 * parameter. It also has a boss variant and gates for small explosion and hit sounds.
 */
namespace Raldevel.Sounds
{
    public interface IExplosionSoundService
    {
        int GetSoundPlayer(float explosionIntensity, out float volumeOut);
        int GetSound(float explosionIntensity, float volume, out float volumeOut);

        int GetSoundBoss(float explosionIntensity, out float volumeOut);
        bool AllowSmallExplosion();
        bool AllowHitSound();
    }
}
