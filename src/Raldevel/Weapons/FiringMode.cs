/*
 * Firing directions: front, sides, behind, and enemy.
 */
namespace Raldevel.Weapons
{
    public enum FiringMode { front, sides, behind, enemy}
}
