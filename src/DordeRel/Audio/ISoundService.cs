using System.Collections.Generic;

namespace DordeRel.Audio
{
    /// <summary>
    /// Plays sound effects by the index they were registered under.
    /// </summary>
    public interface ISoundService
    {
        int RegisterSounds(string soundName);
        int[] RegisterSounds(string[] soundNames);

        /// <summary>
        /// Registers each connector's sound and stores its index in the connector.
        /// </summary>
        void RegisterSounds(ref List<SoundConnector> sounds);

        /// <summary>
        /// Registers a sound that is never dropped when too many sounds play.
        /// </summary>
        int RegisterImportantSounds(string soundName);

        void PlaySound(int index, float volume);
        void PlaySound(int index, float volume, float pan);
        void PlayImportantSound(int index, float volume);
        void PlayImportantSound(int index, float volume, float pan);

        void SetVolume(float master, float sound);
    }
}
