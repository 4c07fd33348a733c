namespace Raldevel.Story
{
    /// <summary>
    /// Values of GameData.Difficulty.
    /// </summary>
    public static class GameDifficulty
    {
        public const int MEDIUM = 2;
        public const int HARD = 3;
    }
}
