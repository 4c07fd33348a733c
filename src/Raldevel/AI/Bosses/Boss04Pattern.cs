/*
 * Drives the fourth boss through its phases by adding movement and weapon-timer patterns to
 * activePatterns and setting the ship's weapon sequences. SelectMove adds patterns only in phase
 * 1. Every later phase gets its patterns and weapon settings in NextPhase, after the base call.
 * The ship passed in is expected to be a Boss04.
 */
using System.Collections.Generic;
using Raldevel.Units;
using DordeRel.Common;
using Raldevel.World;
using Raldevel.Level;
using NFysics;
using NFysics.Common;
using Microsoft.Xna.Framework;
using Raldevel.Units.EnemyShips;
namespace Raldevel.AI.Bosses
{
    public class Boss04Pattern : BossBase
    {
        protected override void SelectMove(Ship ship)
        {
            switch (phase)
            {
                case 1:
                    SelectPhase01Pattern(ship);
                    break;
                case 4:
                    break;
            }
        }

        private void SelectPhase01Pattern(Ship ship)
        {
            Boss04 param = ship as Boss04;
            activePatterns.Add(new Phase1PatternTimer(1));
            activePatterns.Add(new HomingPattern(param));
        }

        protected override void NextPhase(ZGameTime zTime, Ship ship)
        {
            Boss04 bossShip = ship as Boss04;
            // The base call runs before the phase checks below, so they see the phase value it
            // leaves.
            base.NextPhase(zTime, ship);

            if (phase == 2)
            {
                // Sequence 8 set below matches the timer's starting state of 8.
                activePatterns.Add(new Phase2PatternTimer(1));
                activePatterns.Add(new HomingPattern(bossShip));
                bossShip.PlasmaLauncher.Sequence = 8;
            }

            if (phase == 3)
            {
                // Phase 3 turns the rear weapons on here. Phase 4 turns them off, and phase 5
                // relies on MoveAround to turn them on again after its transition.
                activePatterns.Add(new FleeAway(13, new Vector3(0, 0, -7420)));
                bossShip.EnableRear();
                bossShip.PlasmaLauncher.Sequence = 3;
                bossShip.RearWeapons.Sequence = 0;
            }
            if (phase == 4)
            {
                // Plasmas are disabled here, and MoveToPosition enables them again when its
                // transition ends. Sequence 4 matches Phase4PatternTimer's starting state.
                activePatterns.Add(new MoveToPosition(5f));
                bossShip.DisableRear();
                bossShip.DisablePlasmas();
                bossShip.PlasmaLauncher.ReloadHaste = 1f;
                bossShip.PlasmaLauncher.Sequence = 4;
                activePatterns.Add(new Phase4PatternTimer(1));
            }
            if (phase == 5)
            {
                bossShip.Alignment = Alignment.Hostile;
                bossShip.RearWeapons.Sequence = 1;
                bossShip.PlasmaLauncher.Sequence = 6;
                // MoveAround takes the ship's position at this moment as the origin of its
                // transition. Plasma sequence 6 and rear sequence 1 set above match
                // Phase5PatternTimer's starting states.
                activePatterns.Add(new MoveAround(1f, ship.Position));
                (ship as Boss04).TurretsEnabled = false;
                activePatterns.Add(new Phase5PatternTimer(1));
            }
            // Runs for every phase, so both launchers get BlasterLast -1.5 after any change above.
            bossShip.PlasmaLauncher.BlasterLast = -1.5f;
            bossShip.RearWeapons.BlasterLast = -1.5f;
        }

        protected override System.Collections.Generic.List<PhaseTrigger> SetTriggers()
        {
            // Four triggers, in this order: health under 80 percent, health under 60 percent, more
            // than 21 seconds of the time passed to HasEventEnded, and all Boss04 turrets
            // destroyed. Only the two health triggers set GiveStars.
            return new System.Collections.Generic.List<PhaseTrigger>{// 80% health
                new PhaseTrigger{ Amount = 0.8f, TriggerEvent = PhaseTriggerEvent.HealthPercentage, GiveStars = true},   
                // 60% health, next phase
                new PhaseTrigger{ Amount = 0.6f, TriggerEvent = PhaseTriggerEvent.HealthPercentage, GiveStars = true},   
                // after 21 seconds, next phase
                new PhaseTrigger { Amount = 21f, TriggerEvent = PhaseTriggerEvent.Time},               
               new Boss04PhaseTrigger{}
            };
        }
    }
}
