namespace Raldevel.Units
{
    /// <summary>
    /// Bonus types of bonus stars besides their point values (1, 5, 25; -1 is a life).
    /// </summary>
    public static class BonusType
    {
        /// <summary>
        /// A star waiting in the pool to be launched.
        /// </summary>
        public const int Launcher = 0;
    }
}
