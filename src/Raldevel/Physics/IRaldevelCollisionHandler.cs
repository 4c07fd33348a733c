/*
 * Collision handler call that gives a player ship the bonus of a bonus star.
 */
namespace Raldevel.Physics
{
    public interface IRaldevelCollisionHandler
    {
        void GiveBonus(Raldevel.Player.PlayerShip playerShip, Raldevel.Units.EnemyBase.BonusStar bonusStar);
    }
}
