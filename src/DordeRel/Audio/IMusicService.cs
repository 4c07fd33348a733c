namespace DordeRel.Audio
{
    /// <summary>
    /// Plays the songs: one at a time, faded from one to the next.
    /// </summary>
    public interface IMusicService
    {
        void RegisterSongs(string songName);
        void RegisterSongs(ref string[] songNames);

        /// <summary>
        /// Fades to the song over the transition; an empty name fades the music out.
        /// </summary>
        void PlaySong(string songName, float transitionSeconds, bool loop);

        void KillMusic();

        /// <summary>
        /// Plays the menu song unless it already plays.
        /// </summary>
        void ResumeMenuMusic();

        void SetVolume(float master, float music);
    }
}
