/*
 * Contract that builds a list of ShipPattern objects for an EnemyShip.
 */
using System.Collections.Generic;
using Raldevel.Units.EnemyShips;

namespace Raldevel.AI
{
    public interface IPatternFactoryService
    {
        List<ShipPattern> CreatePatterns(EnemyShip ship);
    }
}
