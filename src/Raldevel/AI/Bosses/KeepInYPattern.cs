/*
 * Latches once the ship is within 10 of Y 9300. After that, every update moves Y by a hundredth of
 * the remaining gap toward 9300. Example: from 9290, the next update gives 9290.1.
 */
using Microsoft.Xna.Framework;
using DordeRel.Common;
using System;
using Raldevel.Units;

namespace Raldevel.AI.Bosses
{
    public class KeepInYPattern : EndingPattern
    {
        private const float correctY = 9300;
        public bool catched = false;

        public KeepInYPattern(float duration) : base(duration)
        {
            
        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            if (Math.Abs(ship.Position.Y - correctY) <= 10)
            {
                catched = true;
            }
            if (catched)
            {
                float newY = ship.CollisionBody.Position.Y + (correctY - ship.CollisionBody.Position.Y) / 100;
                ship.CollisionBody.Position = new Vector3(ship.CollisionBody.Position.X, newY, ship.CollisionBody.Position.Z);
            }
            base.UpdatePattern(zTime, ship);
        }
    }
}
