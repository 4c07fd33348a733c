/*
 * Phase-four behaviour for the first boss. It sweeps the boss yaw back and forth around pi and
 * holds fire during a grace window. After that it fires the main gun when the closest player is
 * within 350 and alternates the two hand turrets, with short gaps when both are silent. At 25% and
 * 12.5% health it enrages in two steps. Each step speeds up rotation and the dual cannon and adds
 * a new grace window. At the second step both turrets fire continuously.
 */
using Microsoft.Xna.Framework;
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
  internal class Boss01Phase04WeaponSwitchAndTurn : EndingPattern
  {
    float innerPhaseTime = 0f;
    float swapDelay = -.15f;
    IRaldevelPlayerService playerService;
    float reduction = 2f;
    bool turnLeft = true;
    int enrage = 0;
    float noFiringUntil = 2.5f;

    public Boss01Phase04WeaponSwitchAndTurn(float duration)
      : base(duration)
    {
      playerService = (IRaldevelPlayerService)Z.Services.GetService(typeof(IRaldevelPlayerService));
    }

    public override void UpdatePattern(ZGameTime zTime, Ship ship)
    {
      Boss01 boss = ship as Boss01;

      // The first update takes its direction from MoveDirection. Later the turn flips once yaw
      // leaves the range 0.9 pi to 1.1 pi.
      if (timeUsed <= 0)
        turnLeft = boss.MoveDirection.X < 0;
      else
      {
        if (boss.CollisionBody.YawAngle > 1.1f * MathHelper.Pi)
          turnLeft = true;
        if (boss.CollisionBody.YawAngle < 0.9f * MathHelper.Pi)
          turnLeft = false;
      }

      if (turnLeft) ((ship.CollisionBody as CollisionBodyAdvanced)).RotateLeft();
      else ((ship.CollisionBody as CollisionBodyAdvanced)).RotateRight();

      // During the grace window the base update still advances timeUsed, but innerPhaseTime does
      // not advance.
      if (timeUsed < noFiringUntil)
      {
        boss.FireMain = false;
        foreach (var enemy in (boss).HandTurrets)
        {
          (enemy).Ship.Shooting = false;
        }
        base.UpdatePattern(zTime, ship);
        return;
      }

      CollisionBodyOnCoordinates target = playerService.GetClosestPlayerBody(ship.CollisionBody);
      if (Microsoft.Xna.Framework.Vector3.Distance(target.Position, ship.Position) < 350)
      {
        (boss).FireMain = true;
      } else
      {
        (boss).FireMain = false;
      }

      // Enrage steps are else-if, so step 2 can only happen on a later update than step 1. Each
      // step halves swapDelay: -0.15, then -0.075, then -0.0375.
      if (enrage == 0 && boss.HitPoints / boss.MaxHitPoints < 0.25f)
      {
        enrage = 1;
        swapDelay /= 2;
        noFiringUntil = timeUsed + 1.5f;
        boss.CollisionBody.SetSpeeds(new SpeedData(0, 50, 25, .85f, 1.5f, 1.5f));
        boss.DualCannon.ReloadHaste = 1.75f;
        boss.DualCannon.NormalSpeed.MaxSpeed *= 1.2f;
        boss.DualCannon.BlasterLast = -0.75f;
      } else if (enrage == 1 && boss.HitPoints / boss.MaxHitPoints < 0.125f)
      {
        enrage = 2;
        ((boss.HandTurrets[0].Ship.mainGun as PatternWeapon)).Sequence = 2;
        ((boss.HandTurrets[1].Ship.mainGun as PatternWeapon)).Sequence = 2;
        swapDelay /= 2;
        boss.DualCannon.ReloadHaste = 1.5f;
        boss.CollisionBody.SetSpeeds(new SpeedData(0, 50, 25, 1.7f, 3f, 3f));
        boss.DualCannon.BlasterLast = -1f;
        noFiringUntil = timeUsed + 1f;
      }

      if (enrage == 2)
      {
        boss.HandTurrets[0].Ship.Shooting = true;
        boss.HandTurrets[1].Ship.Shooting = true;
      } else if ((innerPhaseTime % (3f - reduction / 2f)) > 3f - reduction / 2f - 0.2f)
      {
        boss.HandTurrets[0].Ship.Shooting = false;
        boss.HandTurrets[1].Ship.Shooting = false;
      } else if ((innerPhaseTime % (6f - reduction)) > 3f - reduction / 2f)
      {
        if (!boss.HandTurrets[0].Ship.Shooting)
        {
          // Each turret gets swapDelay as BlasterLast only on the update it starts firing.
          boss.HandTurrets[0].Ship.mainGun.BlasterLast = swapDelay;
        }
        boss.HandTurrets[0].Ship.Shooting = true;
        boss.HandTurrets[1].Ship.Shooting = false;
      } else
      {
        if (!boss.HandTurrets[1].Ship.Shooting)
        {
          // Example: timeUsed 30 gives (2 % 3) + 1.75 = 3.75. The cycle clock restarts at each
          // switch to turret 1.
          reduction = (ZMath.KeepInsideBounds((((timeUsed / 15f)) % 3f), 0, 3) + 1.75f);
          innerPhaseTime = 0f;
        }

        if (!boss.HandTurrets[1].Ship.Shooting)
        {
          boss.HandTurrets[1].Ship.mainGun.BlasterLast = swapDelay;
        }
        boss.HandTurrets[0].Ship.Shooting = false;
        boss.HandTurrets[1].Ship.Shooting = true;
      }

      innerPhaseTime += zTime.F;

      base.UpdatePattern(zTime, ship);
    }
  }
}
