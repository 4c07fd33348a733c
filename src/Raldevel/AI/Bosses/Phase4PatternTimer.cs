/*
 * Alternates the fourth boss's plasma launcher between sequences 4 and 5 during phase 4, starting
 * in 4 as Boss04Pattern sets it. Each switch resets moveTime to 0 and leaves BlasterLast and
 * ReloadHaste unchanged.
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
    public class Phase4PatternTimer : EndingPattern
    {
        float moveTime;
        int currentSequence = 4;
        float sequence1Time;
        float sequence2Time;
        public Phase4PatternTimer(float duration) : base(duration) 
        {
            // sequence1Time is how long 4 is held and sequence2Time how long 5 is held. For
            // example, on difficulty 1 sequence 4 lasts 2.7 s and sequence 5 lasts 6.3 s.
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
            // Each branch fires only from its matching state, so the two states alternate.
            if (moveTime > sequence2Time && currentSequence == 5)
            {
                bossShip.PlasmaLauncher.Sequence = 4;
                currentSequence = 4;
                moveTime = 0;
            }
            else if (moveTime > sequence1Time && currentSequence == 4)
            {

                bossShip.PlasmaLauncher.Sequence = 5;
                currentSequence = 5;
                moveTime = 0;

            }
        }


    }
}
