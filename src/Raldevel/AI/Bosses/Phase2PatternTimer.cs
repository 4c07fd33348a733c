/*
 * Cycles the fourth boss's plasma launcher through sequences 8, 9 and 4 during phase 2, starting
 * in 8 as Boss04Pattern sets it. Each switch sets moveTime to -0.2, which delays the next switch
 * by 0.2 s. Entering 4 sets ReloadHaste to 2 and doubles the BlasterLast delay; returning to 8
 * sets ReloadHaste back to 1.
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
    public class Phase2PatternTimer : EndingPattern
    {
        float moveTime;
        const float switchWait = 0.2f;
        int currentSequence = 8;
        float sequence1Time;
        float sequence2Time;
        public Phase2PatternTimer(float duration) : base(duration) 
        {
            // Hold times by difficulty: difficulty 1 gives 2.7 s for sequence 4 and 6.3 s for 9,
            // difficulty 2 gives 4.5 and 6.3, difficulty 3 gives 3.6 and 4.725, and any other
            // value gives 4.05 and 3.15.
            switch (GameData.GetData.Difficulty)
            {
                case 1:
                    {
                        sequence1Time = 1f * 2.7f;
                        sequence2Time = 1.75f * 3.6f;
                        break;
                    }
                case 2:
                {
                        sequence1Time = 1f * 4.5f;
                        sequence2Time = 2f * 3.15f;
                        break;
                }
                case 3:
                {
                        sequence1Time = 3.6f;
                        sequence2Time = 0.75f * 6.3f;
                        break;
                }
                default:
                    {
                        sequence1Time = 4.05f;
                        sequence2Time = 3.15f;
                        break;
                }
            }

        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            moveTime += zTime.F;
            Boss04 bossShip = ship as Boss04;
            // Sequence 8 is held for 4 s whatever the difficulty.
            if (moveTime > 4 && currentSequence == 8)
            {
                
                bossShip.PlasmaLauncher.BlasterLast = -switchWait;
                currentSequence = 9;
                bossShip.PlasmaLauncher.Sequence = currentSequence;
                moveTime = -switchWait;

            }
            else if (moveTime > sequence2Time && currentSequence == 9)
            {
                // Sequence 9 is held for sequence2Time.
                currentSequence = 4;
                bossShip.PlasmaLauncher.Sequence = currentSequence;
                bossShip.PlasmaLauncher.BlasterLast = -switchWait * 2;
                bossShip.PlasmaLauncher.ReloadHaste = 2;
                moveTime = -switchWait;
            }
            else if (moveTime > sequence1Time && currentSequence == 4)
            {

                // Sequence 4 is held for sequence1Time.
                bossShip.PlasmaLauncher.BlasterLast = -switchWait;
                currentSequence = 8;
                bossShip.PlasmaLauncher.Sequence = currentSequence;
                bossShip.PlasmaLauncher.ReloadHaste = 1;
                moveTime = -switchWait;

            }
        }


    }
}
