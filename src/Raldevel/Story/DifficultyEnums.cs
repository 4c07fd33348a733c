/*
 * Difficulty levels valued 1 to 4, so the zero default matches no member.
 */
namespace Raldevel.Story
{
    public enum DifficultyEnums
    {
        Easy = 1, Normal = 2, Hard = 3, Insane = 4 
    }
}
