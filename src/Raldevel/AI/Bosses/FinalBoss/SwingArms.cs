/*
 * Swings the final boss's two hand turrets: they move forward at the start, hold in the middle and
 * move backward near the end. When the pattern expires it calls ReleaseHands before the base
 * expiry. With the 3.5 duration used by FinalBossPattern, hands move forward until 1.6, keep their
 * last direction until 2.7, then move back.
 */
using Microsoft.Xna.Framework;
using DordeRel.Common;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;

namespace Raldevel.AI.Bosses.FinalBoss
{
    public class SwingArms : EndingPattern
    {
        public SwingArms(float duration)
            : base(duration)
        {

        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            FinalBossCoreArmor boss = ship as FinalBossCoreArmor;
            // If duration is 2.4 or less, the forward and backward windows overlap, and the
            // forward branch wins because it is tested first.
            if (timeUsed < 1.6f)
            {
                foreach (Enemy hand in boss.HandTurrets)
                {
                    hand.Ship.MoveDirection = Vector3.Forward;
                }

            }
            else
                if (timeUsed > duration - 0.8f)
                {
                    foreach (Enemy hand in boss.HandTurrets)
                    {
                        hand.Ship.MoveDirection = Vector3.Backward;
                    }
                }
            base.UpdatePattern(zTime, ship);
        }

        public override void Expired(Raldevel.Units.Ship ship)
        {
            FinalBossCoreArmor boss = ship as FinalBossCoreArmor;
            boss.ReleaseHands();
            base.Expired(ship);
        }
    }
}
