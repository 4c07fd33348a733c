
/*
 * Factory that builds an Enemy from a ship code, a pattern, an angle, a difficulty and a level
 * service.
 */
namespace Raldevel.Units
{
    public interface IEnemyFactoryService
    {
        Enemy CreateEnemy(string shipCode, string shipPattern, float movementAngle, int difficulty, Raldevel.Level.ILevelService levelService);
    }
}
