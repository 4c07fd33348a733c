/*
 * Runs the final boss as an eight-phase fight, reusing one move pattern and one turn-to-player
 * pattern for every move. SelectMove fires for each new move and uses `phase` and the per-phase
 * `count` to choose a target spot and a turning mode. In phases 1, 2, 4 and 7 it also retunes
 * weapon reload rates as `count` grows. NextPhase runs after base.NextPhase, resets `count` and
 * sets up the weapons, hand turrets and physics for the phase value that call leaves. SetTriggers
 * supplies the ordered list of conditions that drive the phase changes.
 */
using System;
using Microsoft.Xna.Framework;
using DordeRel.Common;
using Raldevel.Common;
using Raldevel.Level;
using Raldevel.Player;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;
using Raldevel.World;

namespace Raldevel.AI.Bosses.FinalBoss
{
    public class FinalBossPattern : BossBase
    {
        /// <summary>
        /// Shared instances: Restart resets their timer and returns the same object, so each move
        /// re-adds one pattern object instead of allocating a new one.
        /// </summary>
        MoveToPattern moveToPattern = new MoveToPattern(1, Microsoft.Xna.Framework.Vector3.Zero);
        RotateToPlayer rotateToPlayer = new RotateToPlayer(1);
        /// <summary>
        /// Phases 6 and 8 index these arrays in the order 0, 1, 2, 1, so the boss sweeps across the
        /// three spots and back.
        /// </summary>
        readonly Vector3[] phase6Positions = new Vector3[] { new Vector3(-200, 0, -150), new Vector3(0, 0, -250), new Vector3(200, 0, -150) };
        readonly Vector3[] phase8Positions = new Vector3[] { new Vector3(60, 0, -250), new Vector3(0, 0, -250), new Vector3(-60, 0, -250) };

        /// <summary>
        /// Clamp half-width for RotateToPlayer, equal to that class's default Restriction.
        /// </summary>
        const float defaultRest = (float)(Math.PI * 0.2f);

        /// <summary>
        /// Number of moves chosen so far in the current phase; NextPhase sets it back to 0.
        /// </summary>
        int count = 0;

        protected override void SelectMove(Ship ship)
        {

            // The hard cast means this pattern only works on a FinalBossCoreArmor ship.
            FinalBossCoreArmor enemy = (FinalBossCoreArmor)ship;

            switch (phase)
            {
                case 1:
                    activePatterns.Add(moveToPattern.Restart(4, new Vector3(ZRnd.I.NextFloatBetween(-50, 50), 0, -200)));
                    activePatterns.Add(rotateToPlayer.Restart(4, false, defaultRest));
                    // Rocket fire speeds up with each move but is capped: count 0 gives 0.5, count
                    // 3 gives 0.875, and count 4 would give 1.0 but is held at 0.9.
                    enemy.RocketPatternWeapon.ReloadHaste = Math.Min(0.5f + (count / 8f), 0.9f);
                    break;
                case 2:
                    activePatterns.Add(moveToPattern.Restart(4, new Vector3(ZRnd.I.NextFloatBetween(-50, 50), 0, -200)));
                    activePatterns.Add(rotateToPlayer.Restart(4, false, defaultRest));
                    int canisters = 0;
                    foreach (Enemy canister in enemy.Canisters)
                        if (canister.Ship.Killed)
                            canisters++;
                    // Killed canisters and elapsed moves both speed up the rockets and both
                    // invisible hand guns. For example, 2 dead canisters at count 4 give 0.3 + 0.2
                    // + 0.2 = 0.7, and the result is capped at 1.
                    float haste = Math.Min(0.3f + (canisters * 0.1f) + (count / 20f), 1);
                    enemy.RocketPatternWeapon.ReloadHaste = haste;
                    enemy.InvisibleHandTurrets[0].Ship.mainGun.ReloadHaste = haste;
                    enemy.InvisibleHandTurrets[1].Ship.mainGun.ReloadHaste = haste;
                    break;
                case 3:
                    activePatterns.Add(moveToPattern.Restart(5, new Vector3(ZRnd.I.NextFloatBetween(-65, 65), 0, -200)));
                    activePatterns.Add(rotateToPlayer.Restart(5, false, defaultRest));
                    break;
                case 4:
                    activePatterns.Add(moveToPattern.Restart(5, new Vector3(ZRnd.I.NextFloatBetween(-50, 50), 0, -240)));
                    activePatterns.Add(rotateToPlayer.Restart(5, true, defaultRest));
                    // The first move of phase 4 keeps the NextPhase setup. From the second move on
                    // (count 1 gives a haste of 1), the main pattern fires at full rate and the
                    // rockets and invisible hands stop.
                    if (this.count > 0)
                    {
                        enemy.PatternWeapon.ReloadHaste = Math.Min(0.5f + (count * 0.5f), 1f);
                        enemy.RocketPatternWeapon.Firing = false;
                        enemy.InvisibleHandTurrets[0].Ship.Shooting = false;
                        enemy.InvisibleHandTurrets[1].Ship.Shooting = false;
                    }
                    break;
                case 5:
                    activePatterns.Add(moveToPattern.Restart(5, new Vector3(ZRnd.I.NextFloatBetween(-50, 50), 0, -240)));
                    activePatterns.Add(rotateToPlayer.Restart(5, true, defaultRest));
                    break;
                case 6:
                    // Wrapping count keeps the index bounded. Count 3 maps to index 1 and count 4
                    // wraps to 0, so the cycle is left, centre, right, centre.
                    count %= 4;
                    int posIndex = count > 2 ? 1 : count;
                    activePatterns.Add(moveToPattern.Restart(6, phase6Positions[posIndex]));
                    // A restriction of 1000 widens RotateToPlayer's clamp window to π±1000
                    // radians, far beyond a full turn.
                    activePatterns.Add(rotateToPlayer.Restart(6, true, 1000));
                    break;
                case 7:
                    if (count > 0)
                    {
                        enemy.PatternWeapon.ReloadHaste = 1;
                    }
                    activePatterns.Add(moveToPattern.Restart(4, new Vector3(ZRnd.I.NextFloatBetween(-100, 100), 0, -250)));
                    activePatterns.Add(rotateToPlayer.Restart(4, true, 1000));
                    break;
                case 8:
                    count %= 4;
                    int posIndexp8 = count > 2 ? 1 : count;
                    activePatterns.Add(moveToPattern.Restart(3, phase8Positions[posIndexp8]));
                    activePatterns.Add(rotateToPlayer.Restart(3, true, 1000));
                    break;
            }
            // Incremented after the switch, so the first move of each phase sees count 0.
            count++;
        }

        protected override void NextPhase(ZGameTime zTime, Ship ship)
        {
            // base.NextPhase must run first: the switch below reads the phase it leaves, and count
            // is reset only after it.
            base.NextPhase(zTime, ship);
            count = 0;
            FinalBossCoreArmor enemy = (FinalBossCoreArmor)ship;
            switch (phase)
            {
                case 2:
                    enemy.RocketPatternWeapon.BlasterLast = -0.3f;
                    enemy.RocketPatternWeapon.ReloadHaste = 0.3f;
                    enemy.RocketPatternWeapon.Sequence = 1;
                    enemy.ReleaseCanisters();
                    enemy.InvisibleHandTurrets[0].Ship.mainGun.ReloadHaste = 0.3f;
                    enemy.InvisibleHandTurrets[1].Ship.mainGun.ReloadHaste = 0.3f;
                    break;
                case 3:
                    enemy.RocketPatternWeapon.BlasterLast = -1.5f;
                    enemy.RocketPatternWeapon.ReloadHaste = 1f;
                    enemy.RocketPatternWeapon.Sequence = 2;
                    enemy.InvisibleHandTurrets[0].Ship.mainGun.ReloadHaste = 1f;
                    enemy.InvisibleHandTurrets[1].Ship.mainGun.ReloadHaste = 1f;
                    break;
                case 4:
                    enemy.PatternWeapon.ReloadHaste = 0.5f;
                    enemy.RocketPatternWeapon.ReloadHaste = 0.5f;
                    // Each invisible hand is stripped of its AI patterns, snapped to face backward
                    // and given zero turning speed, so it stays fixed in that direction.
                    foreach (Enemy turret in enemy.InvisibleHandTurrets)
                    {
                        turret.Ship.mainGun.ReloadHaste = 0.5f;
                        turret.AI.Clear();
                        turret.Ship.MoveDirection = Vector3.Backward;
                        turret.Ship.CollisionBody.InstantTurn();
                        turret.Ship.CollisionBody.TurningSpeed = 0;
                    }
                    enemy.PatternWeapon.Firing = true;
                    break;
                case 5:
                    enemy.PatternWeapon.BlasterLast = -1f;
                    enemy.PatternWeapon.Sequence = 1;
                    enemy.HandTurrets[0].Ship.mainGun.BlasterLast = -1f;
                    enemy.HandTurrets[1].Ship.mainGun.BlasterLast = -1f;
                    enemy.HandTurrets[0].Ship.CollisionBody.TurningSpeed = 1f;
                    enemy.HandTurrets[1].Ship.CollisionBody.TurningSpeed = 1f;
                    enemy.HandTurrets[0].Ship.Shooting = true;
                    enemy.HandTurrets[1].Ship.Shooting = true;
                    break;
                case 6:
                    enemy.PatternWeapon.BlasterLast = -0.75f;
                    enemy.PatternWeapon.ReloadHaste = 0.5f;
                    enemy.PatternWeapon.Sequence = 3;
                    enemy.HandTurrets[0].Ship.mainGun.BlasterLast = -1f;
                    enemy.HandTurrets[1].Ship.mainGun.BlasterLast = -1f;
                    enemy.HandTurrets[0].Ship.mainGun.ReloadHaste = 0.5f;
                    enemy.HandTurrets[1].Ship.mainGun.ReloadHaste = 0.5f;
                    ((Raldevel.Units.Others.FinalBossHand)enemy.HandTurrets[0].Ship).SwapPattern();
                    ((Raldevel.Units.Others.FinalBossHand)enemy.HandTurrets[1].Ship).SwapPattern();
                    break;
                case 7:
                    enemy.PatternWeapon.Firing = true;
                    enemy.PatternWeapon.BlasterLast = -1.1f;
                    enemy.RocketPatternWeapon.Sequence = 0;
                    enemy.PatternWeapon.Sequence = 4;
                    enemy.PatternWeapon.ReloadHaste = 0.4f;
                    enemy.CollisionBody.TurningSpeed = 5;
                    enemy.HandTurrets[0].AI.Clear();
                    enemy.HandTurrets[1].AI.Clear();
                    enemy.HandTurrets[0].Ship.mainGun.ReloadHaste = 1;
                    enemy.HandTurrets[1].Ship.mainGun.ReloadHaste = 1;
                    ((Raldevel.Units.Others.FinalBossHand)enemy.HandTurrets[0].Ship).SwapPattern();
                    ((Raldevel.Units.Others.FinalBossHand)enemy.HandTurrets[1].Ship).SwapPattern();
                    // SwingArms drives the hand turrets forward and back over 3.5 and releases
                    // them when it expires. The boss also turns to π at once and gets a direct
                    // move to (0, 0, -240), alongside the later moves from SelectMove.
                    activePatterns.Add(new SwingArms(3.5f));
                    ((NFysics.CollisionBodyAdvanced)enemy.CollisionBody).RotateToAngle((float)(MathHelper.Pi));
                    activePatterns.Add(moveToPattern.Restart(4, new Vector3(0, 0, -240)));
                    // Heavier mass and new speed limits apply for the rest of the fight; phase 8
                    // does not reset them.
                    enemy.CollisionBody.SetSpeeds(new NFysics.Common.SpeedData(120f, 240f, 120f, 1.4f, 0.7f, 0.7f));
                    enemy.CollisionBody.Mass = 300000;

                    break;
                case 8:
                    enemy.PatternWeapon.Firing = true;
                    enemy.PatternWeapon.BlasterLast = -0.4f;
                    enemy.RocketPatternWeapon.Sequence = 0;
                    enemy.PatternWeapon.Sequence = 2;
                    enemy.PatternWeapon.ReloadHaste = 0.25f;
                    // Enrage is set only here, in the last phase.
                    enemy.Enrage = true;
                    enemy.CollisionBody.TurningSpeed = 5;
                    enemy.HandTurrets[0].AI.Clear();
                    enemy.HandTurrets[1].AI.Clear();
                    break;

            }
        }

        /// <summary>
        /// Seven triggers in order: one Time trigger with Amount 25, then health fractions falling
        /// from 0.77 to 0.15. Only the health triggers set GiveStars.
        /// </summary>
        protected override System.Collections.Generic.List<PhaseTrigger> SetTriggers()
        {
            return new System.Collections.Generic.List<PhaseTrigger>()
            {
                new PhaseTrigger(){Amount = 25,TriggerEvent=PhaseTriggerEvent.Time},
                new PhaseTrigger(){Amount = 0.77f,TriggerEvent=PhaseTriggerEvent.HealthPercentage,GiveStars=true},
                new PhaseTrigger(){Amount = 0.665f,TriggerEvent=PhaseTriggerEvent.HealthPercentage,GiveStars=true},
                new PhaseTrigger(){Amount = 0.5f,TriggerEvent=PhaseTriggerEvent.HealthPercentage,GiveStars=true},
                new PhaseTrigger(){Amount = 0.4f,TriggerEvent=PhaseTriggerEvent.HealthPercentage,GiveStars=true},
                new PhaseTrigger(){Amount = 0.275f,TriggerEvent=PhaseTriggerEvent.HealthPercentage,GiveStars=true},
                new PhaseTrigger(){Amount = 0.15f,TriggerEvent=PhaseTriggerEvent.HealthPercentage,GiveStars=true}
            };
        }
    }
}
