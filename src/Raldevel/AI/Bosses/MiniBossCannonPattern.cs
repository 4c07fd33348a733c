/*
 * Moves a cannon mini-boss, one per side, to a random spot near the top corner of its side. Each
 * SelectMove adds a fresh MoveToPattern. The left ship aims for X from -255 to -195 over 7, and
 * the right ship for X from 195 to 255 over 5. An empty trigger list gives BossBase no phase
 * conditions.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DordeRel.Common;
using Raldevel.Units;

namespace Raldevel.AI.Bosses
{
    public class MiniBossCannonPattern : BossBase
    {
        readonly Vector3 topLeft = new Vector3(-275, 0, -230);
        readonly Vector3 topRight = new Vector3(275, 0, -230);
        readonly bool left;
        public MiniBossCannonPattern(bool left)
        {
            this.left = left;
        }

        protected override void SelectMove(Ship ship)
        {
            if (left)
            {
                activePatterns.Add(new MoveToPattern(7, topLeft + new Vector3(ZRnd.I.NextFloatBetween(20, 80), 0, 0)));
            }
            else
                activePatterns.Add(new MoveToPattern(5, topRight + new Vector3(ZRnd.I.NextFloatBetween(-80, -20), 0, 0)));
        }

        protected override System.Collections.Generic.List<PhaseTrigger> SetTriggers()
        {
            return new List<PhaseTrigger>();
        }
    }
}
