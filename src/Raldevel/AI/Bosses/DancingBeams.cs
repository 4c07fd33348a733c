/*
 * Switches off the boss's beams in a rotating cycle. The game clock divided by ShutNextTime, taken
 * modulo 6, gives the current step. At each new step, MultMod evenly spaced beams out of six are
 * deactivated for ShutTime. Restart resets the pattern and returns the same instance.
 */
using Microsoft.Xna.Framework;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;

namespace Raldevel.AI.Bosses
{
    public class DancingBeams : EndingPattern
    {
        public float ShutNextTime = 3.0f;
        public float ShutTime = 3.0f;
        public int MultMod = 3;
        private int currentIndex;
        private bool left;

        public DancingBeams(float duration, bool left): base(duration)
        {
            this.left = left;
        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            if (timeUsed == 0)
            {
                ShutDown(zTime, ship);
            }
            base.UpdatePattern(zTime, ship);
            // With the flag false, the index follows the step, 0 to 5. With it true, the index is
            // 6 minus the step, which the modulo in ShutDown turns into 0, 5, 4, 3, 2, 1.
            if (!left && currentIndex != (int)((zTime.TotalF / ShutNextTime) % 6))
            {
                ShutDown(zTime, ship);
            }
            else if (left && currentIndex != 6 - (int)((zTime.TotalF / ShutNextTime) % 6))
            {
                ShutDown(zTime, ship);
            }
        }

        private void ShutDown(ZGameTime zTime, Ship ship)
        {
             if (!left)
            {
                currentIndex = (int)((zTime.TotalF / ShutNextTime) % 6);
            }
            else
            {
                currentIndex = 6 - (int)((zTime.TotalF / ShutNextTime) % 6);
            }
            // i * 6 / MultMod spaces the shut beams evenly. Example: MultMod 3 at index 5 shuts
            // beams 5, 1 and 3.
            for (int i = 0; i < MultMod; i++)
            {
                (ship as Boss03).DeactivateBeam((currentIndex + (i * 6 / MultMod)) % 6, ShutTime);
            }
        }

        public ShipPattern Restart(float duration, bool left, float shutTime, float shutNextTime, int multMod)
        {
            timeUsed = 0;
            this.duration = duration;
            this.left = left;
            ShutTime = shutTime;
            ShutNextTime = shutNextTime;
            MultMod = multMod;
            currentIndex = 0;
            return this;
        }
    }
}
