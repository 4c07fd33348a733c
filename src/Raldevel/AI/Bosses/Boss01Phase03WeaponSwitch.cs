/*
 * Phase-three behaviour for the first boss. Each update turns the boss toward the closest player
 * and keeps the main gun on. It alternates between the boss cannon and the hand turrets over a
 * cycle of 6 - reduction. On each switch back to the cannon it picks a new reduction, resets the
 * cycle clock and toggles the main gun between sequences 1 and 2.
 */
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using Raldevel.AI.Bosses;
using Raldevel.Player;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;

namespace Raldevel.AI.Bosses
{
  internal class Boss01Phase03WeaponSwitch : EndingPattern
  {
    int lastWeaponIndex = 0;
    float innerPhaseTime = 0f;
    IRaldevelPlayerService playerService;
    float reduction = 1.5f;

    public Boss01Phase03WeaponSwitch(float duration)
      : base(duration)
    {
      playerService = (IRaldevelPlayerService)Z.Services.GetService(typeof(IRaldevelPlayerService));
    }

    public override void UpdatePattern(ZGameTime zTime, Ship ship)
    {
      Boss01 boss = ship as Boss01;

      CollisionBodyOnCoordinates target = playerService.GetClosestPlayerBody(ship.CollisionBody);
      if (Microsoft.Xna.Framework.Vector3.Distance(target.Position, ship.Position) < 350)
      {
        (boss).FireMain = true;
      } else
      {
        (boss).FireMain = false;
      }

      boss.FireMain = true;

      // Turns the boss toward the closest player's position on every update.
      var angle = NMath.AngleFromVector(target.Position - ship.Position);
      ((ship.CollisionBody as CollisionBodyAdvanced)).RotateToAngle(angle);

      // With reduction 1.5 the cycle is 4.5 and turrets fire while innerPhaseTime % 4.5 > 3.
      if ((innerPhaseTime % (6 - reduction)) > 4 - reduction / 6 * 4)
      {
        boss.FireCannon = false;
        foreach (var enemy in (boss).HandTurrets)
        {
          (enemy).Ship.Shooting = true;
        }
      } else
      {
        if (!boss.FireCannon)
        {
          // Example: timeUsed 0 gives 1.5; timeUsed 20 gives 3.5, a cycle of 2.5 with turrets
          // after about 1.67.
          reduction = (ZMath.KeepInsideBounds((((timeUsed / 10) + 3f / 2f) % 5), 0, 5));
          innerPhaseTime = 0f;
          PatternWeapon wep = boss.mainGun as PatternWeapon;
          if (wep.Sequence == 2)
          {
            lastWeaponIndex = wep.PatternIndex;
          }

          // Maps 1 to 2 and 2 to 1, and 0 to 1. The pattern index is saved on leaving 2 and
          // restored on returning to it.
          wep.Sequence = (wep.Sequence % 2) + 1;
          if (wep.Sequence == 2)
          {
            wep.PatternIndex = lastWeaponIndex;
          }
          wep.BlasterLast = -0.25f;
        }

        boss.FireCannon = true;
        foreach (var enemy in (boss).HandTurrets)
        {
          (enemy).Ship.Shooting = false;
        }
      }

      innerPhaseTime += zTime.F;

      base.UpdatePattern(zTime, ship);
    }
  }
}
