namespace Raldevel.Data
{
    /// <summary>
    /// Represents a music change in the level script.
    /// </summary>
    public class LevelSounds
    {
        /// <summary>
        /// Represents the name of the song.
        /// </summary>
        public string Music;

        /// <summary>
        /// Represents the time in seconds from the start of the level the song starts at.
        /// </summary>
        public float Time;

        /// <summary>
        /// Represents the time in seconds the song takes to fade in.
        /// </summary>
        public float TransitionTime;
    }
}
