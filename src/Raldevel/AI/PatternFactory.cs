using System.Collections.Generic;
using Raldevel.AI.Bosses;
using Raldevel.AI.Bosses.FinalBoss;
using Raldevel.Units.EnemyShips;

namespace Raldevel.AI
{
    /// <summary>
    /// Turns a ship's type and the tokens of its move pattern into AI patterns.
    /// </summary>
    public class PatternFactory : IPatternFactoryService
    {
        private bool nextCannonLeft = true;

        /// <summary>
        /// Bosses get their own pattern; other ships get hitnrun/hitncontinue (with the stop time after the
        /// token) and homing (homing:N starts homing after N seconds) from their move pattern.
        /// </summary>
        public List<ShipPattern> CreatePatterns(EnemyShip ship)
        {
            var patterns = new List<ShipPattern>();

            if (ship is Boss01)
                patterns.Add(new Boss01Pattern());
            else if (ship is Boss02)
                patterns.Add(new Boss02Pattern());
            else if (ship is Boss03)
                patterns.Add(new Boss03Pattern());
            else if (ship is Boss04)
                patterns.Add(new Boss04Pattern());
            else if (ship is FinalBossCoreArmor)
                patterns.Add(new FinalBossPattern());
            else if (ship is LaserMiniBoss)
                patterns.Add(new LaserMiniBossPattern());
            else if (ship is MiniBossCannon)
            {
                // The cannons come in pairs: the first of a pair takes the left side.
                patterns.Add(new MiniBossCannonPattern(nextCannonLeft));
                nextCannonLeft = !nextCannonLeft;
            }

            string movePattern = ship.MovePattern ?? "";
            foreach (string token in movePattern.Split(' '))
            {
                if (token.StartsWith("hitnrun") || token.StartsWith("hitncontinue"))
                    patterns.Add(new HitnRunPattern(token) { ReturnDirectionBack = token.StartsWith("hitnrun") });
                else if (token.StartsWith("homing:"))
                    patterns.Add(new LateHomingPattern(ship, token));
                else if (token == "homing")
                    patterns.Add(new HomingPattern(ship));
            }
            return patterns;
        }
    }
}
