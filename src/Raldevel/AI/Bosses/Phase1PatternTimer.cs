/*
 * Cycles the fourth boss's plasma launcher through sequences 0, 1 and 2 during phase 1. Sequence 2
 * is held for sequence2Time, which is 1 s, or 1.25 s on difficulty 2; the other sequences are held
 * for 4 s. Each switch sets BlasterLast and moveTime to -0.2.
 */
using Raldevel.Units;
using DordeRel.Common;
using Raldevel.World;
using Raldevel.Level;
using NFysics;
using NFysics.Common;
using Microsoft.Xna.Framework;
using Raldevel.Units.EnemyShips;
using Raldevel.Story;

namespace Raldevel.AI.Bosses
{
    public class Phase1PatternTimer : EndingPattern
    {
        float moveTime;
        const float switchWait = 0.2f;
        int currentSequence = 2;
        float sequence2Time = 1f;
        public Phase1PatternTimer(float duration) : base(duration)
        {
            if (GameData.GetData.Difficulty == 2)
            {
                sequence2Time = 1.25f;
            }
        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            moveTime += zTime.F;
            Boss04 bossShip = ship as Boss04;
            // Because moveTime restarts at -0.2, later holds last 0.2 s longer, for example 4.2 s
            // for 0 and 1. currentSequence climbs back to 2 by increments, and this branch then
            // resets both it and the launcher to 0.
            if (moveTime > sequence2Time && currentSequence == 2)
            {
                bossShip.PlasmaLauncher.BlasterLast = -switchWait;
                bossShip.PlasmaLauncher.Sequence = 0;
                currentSequence = 0;
                moveTime = -switchWait;
            }
            else if (moveTime > 4)
            {
                bossShip.PlasmaLauncher.BlasterLast = -switchWait;
                bossShip.PlasmaLauncher.Sequence++;
                currentSequence++;
                moveTime = -switchWait;
            }

        }


    }
}
