/*
 * Runs two independent cycles on separate timers during phase 5. The plasma launcher holds
 * sequence 6 for 2.2 s and 7 for 4 s, and the rear weapons swap between 2 and 1 every 3 s. Both
 * start from the values Boss04Pattern sets: plasma 6 and rear 1.
 */
using Raldevel.Units;
using DordeRel.Common;
using Raldevel.World;
using Raldevel.Level;
using NFysics;
using NFysics.Common;
using Microsoft.Xna.Framework;
using Raldevel.Units.EnemyShips;

namespace Raldevel.AI.Bosses
{
    public class Phase5PatternTimer : EndingPattern
    {
        float moveTime;
        int currentSequence = 6;

        float moveTime2;
        int currentSequence2 = 1;
        public Phase5PatternTimer(float duration) : base(duration) 
        {
        
        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            moveTime += zTime.F;
            moveTime2 += zTime.F;
            Boss04 bossShip = ship as Boss04;
            if (moveTime > 2.2f && currentSequence == 6)
            {
                bossShip.PlasmaLauncher.Sequence = 7;
                currentSequence = 7;
                moveTime = 0;
            }
            else if (moveTime > 4)
            {
                // This branch checks only the time, so it returns 7 to 6 after 4 s. From 6, the
                // first branch always fires earlier.
                bossShip.PlasmaLauncher.Sequence = 6;
                currentSequence = 6;
                moveTime = 0;
            }
            if (moveTime2 > 3 && currentSequence2 == 1)
            {
                bossShip.RearWeapons.Sequence = 2;
                currentSequence2 = 2;
                moveTime2 = 0;
            }
            else if (moveTime2 > 3 && currentSequence2 == 2)
            {
                bossShip.RearWeapons.Sequence = 1;
                currentSequence2 = 1;
                moveTime2 = 0;
            }


        }


    }
}
