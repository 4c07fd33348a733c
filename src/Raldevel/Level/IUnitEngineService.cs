/*
 * Unit engine contract for adding enemies and bullets, registering ships, removing their
 * registrations, and listing enemies.
 */
using Raldevel.Units;
using System.Collections.Generic;
using DordeRel.Common;

namespace Raldevel.Level
{
    public interface IUnitEngineService
    {
        void AddEnemy(Enemy enemy);
        void RegisterShip(Ship ship);
        void RemoveRegisters(Ship ship);

        List<IZUpdateableExpiring> Enemies { get;}

        void AddBullet(IZUpdateableExpiring particle);
    }
}
