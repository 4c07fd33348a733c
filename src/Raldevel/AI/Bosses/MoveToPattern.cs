/*
 * Moves a ship toward a target for a set time. By default the target is an offset from the level's
 * current position, so it follows the scrolling level. With AbsolutePosition set, the target is
 * aligned to the plane as given. Restart rearms a shared instance, as FinalBossPattern does, and
 * returns it for chaining.
 */
using Microsoft.Xna.Framework;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using Raldevel.Level;
using Raldevel.Units;

namespace Raldevel.AI.Bosses
{
    public class MoveToPattern : EndingPattern
    {
        Vector3 targetPosition;
        /// <summary>
        /// Left false by the constructor and by the two-argument Restart, so a reused instance
        /// never keeps an earlier absolute flag.
        /// </summary>
        public bool AbsolutePosition;

        public MoveToPattern(float duration, Vector3 OnScreenPosition)
            : base(duration)
        {
            targetPosition = OnScreenPosition;

        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            base.UpdatePattern(zTime, ship);
            if (AbsolutePosition)
                ((CollisionBodyAdvanced)ship.CollisionBody).MoveTo(ship.CollisionBody.Coordinates.AlignToPlane(targetPosition));
            else
            {
                // Relative mode: the offset is added to the plane-aligned level position on every
                // update, so the target moves with the level.
                ILevelService level = (ILevelService)Z.Services.GetService(typeof(ILevelService));
                ((CollisionBodyAdvanced)ship.CollisionBody).MoveTo(ship.CollisionBody.Coordinates.AlignToPlane(level.CurrentPosition) + targetPosition);
            }
        }

        public MoveToPattern Restart(float duration, Vector3 onScreenPosition)
        {
            timeUsed = 0;
            this.duration = duration;
            targetPosition = onScreenPosition;
            AbsolutePosition = false;
            return this;
        }

        public MoveToPattern Restart(float duration, Vector3 onScreenPosition,bool absPos)
        {
            timeUsed = 0;
            this.duration = duration;
            targetPosition = onScreenPosition;
            AbsolutePosition = absPos;
            return this;
        }
    }
}
