/*
 * Firework kinds; Normal is the only member.
 */
namespace Saviors.Saviors.Graphics.Fireworks
{
    public enum FireWorksType
    {
        Normal
    }
}
