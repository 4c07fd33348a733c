/*
 * Player color choices, with Default first so that it is the zero value.
 */
namespace Raldevel.Graphics
{
    public enum PlayerColor
    {
        Default, Red, Blue, WarRed, Cyan
    }
}
