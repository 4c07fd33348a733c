namespace Raldevel.Data
{
    /// <summary>
    /// Represents one wave of attackers in the level script.
    /// </summary>
    public class LevelWaves
    {
        /// <summary>
        /// Represents the spawn time: phase * 10000 + seconds from the start of the phase.
        /// </summary>
        public float Time;

        /// <summary>
        /// Represents the angle of the spawn point in degrees (0 is the top, clockwise).
        /// </summary>
        public float SpawnAngle;

        /// <summary>
        /// Represents the movement angle of the attackers in degrees.
        /// </summary>
        public float MovementAngle;

        /// <summary>
        /// Represents the amount of attackers in the wave.
        /// </summary>
        public int AttackerAmount;

        /// <summary>
        /// Represents the ship code of the attackers.
        /// </summary>
        public string AttackerType;

        /// <summary>
        /// Represents the move pattern tokens of the attackers.
        /// </summary>
        public string AttackerPattern;

        /// <summary>
        /// Represents the time in seconds between two spawned attackers.
        /// </summary>
        public float SpawnInterval;

        /// <summary>
        /// Represents the lowest difficulty the wave is spawned on.
        /// </summary>
        public int FirstDifficulty;

        /// <summary>
        /// Represents the highest difficulty the wave is spawned on.
        /// </summary>
        public int LastDifficulty;

        /// <summary>
        /// Represents how many attackers of the phase must be gone to open the door to the next phase; 0 opens none.
        /// </summary>
        public int OpenDoor;
    }
}
