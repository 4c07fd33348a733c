using DordeRel.Audio;
using DordeRel.Common;

namespace Raldevel.Sounds
{
    /// <summary>
    /// Chooses explosion sounds by the size of the explosion and keeps small explosions and hits
    /// from piling up: only a few of each may sound per update
    /// </summary>
    public class ExplosionSoundEngine : ZComponent, IExplosionSoundService
    {
        private const int smallExplosionsPerUpdate = 2;
        private const int hitSoundsPerUpdate = 3;

        /// <summary>
        /// Sounds from the smallest explosion to the biggest
        /// </summary>
        private static readonly string[] soundNames = { "explosion6", "Explosion 02", "CarExploding", "bonusexplosion" };

        private int[] sounds;
        private int smallExplosions;
        private int hitSounds;

        public ExplosionSoundEngine()
        {
            Z.Services.AddService(typeof(IExplosionSoundService), this);
        }

        public override void Initialize()
        {
            ISoundService soundService = (ISoundService)Z.Services.GetService(typeof(ISoundService));
            sounds = soundService.RegisterSounds(soundNames);
        }

        public override void Dispose()
        {
            Z.Services.RemoveService(typeof(IExplosionSoundService));
        }

        public override void Update(ZGameTime zTime)
        {
            smallExplosions = 0;
            hitSounds = 0;
        }

        /// <summary>
        /// Sound of an explosion; intensity 0..1 picks from small to big, and the bigger the louder
        /// </summary>
        public int GetSound(float explosionIntensity, float volume, out float volumeOut)
        {
            float intensity = ZMath.KeepInsideBounds(explosionIntensity, 0, 1);
            volumeOut = ZMath.KeepInsideBounds(volume * (0.5f + intensity / 2), 0, 1);
            return sounds[ZMath.KeepInsideBounds((int)(intensity * 3), 0, 2)];
        }

        /// <summary>
        /// Sound of a player's ship exploding
        /// </summary>
        public int GetSoundPlayer(float explosionIntensity, out float volumeOut)
        {
            return GetSound(explosionIntensity + 0.5f, 1, out volumeOut);
        }

        /// <summary>
        /// Sound of a boss exploding
        /// </summary>
        public int GetSoundBoss(float explosionIntensity, out float volumeOut)
        {
            volumeOut = ZMath.KeepInsideBounds(0.75f + explosionIntensity / 4, 0, 1);
            return sounds[3];
        }

        public bool AllowSmallExplosion()
        {
            return ++smallExplosions <= smallExplosionsPerUpdate;
        }

        public bool AllowHitSound()
        {
            return ++hitSounds <= hitSoundsPerUpdate;
        }
    }
}
