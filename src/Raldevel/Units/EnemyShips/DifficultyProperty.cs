/*
 * Holds the hit points and main weapon that one difficulty level gives an enemy ship.
 */
using Microsoft.Xna.Framework.Content;
using Raldevel.Weapons;

namespace Raldevel.Units.EnemyShips
{
    public class DifficultyProperty
    {
        public float HitPoints { get; set; }
        public WeaponSystem mainGun;

        public DifficultyProperty(int hitPoints, WeaponSystem weapon)
        {
            HitPoints = hitPoints;
            mainGun = weapon;
        }
    }
}
