/*
 * Phase-two behaviour for the first boss. The first update sets speeds, starts moving and
 * shooting, and fixes the turret turning speed. Afterwards it alternates between the boss main gun
 * and the hand turrets. Each switch back to the boss picks a new cycle length, resets the cycle
 * clock and toggles the gun sequence between 0 and 1. Movement stops from timeUsed 33.5 on.
 */
using NFysics.Common;
using DordeRel.Common;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;

namespace Raldevel.AI.Bosses
{
  internal class Boss01Phase02Pattern : EndingPattern
  {
    int lastWeaponIndex = 0;
    float innerPhaseTime = 0f;
    float reduction = 1.5f;

    int situation = -1;

    public Boss01Phase02Pattern(float duration)
      : base(duration)
    { }

    public override void UpdatePattern(ZGameTime zTime, Ship ship)
    {
      Boss01 boss = ship as Boss01;

      if (situation == -1)
      {
        ship.CollisionBody.SetSpeeds(new SpeedData(100, 50, 22.5f, .25f, .75f, .75f));
        boss.SetSpeed(100);
        ship.Shooting = true;
        situation = 0;
        foreach (var enemy in boss.HandTurrets)
          (enemy).Ship.CollisionBody.TurningSpeed = 3.25f;
      } else
      {
        // Cycle length is 6 - reduction and turrets fire in its tail. With reduction 1.5 the cycle
        // is 4.5, and turrets fire while innerPhaseTime % 4.5 > 3.
        if ((innerPhaseTime % (6 - reduction)) > 4 - reduction / 6 * 4)
        {
          boss.Shooting = false;
          foreach (var enemy in boss.HandTurrets)
          {
            (enemy).Ship.Shooting = true;
          }
        } else
        {
          // Runs only on the update where firing passes from the turrets back to the boss.
          if (!boss.Shooting)
          {
            // Example: timeUsed 12 gives (2.4 % 4) + 1 = 3.4, a cycle of 2.6 with turrets after
            // about 1.73.
            reduction = (ZMath.KeepInsideBounds(((timeUsed / 5) % 4), 0, 4) + 1);
            innerPhaseTime = 0f;
            PatternWeapon wep = boss.mainGun as PatternWeapon;
            if (wep.Sequence == 0)
            {
              // The pattern index is remembered when leaving sequence 0 and restored when
              // returning to it.
              lastWeaponIndex = wep.PatternIndex;
            }

            wep.Sequence = (wep.Sequence + 1) % 2;
            if (wep.Sequence == 0)
            {
              wep.PatternIndex = lastWeaponIndex;
            }
            wep.BlasterLast = -0.25f;
          }

          boss.Shooting = true;
          foreach (var enemy in boss.HandTurrets)
          {
            (enemy).Ship.Shooting = false;
          }
        }

        if (timeUsed >= 33.5f)
        {
          boss.SetSpeed(0);
        }

      }

      innerPhaseTime += zTime.F;
      base.UpdatePattern(zTime, ship);
    }
  }
}
