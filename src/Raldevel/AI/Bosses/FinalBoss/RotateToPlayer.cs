/*
 * Turns a boss toward or away from the player the service picks as best, for the time span managed
 * by EndingPattern. The angle to the player is clamped into a window of Restriction radians on
 * each side of π before it is applied. With Facing false the boss turns to 180° plus that angle,
 * which puts its back toward the player. Restart rearms one instance for reuse and returns it for
 * chaining.
 */
using System;
using Microsoft.Xna.Framework;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using Raldevel.Player;
using Raldevel.Units;

namespace Raldevel.AI.Bosses.FinalBoss
{
    public class RotateToPlayer : EndingPattern
    {
        IRaldevelPlayerService playerService;
        public bool Facing;
        /// <summary>
        /// Half-width of the allowed angle window around π. The default 0.2π allows angles from
        /// 0.8π to 1.2π.
        /// </summary>
        public float Restriction = MathHelper.Pi * 0.2f;

        public RotateToPlayer(float duration)
            : base(duration)
        {
            playerService = (IRaldevelPlayerService)Z.Services.GetService(typeof(IRaldevelPlayerService));
        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            CollisionBodyOnCoordinates target = playerService.GetBestPlayerBody(ship.CollisionBody.Position, ship.MoveDirection);

            float direction = NMath.AngleFromVector(target.Position - ship.Position);

            // A player outside the window still gets a turn, but only to the nearest edge of the
            // window.
            direction = ZMath.KeepInsideBounds(direction, (MathHelper.Pi - Restriction), (MathHelper.Pi + Restriction));

            if (Facing)
                ((CollisionBodyAdvanced)ship.CollisionBody).RotateToAngle(direction);
            else
                ((CollisionBodyAdvanced)ship.CollisionBody).RotateToAngle(MathHelper.ToRadians(180) + direction);

            base.UpdatePattern(zTime, ship);
        }

        public RotateToPlayer Restart(float duration, bool facing, float restriction)
        {
            Facing = facing;
            timeUsed = 0;
            this.duration = duration;
            Restriction = restriction;
            // The player service is fetched again here as well as in the constructor.
            playerService = (IRaldevelPlayerService)Z.Services.GetService(typeof(IRaldevelPlayerService));
            return this;
        }

    }
}
