/*
 * Runs the first boss through four phases on top of BossBase. SelectMove queues a pattern whenever
 * none is active. In phase 1 that is a 7-unit stop and later the rocket turret pattern, and in
 * phase 2 it is the phase-two pattern. NextPhase silences the boss and its hand turrets, resets
 * the phase-1 state and lets the base advance the phase. It then reconfigures guns, turning speeds
 * and movement for phase 3 or 4 and queues that phase's pattern. Three health triggers allow at
 * most phase 4.
 */
using NFysics.Common;
using DordeRel.Common;
using Raldevel.AI.Bosses;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;

namespace Raldevel.AI.Bosses
{
  public class Boss01Pattern : BossBase
  {
    private Boss01Phase02Pattern boss01Phase02Pattern;
    /// <summary>
    /// Phase-1 progress: -1 before the opening stop, 0 while it runs, 1 afterwards.
    /// </summary>
    private int situation = -1;
    private readonly Boss01Phase04WeaponSwitchAndTurn boss01Phase04WeaponSwitchAndTurn;
    private readonly Boss01Phase03WeaponSwitch boss01Phase03WeaponSwitch;
    private readonly Boss01TimedStop boss01TimedStop1_5;
    private readonly Boss01RocketTurretPattern boss01RocketTurretPattern;
    private readonly Boss01TimedStop boss01TimedStop;

    public Boss01Pattern()
    {
      // A duration of 100000 in practice keeps these patterns active until NextPhase expires and
      // clears them.
      boss01Phase04WeaponSwitchAndTurn = new Boss01Phase04WeaponSwitchAndTurn(100000);
      boss01Phase03WeaponSwitch = new Boss01Phase03WeaponSwitch(100000);
      boss01TimedStop1_5 = new Boss01TimedStop(1.5f);
      boss01RocketTurretPattern = new Boss01RocketTurretPattern(float.MaxValue, ZRnd.I.NextInt(0, 8));
      boss01TimedStop = new Boss01TimedStop(7);

      boss01Phase02Pattern = new Boss01Phase02Pattern(100000);
    }

    protected override void SelectMove(Ship ship)
    {
      switch (phase)
      {
        case 1:
          SelectPhase01Pattern(ship);
          break;
        case 2:
          // The same instance is re-added each time, so its internal state carries over.
          activePatterns.Add(boss01Phase02Pattern);
          break;
      }
    }

    private void SelectPhase01Pattern(Ship ship)
    {
      // First call queues the 7-unit stop with shooting off. The next call, after the stop
      // expires, only sets situation to 1 and queues nothing, so SelectMove runs again on the
      // following update.
      if (situation == -1)
      {
        ship.Shooting = false;
        activePatterns.Add(boss01TimedStop);
        situation = 0;
      } else if (situation == 0)
      {
        situation = 1;
      } else
      {
        // Until phaseTime passes 9 nothing is queued, so SelectMove is called every update. After
        // that the rocket turret pattern is re-queued whenever the list empties.
        if (phaseTime > 9)
          activePatterns.Add(boss01RocketTurretPattern);
      }
    }

    protected override void NextPhase(ZGameTime zTime, Ship ship)
    {
      Boss01 boss = ship as Boss01;
      foreach (var enemy in boss.HandTurrets)
        (enemy).Ship.Shooting = false;
      boss.Shooting = false;
      situation = -1;
      // The base increments phase, so the switch below sees the phase just entered.
      base.NextPhase(zTime, ship);
      switch (phase)
      {
        case 2:
          (ship as Boss01).AllowRocketFire(false);
          activePatterns.Add(boss01TimedStop1_5);
          break;

        // Phase 3: the main gun uses sequence 2 and is moved to the z = -142 mount, the cannon
        // fires and the boss stops moving.
        case 3:
          PatternWeapon wep = boss.mainGun as PatternWeapon;
          wep.Sequence = 2;
          boss.mainGun.ReloadHaste = 0.3f;
          boss.FireMain = false;
          boss.Shooting = true;
          boss.mainGun.MountPosition = new Microsoft.Xna.Framework.Vector3(0, 0, -142);
          boss.FireCannon = true;
          boss.SetSpeed(0);
          activePatterns.Add(boss01Phase03WeaponSwitch);
          break;

        // Phase 4: all three guns use sequence 1, reloads are set to 1.5 and turning speeds are
        // multiplied, once per phase entry.
        case 4:
          ((boss.HandTurrets[0].Ship.mainGun as PatternWeapon)).Sequence = 1;
          ((boss.HandTurrets[1].Ship.mainGun as PatternWeapon)).Sequence = 1;
          ((boss.mainGun as PatternWeapon)).Sequence = 1;
          boss.mainGun.ReloadHaste = 1.5f;
          boss.FireCannon = true;
          boss.Shooting = true;
          boss.DualCannon.ReloadHaste = 1.5f;
          boss.CollisionBody.TurningSpeed *= 1.6f;
          activePatterns.Add(boss01Phase04WeaponSwitchAndTurn);
          boss.HandTurrets[0].Ship.CollisionBody.TurningSpeed *= 1.35f;
          boss.HandTurrets[1].Ship.CollisionBody.TurningSpeed *= 1.35f;
          break;
      }
    }

    protected override System.Collections.Generic.List<PhaseTrigger> SetTriggers()
    {
      // Trigger index phase - 1 is checked, so these end phases 1, 2 and 3. With three entries the
      // phase never goes past 4.
      return new System.Collections.Generic.List<PhaseTrigger> { new PhaseTrigger() { Amount = 0.725f, TriggerEvent = PhaseTriggerEvent.HealthPercentage, GiveStars = true },
      new PhaseTrigger() { Amount = 0.55f, TriggerEvent = PhaseTriggerEvent.HealthPercentage, GiveStars = true },
      new PhaseTrigger() { Amount = 0.4f, TriggerEvent = PhaseTriggerEvent.HealthPercentage, GiveStars = true }
      };
    }
  }
}
