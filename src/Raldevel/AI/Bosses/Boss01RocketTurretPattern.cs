/*
 * Drives the three rocket turrets of a Boss01 through repeating three-second cycles. When a cycle
 * starts it picks a firing variation and a weapon mode, stops every turret and raises each
 * turret's reload haste. Then, as timeUsed passes 0.25, 1, 1.75 and 2.5, it changes the turrets'
 * Shooting flags according to the variation until all three fire. The last two modes are kept in
 * fields so the same mode is never chosen three times running, and the inherited update runs after
 * these steps.
 */
using System;
using System.Linq;
using DordeRel.Common;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;
using Raldevel.Units.Others;

namespace Raldevel.AI.Bosses
{
    public class Boss01RocketTurretPattern : EndingPattern
    {
        /// <summary>
        /// Chooses which turrets fire in each time window; it is given by the constructor for the
        /// first cycle and rolled again at each reset.
        /// </summary>
        private int patternVariation;
        /// <summary>
        /// These are the two most recent weapon modes; their different start values mean the first
        /// choice is never forced.
        /// </summary>
        private int previousMode = -1;
        private int previousPreviousMode = -2;

        public Boss01RocketTurretPattern(float duration, int patternVariation) : base(duration)
        {
            this.patternVariation = patternVariation;
        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            // The cast gives null for any other ship type and the accesses below then throw, so
            // the ship must be a Boss01 with at least three rocket turrets.
            Boss01 boss = ship as Boss01;

            // if we've reached the time mark we need to change, change the psttern we use
            if(this.timeUsed >= 3)
            {
                // Because timeUsed is set to 0 here, the block below runs in this same update, so
                // each new cycle also gets a fresh weapon mode.
                this.patternVariation = ZRnd.I.NextInt(0, 8);
                this.timeUsed = 0;
            }

            if(this.timeUsed == 0)
            {
                // switch armaments
                int mode = ZRnd.I.NextInt(0, 2);
                // Example: after modes 1 and 1, both history fields are 1, so mode becomes (1 + 1)
                // % 3 = 2; after 2 and 2 it wraps to 0.
                if (previousMode == previousPreviousMode)
                    mode = (previousMode + 1) % 3;

                previousPreviousMode = previousMode;
                previousMode = mode;

                foreach(Enemy turret in boss.RocketTurrets)
                {
                    // A mode of 2 is rolled again from NextInt(2, 3) before equipping, and the
                    // rolled value carries on to the following turrets.
                    if (mode == 2)
                        mode = ZRnd.I.NextInt(2, 3);
                    (turret.Ship as Boss01RocketLauncherTurret).EquipWeapon(mode);
                    // Silencing every turret at the switch means the windows below start with no
                    // turret firing, which also covers the first quarter second.
                    turret.Ship.Shooting = false;
                }
                // increase haste
                boss.RocketTurrets[0].Ship.mainGun.ReloadHaste = Math.Min(boss.RocketTurrets[0].Ship.mainGun.ReloadHaste + 0.025f, 2.0f);
                // Turret 1 gains haste twice as fast up to a higher cap: 2.95 becomes 3.0 and then
                // stays there, while turrets 0 and 2 stop at 2.0.
                boss.RocketTurrets[1].Ship.mainGun.ReloadHaste = Math.Min(boss.RocketTurrets[1].Ship.mainGun.ReloadHaste + 0.05f, 3.0f);
                boss.RocketTurrets[2].Ship.mainGun.ReloadHaste = Math.Min(boss.RocketTurrets[2].Ship.mainGun.ReloadHaste + 0.025f, 2.0f);
            }

            // set the shooting bits at appropriate times
            if(this.timeUsed > .25f && this.timeUsed <= 1)
            {
                // Flags keep their values between updates and each window sets only some of them,
                // so firing builds up: for variation 0, turret 0 fires from 0.25, turret 2 joins
                // after 1, then turret 0 stops and turret 1 starts after 1.75.
                switch (this.patternVariation)
                {
                    case 0:
                    case 1:
                        boss.RocketTurrets[0].Ship.Shooting = true;
                        break;
                    case 2:
                    case 3:
                        boss.RocketTurrets[1].Ship.Shooting = true;
                        break;
                    case 4:
                    case 5:
                        boss.RocketTurrets[2].Ship.Shooting = true;
                        break;
                    case 6:
                        boss.RocketTurrets[1].Ship.Shooting = true;
                        break;
                    case 7:
                    case 8:
                        boss.RocketTurrets[0].Ship.Shooting = true;
                        boss.RocketTurrets[2].Ship.Shooting = true;
                        break;
                }
            }
            else if (this.timeUsed > 1 && this.timeUsed <= 1.75f)
            {
                switch (this.patternVariation)
                {
                    case 0:
                        boss.RocketTurrets[2].Ship.Shooting = true;
                        break;
                    case 1:
                        boss.RocketTurrets[1].Ship.Shooting = true;
                        break;
                    case 2:
                        boss.RocketTurrets[0].Ship.Shooting = true;
                        break;
                    case 3:
                        boss.RocketTurrets[2].Ship.Shooting = true;
                        break;
                    case 4:
                        boss.RocketTurrets[0].Ship.Shooting = true;
                        break;
                    case 5:
                        boss.RocketTurrets[1].Ship.Shooting = true;
                        break;
                    case 6:
                        boss.RocketTurrets[0].Ship.Shooting = true;
                        // Variation 6 swaps from the middle turret to the two outer ones here,
                        // then back after 1.75.
                        boss.RocketTurrets[1].Ship.Shooting = false;
                        boss.RocketTurrets[2].Ship.Shooting = true;
                        break;
                    case 7:
                        // Variations 7 and 8 open with both outer turrets firing and silence one
                        // of them here.
                        boss.RocketTurrets[0].Ship.Shooting = false;
                        break;
                    case 8:
                        boss.RocketTurrets[2].Ship.Shooting = false;
                        break;
                }
            }
            else if (this.timeUsed > 1.75f && this.timeUsed <= 2.5f)
            {
                switch (this.patternVariation)
                {
                    case 0:
                        boss.RocketTurrets[0].Ship.Shooting = false;
                        boss.RocketTurrets[1].Ship.Shooting = true;
                        break;
                    case 1:
                        boss.RocketTurrets[0].Ship.Shooting = false;
                        boss.RocketTurrets[2].Ship.Shooting = true;
                        break;
                    case 2:
                        boss.RocketTurrets[1].Ship.Shooting = false;
                        boss.RocketTurrets[2].Ship.Shooting = true;
                        break;
                    case 3:
                        boss.RocketTurrets[1].Ship.Shooting = false;
                        boss.RocketTurrets[0].Ship.Shooting = true;
                        break;
                    case 4:
                        boss.RocketTurrets[2].Ship.Shooting = false;
                        boss.RocketTurrets[1].Ship.Shooting = true;
                        break;
                    case 5:
                        boss.RocketTurrets[2].Ship.Shooting = false;
                        boss.RocketTurrets[0].Ship.Shooting = true;
                        break;
                    case 6:
                        boss.RocketTurrets[0].Ship.Shooting = false;
                        boss.RocketTurrets[1].Ship.Shooting = true;
                        boss.RocketTurrets[2].Ship.Shooting = false;
                        break;
                    case 7:
                        boss.RocketTurrets[1].Ship.Shooting = false;
                        boss.RocketTurrets[0].Ship.Shooting = true;
                        break;
                    case 8:
                        boss.RocketTurrets[1].Ship.Shooting = false;
                        boss.RocketTurrets[2].Ship.Shooting = true;
                        break;
                }
            } 
            else if (this.timeUsed > 2.5f)
            {
                // Past 2.5 all three fire, whatever the variation, until the reset at 3.
                boss.RocketTurrets[0].Ship.Shooting = true;
                boss.RocketTurrets[1].Ship.Shooting = true;
                boss.RocketTurrets[2].Ship.Shooting = true;
            }

            base.UpdatePattern(zTime, ship);
        }
    }
}
