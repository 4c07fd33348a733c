/*
 * Holds a ship's list of movement patterns and its firing rule. Each Update advances every
 * pattern, drops the ones that report HasExpired, and then decides whether to call Shoot based on
 * where the ship sits on screen. Patterns come either from a single given pattern or from the
 * pattern factory. Clear and Add let other code replace patterns at runtime, as the final boss
 * does with its turrets.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using NFysics.Common;
using DordeRel.Common;
using Raldevel.Common;
using Raldevel.Level;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;
using Raldevel.World;

namespace Raldevel.AI
{
    public class EnemyAI
    {
        List<ShipPattern> patterns;

        public bool ShootAtBottom;

        public EnemyAI(ShipPattern pattern)
        {
            patterns = new List<ShipPattern>();
            patterns.Add(pattern);
        }

        public EnemyAI(EnemyShip ship)
        {
            IPatternFactoryService patternFactoryService = (IPatternFactoryService)Z.Services.GetService(typeof(IPatternFactoryService));
            patterns = patternFactoryService.CreatePatterns(ship);
            // Reversed so that the backward loop in Update runs the patterns in the factory's
            // original order.
            patterns.Reverse();

            // Beam ships, bosses and any MovePattern containing "bottomshoot" may fire across the
            // whole screen height.
            if (ship is BeamShip || ship is BeamShip2 || ship is DualBeamShip || ship is BossShip || (ship.MovePattern != null && ship.MovePattern.Contains("bottomshoot")))
                ShootAtBottom = true;
        }

        public void Update(ZGameTime zTime, Ship ship)
        {
            if (ship.Killed)
                return;

            // Looping backward lets RemoveAt drop expired patterns without skipping the next one.
            for (int j = patterns.Count - 1; j >= 0; j--)
            {
                patterns[j].UpdatePattern(zTime, ship);
                if (patterns[j].HasExpired)
                    patterns.RemoveAt(j);
            }

            ILevelService level = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            IWorldService worldService = (IWorldService)Z.Services.GetService(typeof(IWorldService));
            Vector3 onScreenPos = level.Coordinates.AlignToPlane(ship.CollisionBody.Position);

            // A DualBeamShip calls Shoot every update, without checking Shooting, InsideBox or
            // position.
            if (ship is DualBeamShip)
            {
                ship.Shoot(zTime);
            }
            else
                if (ShootAtBottom)
                {
                    // Bottom shooters fire anywhere above BottomLeft.Z. Other ships must be 150
                    // plus their collision radius further up: with BottomLeft.Z at 300 and a
                    // radius of 20, Z must be below 130.
                    if (ship.Shooting && ship.InsideBox && onScreenPos.Z < worldService.BottomLeft.Z)
                        ship.Shoot(zTime);
                }
                else
                    if (ship.Shooting && ship.InsideBox && onScreenPos.Z < worldService.BottomLeft.Z - 150 - ship.CollisionBody.CollisionSkin.Radius)
                        ship.Shoot(zTime);

        }

        public void Clear()
        {
            patterns.Clear();
        }

        public void Add(ShipPattern pattern)
        {
            patterns.Add(pattern);
        }
    }
}
