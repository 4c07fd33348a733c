/*
 * Drives a boss ship's movement by adding patterns to the inherited activePatterns list, one move
 * per SelectMove call. Three intro calls come first; after that, a picker for the current phase
 * takes over. Most moves are small integer codes. GetMove and GetMove6 turn each code into a spin
 * direction, a beam pattern and a MoveToPattern target, and record the spot reached in position.
 * The pickers read position and the queued nextMove to choose follow-ups, so one random roll
 * usually commits two moves in a row. NextPhase resets this shared state, retunes speeds,
 * durations and beam timings, and sets up each phase's opening move.
 */
using Microsoft.Xna.Framework;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using Raldevel.Story;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;

namespace Raldevel.AI.Bosses
{
    /// <summary>
    /// Every selector below adds patterns to activePatterns and updates position, which later calls
    /// read back to choose the next move.
    /// </summary>
    public class Boss03Pattern : BossBase
    {
        private const int preventCenterDuration = 3;
        /// <summary>
        /// Base duration of a regular move. NextPhase lowers it to 4 for phase 2, 2 for phase 4 and
        /// 3 for phase 5. LeftRotation and RightRotation use it for their beam and spin patterns
        /// too.
        /// </summary>
        private float normalMoveDuration = 5.0f;
        /// <summary>
        /// Move code queued for the next picker call; -1 means nothing is queued. In phase 4 it
        /// instead holds the spin-direction toggle that SelectPhase04Pattern flips between 0 and 1.
        /// </summary>
        private int nextMove = -1;
        /// <summary>
        /// Number of phase-4 calls left before the spin direction flips. It starts at -1, so the
        /// first phase-4 call flips at once.
        /// </summary>
        private int movesLeft = -1;
        /// <summary>
        /// Beam timings handed to DancingBeams on every rotation move. shutNextTime is the clock
        /// time per step of the six-beam cycle, shutTime is how long each shut beam stays off, and
        /// multMod is how many evenly spaced beams go off together.
        /// </summary>
        private float shutNextTime = 0.0f;
        private float shutTime = 0.0f;
        private int multMod = 1;
        /// <summary>
        /// Makes the phase-4 turret enable and speed change run only on the first phase-4 call.
        /// </summary>
        private bool switchedSpeedsForP3 = false;
        /// <summary>
        /// Guards the forced turret fire and the fast turning set-up in SelectPhase04Pattern so
        /// they run once.
        /// </summary>
        private bool p3started = false;
        /// <summary>
        /// Intro step counter. Values 0, 1 and 2 run the entry sequence on successive SelectMove
        /// calls; 3 hands control to the phase pickers.
        /// </summary>
        private int started = 0;

        /// <summary>
        /// Anchor points used as MoveToPattern targets, all at Y 0. The top row sits at Z -220, the
        /// bottom pair at Z 20, and center and the center pair lie between them.
        /// </summary>
        private Vector3 center = new Vector3(0, 0, -40);
        private Vector3 topLeft = new Vector3(-275, 0, -220);
        private Vector3 topRight = new Vector3(275, 0, -220);
        private Vector3 bottomLeft = new Vector3(-230, 0, 20);
        private Vector3 bottomRight = new Vector3(230, 0, 20);
        private Vector3 centerLeft = new Vector3(-130, 0, -70);
        private Vector3 centerRight = new Vector3(130, 0, -70);
        private Vector3 topCenter = new Vector3(0, 0, -220);

        /// <summary>
        /// Code of the spot the last move aimed at, set by GetMove or GetMove6. In GetMove, 0 is
        /// center or top center, 1 top left, 2 top right, 3 bottom left and 4 bottom right. In
        /// GetMove6, 0 is center left, 5 top center and 6 center right. NextPhase resets it to -1.
        /// Phase 4 reuses it as a 0 to 6 counter for turning speed.
        /// </summary>
        private int position = -1;

        /// <summary>
        /// Three separate move patterns let phase 3 stack targets with different durations; every
        /// other move uses only the first.
        /// </summary>
        private MoveToPattern moveToPattern = new MoveToPattern(1, Vector3.Zero);
        private MoveToPattern moveToPattern2 = new MoveToPattern(1, Vector3.Zero);
        private MoveToPattern moveToPattern3 = new MoveToPattern(1, Vector3.Zero);
        private NoBeams noBeams = new NoBeams(1, 1);
        private DancingBeams dancingBeams = new DancingBeams(1, false);
        private RotateLeft rotateLeft = new RotateLeft(1);
        private RotateRight rotateRight = new RotateRight(1);
        private RotateStop rotateStop = new RotateStop(1);

        /// <summary>
        /// Chooses the opening beam timings by difficulty. Below MEDIUM, three beams go off at once
        /// for 0.8. Below HARD, two go off for 0.9. Otherwise two go off for 0.8. Every level steps
        /// the cycle each 0.9.
        /// </summary>
        public Boss03Pattern()
        {
            if (GameData.GetData.Difficulty < GameDifficulty.MEDIUM)
            {
                multMod = 3;
                shutNextTime = 0.9f;
                shutTime = 0.8f;
            }
            else if (GameData.GetData.Difficulty < GameDifficulty.HARD)
            {
                multMod = 2;
                shutNextTime = 0.9f;
                shutTime = 0.9f;
            }
            else
            {
                shutNextTime = 0.9f;
                multMod = 2;
                shutTime = 0.8f;
            }
        }

        /// <summary>
        /// Runs a three-call intro keyed on started, then hands off to the picker for the current
        /// phase. Phase 5 adds nothing here, leaving only what NextPhase queued.
        /// </summary>
        protected override void SelectMove(Ship ship)
        {
            // First call: turns the turrets off, places the ship at its start point, and holds
            // beams and rotation for 4. It also zeroes the move direction so no earlier drift
            // carries over.
            if (started == 0)
            {
                started = 1;
                (ship as Boss03).TurretsShoot = false;
                ship.CollisionBody.Position = new Vector3(0, -150, -1500);
                activePatterns.Add(noBeams.Restart(4, 4));
                activePatterns.Add(rotateStop.Restart(4));
                ship.MoveDirection = Vector3.Zero;
            }
            else if (started == 1)
            {
                // Second call: lifts the ship from Y -150 to Y 0 at the same Z over 3, spinning
                // left, with a slow entry speed set.
                started = 2;
                activePatterns.Add(noBeams.Restart(3, 0));
                activePatterns.Add(rotateLeft.Restart(3));
                activePatterns.Add(moveToPattern.Restart(3, new Vector3(0, 0, -1500), true));
                ship.CollisionBody.SetSpeeds(new SpeedData(100, 600, 300, 0.3f, 0.6f, 0.6f));
            }
            else if (started == 2)
            {
                // Third call: turns the turrets on and starts the first real move. The sign of a
                // random value picks code 1 (left spin to top left) or code 12 (right spin to top
                // right).
                started = 3;
                (ship as Boss03).TurretsShoot = true;
                if (ZRnd.I.NextSignedFloat() < 0)
                {
                    GetMove(1);
                }
                else
                {
                    GetMove(12);
                }
            }
            else
            {
                // After the intro, the inherited phase value chooses the picker, and each call
                // adds the patterns for exactly one move.
                switch (phase)
                {
                    case 1:
                        SelectPhase01Pattern();
                        break;
                    case 2:
                        SelectPhase02Pattern();
                        break;
                    case 3:
                        SelectPhase03Pattern(ship);
                        break;
                    case 4:
                        {
                            // Only on the first phase-4 call: turrets on and the phase-4 speed
                            // set.
                            if (!switchedSpeedsForP3)
                            {
                                (ship as Boss03).TurretsShoot = true;
                                ship.CollisionBody.SetSpeeds(new SpeedData(220,
                                       700,
                                       350,
                                       0.65f,
                                       0.5f,
                                       0.5f));
                                switchedSpeedsForP3 = true;
                            }
                            // Below 17% of max health, rockets fire and moves come from the
                            // phase-6 picker instead of the phase-4 one. The ratio is checked
                            // again on every call.
                            if (ship.HitPoints / ship.MaxHitPoints < 0.17f)
                            {
                                ship.CollisionBody.SetSpeeds(new SpeedData(220,
                                700,
                                350,
                                0.65f,
                                0.5f,
                                0.5f));
                                (ship as Boss03).RocketsShoot = true;
                                SelectPhase06Pattern(ship);
                            }
                            else
                            {
                                SelectPhase04Pattern(ship);
                            }
                            break;
                        }
                    case 5:
                        break;
                    case 6:
                        SelectPhase06Pattern(ship);
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the queued move if there is one. Otherwise it rolls from the current spot and
        /// queues a follow-up, so most rolls produce two moves in a row. Example: from top left
        /// (1), a roll of 0.8 gives 12 (right spin to top right), then the queued 14 (right spin to
        /// bottom right).
        /// </summary>
        private void SelectPhase01Pattern()
        {
            int val = 0;
            if (nextMove != -1)
            {
                val = nextMove;
                nextMove = -1;
            }
            else
            {
                float random = ZRnd.I.NextFloat();

                switch (position)
                {
                    // From top left, the roll is split into four equal bands. The lowest band
                    // queues nothing, so the next call rolls again, from bottom left.
                    case 1:
                        if (random > 0.75f)
                        {
                            val = 12;
                            nextMove = 14;
                        }
                        else if (random > 0.5f)
                        {
                            val = 3;
                            nextMove = 6;
                        }
                        else if (random > 0.25f)
                        {
                            val = 12;
                            nextMove = 2;
                        }
                        else
                        {
                            val = 3;
                            nextMove = -1;
                        }
                        break;
                    case 2:
                        if (random > 0.75f)
                        {
                            val = 14;
                            nextMove = 16;
                        }
                        else if (random > 0.5f)
                        {
                            val = 1;
                            nextMove = 3;
                        }
                        else if (random > 0.25f)
                        {
                            val = 14;
                            nextMove = -1;
                        }
                        else
                        {
                            val = 1;
                            nextMove = 11;
                        }
                        break;
                    // From bottom left, the roll is split into thirds. The lowest third queues 11
                    // after 11, so the ship goes to top left and then gets the same target again.
                    case 3:
                        if (random > 2 / 3f)
                        {
                            val = 16;
                            nextMove = 1;
                            break;
                        }
                        if (random > 1 / 3f)
                        {
                            val = 11;
                            nextMove = 12;
                            break;
                        }
                        val = 11;
                        nextMove = 11;
                        break;
                    // From bottom right, every band starts with a move to the top row.
                    case 4:
                        if (random > 2 / 3f)
                        {
                            val = 6;
                            nextMove = 12;
                        }
                        else if (random > 1 / 3f)
                        {
                            val = 2;
                            nextMove = 1;
                        }
                        else
                        {
                            val = 2;
                            nextMove = 2;
                        }
                        break;
                    // Spot 0 (center or top center) and -1 both land here. They pick one of the
                    // four quick corner jumps in equal quarters and queue the same jump again.
                    default:
                        if (random > 0.75f)
                        {
                            val = 21;
                            nextMove = 21;
                        }
                        else if (random > 0.5f)
                        {
                            val = 22;
                            nextMove = 22;
                        }
                        else if (random > 0.25f)
                        {
                            val = 23;
                            nextMove = 23;
                        }
                        else
                        {
                            val = 24;
                            nextMove = 24;
                        }
                        break;
                }
            }
            GetMove(val);
        }

        /// <summary>
        /// While phaseTime is under 26, this loops three moves: a long drift at Y 240 with bombs
        /// (0), a snap to Y 240 (2) and a dive to Y -150 (1). Trace: case 0 sets position 0. The
        /// next call sees position 0, runs 2 and queues 1. The dive sets position 1, so the call
        /// after it runs case 0 again. From phaseTime 26 on, only case 0 repeats.
        /// </summary>
        private void SelectPhase03Pattern(Ship ship)
        {
            int val = 0;
            if (nextMove != -1)
            {
                val = nextMove;
                nextMove = -1;
            }
            else if (position == 0 && phaseTime < 26)
            {
                val = 2;
                nextMove = 1;
            }
            else
            {
                // Code 0 is also what the first call after NextPhase gets, since there position is
                // -1 and nothing is queued.
                val = 0;
            }

            float time;
            switch (val)
            {
                case 0:
                    ship.CollisionBody.SetSpeeds(new SpeedData(500,
                        2000,
                        1000,
                        0.2f,
                        0.1f,
                        0.1f));
                    // Duration is 5 plus 5 times a random float. The three move targets last time,
                    // two thirds of it and one third of it. Example: a draw of 0.2 gives time 6
                    // and durations 6, 4 and 2. The shortest one aims at X 0; the other two aim at
                    // random X between -75 and 75.
                    time = (ZRnd.I.NextFloat() * 5) + 5;
                    activePatterns.Add(noBeams.Restart(time, 0));
                    activePatterns.Add(rotateLeft.Restart(time));
                    activePatterns.Add(moveToPattern.Restart(time,
                        new Vector3(ZRnd.I.NextFloatBetween(-75, 75), 240, 0)));
                    activePatterns.Add(moveToPattern2.Restart(time * (2 / 3f),
                        new Vector3(ZRnd.I.NextFloatBetween(-75, 75), 240, 0)));
                    activePatterns.Add(moveToPattern3.Restart(time / 3,
                        new Vector3(0, 240, 0)));
                    // A new DropBombs is created for each drift. It switches bombs on after 1.5 of
                    // its run, and its Expired switches them off.
                    activePatterns.Add(new DropBombs(time));
                    position = 0;
                    break;
                // The dive starts a one-long spin and NoBeams, then heads down to Y -150.
                case 1:
                    activePatterns.Add(noBeams.Restart(1, 1));
                    activePatterns.Add(rotateLeft.Restart(1));
                    // Below HARD, the dive lasts 1.4 with 150 as the first speed value. From HARD
                    // up, it lasts 1 with 350.
                    if (GameData.GetData.Difficulty < GameDifficulty.HARD)
                    {
                        activePatterns.Add(moveToPattern.Restart(1.4f, new Vector3(0, -150, 0)));
                        ship.CollisionBody.SetSpeeds(new SpeedData(150,
                                2000,
                                1000,
                                0.2f,
                                0.1f,
                                0.1f));
                    }
                    else
                    {
                        activePatterns.Add(moveToPattern.Restart(1, new Vector3(0, -150, 0)));
                        ship.CollisionBody.SetSpeeds(new SpeedData(350,
                                2000,
                                1000,
                                0.2f,
                                0.1f,
                                0.1f));
                    }
                    position = 1;
                    break;
                // The snap uses a zero-length move to Y 240 under a 0.4 spin. The queued dive
                // follows on the next call and sets position 1 again.
                case 2:
                    activePatterns.Add(noBeams.Restart(0.4f, 0.4f));
                    activePatterns.Add(rotateLeft.Restart(0.4f));
                    activePatterns.Add(moveToPattern.Restart(0, new Vector3(0, 240, 0)));
                    ship.CollisionBody.SetSpeeds(new SpeedData(300,
                               2000,
                               1000,
                               0.2f,
                               0.1f,
                               0.1f));
                    position = 1;
                    break;
            }
        }

        /// <summary>
        /// Uses the same queue-then-roll scheme as phase 1. From any spot other than 0, a roll r is
        /// first remapped to 0.2 + 0.8r. Example: a raw 0.5 becomes 0.6. From top left (1) that
        /// falls in the 0.466666 band, giving 3 (left spin to bottom left) then 6 (left spin to top
        /// center).
        /// </summary>
        private void SelectPhase02Pattern()
        {
            int val = 0;
            if (nextMove != -1)
            {
                val = nextMove;
                nextMove = -1;
            }
            else
            {
                float random = ZRnd.I.NextFloat();
                if (position != 0)
                {
                    // After the remap, the three bands above 0.2 in cases 1 and 2 each take a
                    // third of rolls between 0 and 1. The 0.6 split in cases 3 and 4 becomes an
                    // even split.
                    random = 0.2f + (random * 0.8f);
                    if (random < 0.1f)
                    {
                        val = 5;
                        nextMove = 5;
                    }
                    else if (random <= 0.2f)
                    {
                        val = 15;
                        nextMove = 15;
                    }
                }

                // The switch runs after the remap block, and its assignments replace any values
                // set just above.
                switch (position)
                {
                    case 1:
                        if (random > 0.733333f)
                        {
                            val = 12;
                            nextMove = 14;
                        }
                        else if (random > 0.466666f)
                        {
                            val = 3;
                            nextMove = 6;
                        }
                        else if (random > 0.2f)
                        {
                            val = 4;
                            nextMove = 2;
                        }
                        break;
                    // From top right, the roll leads to bottom right, top left or bottom left,
                    // each with a queued follow-up.
                    case 2:
                        if (random > 0.733333f)
                        {
                            val = 14;
                            nextMove = 16;
                        }
                        else if (random > 0.466666f)
                        {
                            val = 1;
                            nextMove = 3;
                        }
                        else if (random > 0.2f)
                        {
                            val = 13;
                            nextMove = 11;
                        }
                        break;
                    case 3:
                        if (random > 0.6f)
                        {
                            val = 11;
                            nextMove = 12;
                            break;
                        }
                        val = 2;
                        nextMove = 1;
                        break;
                    // From bottom right: 2 then 1 (left spins to top right, then top left), or 11
                    // then 12 (right spins to top left, then top right).
                    case 4:
                        if (random > 0.6f)
                        {
                            val = 2;
                            nextMove = 1;
                        }
                        else
                        {
                            val = 11;
                            nextMove = 12;
                        }
                        break;
                    // Spot 0 and -1 use the raw, unmapped roll, in quarters, over the four quick
                    // corner jumps.
                    default:
                        if (random > 0.75f)
                        {
                            val = 21;
                            nextMove = 21;
                        }
                        else if (random > 0.5f)
                        {
                            val = 22;
                            nextMove = 22;
                        }
                        else if (random > 0.25f)
                        {
                            val = 23;
                            nextMove = 23;
                        }
                        else
                        {
                            val = 24;
                            nextMove = 24;
                        }
                        break;
                }
            }
            GetMove(val);
        }

        /// <summary>
        /// One phase-4 move per call. The turning speed comes from a position counter, and the spin
        /// direction from nextMove, which flips every five calls.
        /// </summary>
        private void SelectPhase04Pattern(Ship ship)
        {
            // Runs once, on the first phase-4 call: it forces turret fire and sets a speed profile
            // with much larger last three values.
            if (!p3started)
            {
                (ship as Boss03).ForceTurretFire();
                ship.CollisionBody.SetSpeeds(new SpeedData(250,
                               1000,
                               500,
                               7,
                               4,
                               10));
                p3started = true;
            }

            // Stepping by 2 modulo 7 visits every value from 0 to 6. Starting from the 0 set by
            // NextPhase, the order is 2, 4, 6, 1, 3, 5, 0, which gives turning speeds 9, 13, 17,
            // 7, 11, 15, 5.
            position += 2;
            position %= 7;
            ship.CollisionBody.TurningSpeed = 5 + (position * 2);

            // movesLeft starts at -1, so the first call takes the else branch: nextMove 5 from
            // NextPhase becomes (5 + 1) % 2 = 0, a left spin. The next four calls repeat it while
            // movesLeft counts down from 4 to 1. The call after that flips to 1, a right spin, so
            // each direction lasts five moves.
            if (movesLeft > 0)
            {
                GetMove04(nextMove);
                movesLeft--;
            }
            else
            {
                movesLeft = 4;
                nextMove++;
                nextMove %= 2;
                GetMove04(nextMove);
            }
        }

        /// <summary>
        /// An index of 0 or below spins left; any other index spins right. Each move aims at top
        /// center shifted by a random X between -200 and 200, and adds a new KeepInYPattern for the
        /// same duration.
        /// </summary>
        private void GetMove04(int index)
        {
            if (index <= 0)
            {
                activePatterns.Add(rotateLeft.Restart(normalMoveDuration));
            }
            else
            {
                activePatterns.Add(rotateRight.Restart(normalMoveDuration));
            }
            activePatterns.Add(moveToPattern.Restart(normalMoveDuration,
                topCenter + new Vector3(ZRnd.I.NextFloatBetween(-200, 200), 0, 0)));
            activePatterns.Add(new KeepInYPattern(normalMoveDuration));
        }

        /// <summary>
        /// Sets the rocket direction from health, then picks a move with the queue-then-roll
        /// scheme. Away from spot 0, the roll is remapped to 0.2 + 0.8r, and spots 1, 2, 5 and 6
        /// split it into four bands 0.2 wide.
        /// </summary>
        private void SelectPhase06Pattern(Ship ship)
        {
            // Rocket direction flips every 5% of health: a ratio modulo 0.05 below 0.025 means
            // clockwise. Example: 0.16 leaves 0.01, so clockwise; 0.14 leaves 0.04, so
            // counter-clockwise.
            if (ship.HitPoints / ship.MaxHitPoints % 0.05f < 0.025f)
            {
                (ship as Boss03).RocketsClockwise = true;
            }
            else
            {
                (ship as Boss03).RocketsClockwise = false;
            }

            int val = 0;
            // With position -1, 10 is queued here and taken by the check just below, so the move
            // becomes 10, a right spin to center left.
            if (position == -1)
            {
                val = 0;
                nextMove = 10;
            }
            if (nextMove != -1)
            {
                val = nextMove;
                nextMove = -1;
            }
            else
            {
                float random = ZRnd.I.NextFloat();
                if (position != 0)
                {
                    random = 0.2f + (random * 0.8f);
                }
                // Spots 1, 2, 5 and 6 each pick one of four move pairs. The second move of each
                // pair is queued in nextMove.
                switch (position)
                {
                    case 1:
                        if (random > 0.8f)
                        {
                            val = 12;
                            nextMove = 5;
                        }
                        else if (random > 0.6f)
                        {
                            val = 12;
                            nextMove = 15;
                        }
                        else if (random > 0.4f)
                        {
                            val = 15;
                            nextMove = 16;
                        }
                        else if (random > 0.2f)
                        {
                            val = 6;
                            nextMove = 2;
                        }
                        break;
                    case 2:
                        if (random > 0.8f)
                        {
                            val = 1;
                            nextMove = 15;
                        }
                        else if (random > 0.6f)
                        {
                            val = 1;
                            nextMove = 5;
                        }
                        else if (random > 0.4f)
                        {
                            val = 5;
                            nextMove = 6;
                        }
                        else if (random > 0.2f)
                        {
                            val = 16;
                            nextMove = 11;
                        }
                        break;
                    case 5:
                        if (random > 0.8f)
                        {
                            val = 1;
                            nextMove = 6;
                        }
                        else if (random > 0.6f)
                        {
                            val = 12;
                            nextMove = 16;
                        }
                        else if (random > 0.4f)
                        {
                            val = 6;
                            nextMove = 2;
                        }
                        else if (random > 0.2f)
                        {
                            val = 16;
                            nextMove = 11;
                        }
                        break;
                    case 6:
                        if (random > 0.8f)
                        {
                            val = 2;
                            nextMove = 1;
                        }
                        else if (random > 0.6f)
                        {
                            val = 11;
                            nextMove = 12;
                        }
                        else if (random > 0.4f)
                        {
                            val = 15;
                            nextMove = 12;
                        }
                        else if (random > 0.2f)
                        {
                            val = 5;
                            nextMove = 1;
                        }
                        break;
                    // Any other spot lands here, including 0 and the 3 or 4 left by the phase-4
                    // turning counter. It picks one of eight moves by bands 0.125 wide and queues
                    // nothing.
                    default:
                        if (random > 0.875f)
                        {
                            val = 1;
                        }
                        else if (random > 0.75f)
                        {
                            val = 2;
                        }
                        else if (random > 0.625f)
                        {
                            val = 5;
                        }
                        else if (random > 0.5f)
                        {
                            val = 6;
                        }
                        else if (random > 0.375f)
                        {
                            val = 11;
                        }
                        else if (random > 0.25f)
                        {
                            val = 12;
                        }
                        else if (random > 0.125f)
                        {
                            val = 15;
                        }
                        else
                        {
                            val = 16;
                        }
                        break;
                }
            }
            GetMove6(val);
        }

        /// <summary>
        /// Clears the queued move before the base phase switch, then resets position and adds a
        /// near-instant RotateStop. The phase checks run after base.NextPhase, so they see the
        /// phase value it leaves.
        /// </summary>
        protected override void NextPhase(ZGameTime zTime, Ship ship)
        {
            nextMove = -1;
            base.NextPhase(zTime, ship);
            position = -1;
            activePatterns.Add(new RotateStop(0.001f));

            // Phase 2: moves shorten to 4 and beam steps speed up to 0.55. A move to center starts
            // at once, and the same code is queued, so the picker's first call moves to center
            // again. The random draw decides whether that opening spins left (5) or right (15).
            if (phase == 2)
            {
                ship.CollisionBody.SetSpeeds(new SpeedData(220,
                       700,
                       350,
                       0.65f,
                       0.5f,
                       0.5f));
                normalMoveDuration = 4;
                if (GameData.GetData.Difficulty < GameDifficulty.HARD)
                {
                    if (GameData.GetData.Difficulty < GameDifficulty.MEDIUM)
                    {
                        multMod = 3;
                    }
                    else
                    {
                        multMod = 2;
                    }
                    shutNextTime = 0.55f;
                    shutTime = 0.6f;
                }
                else
                {
                    shutNextTime = 0.55f;
                    multMod = 2;
                    shutTime = 0.55f;
                }
                float random = ZRnd.I.NextFloat();
                if (random < 0.5f)
                {
                    GetMove(5);
                    nextMove = 5;
                }
                else
                {
                    GetMove(15);
                    nextMove = 15;
                }
            }

            // Phase 3: turrets off and a move to (0, 200, 0) lasting 4 under a left spin. Position
            // stays -1, so the phase-3 picker starts with its long drift, case 0.
            if (phase == 3)
            {
                ship.CollisionBody.SetSpeeds(new SpeedData(500,
                        2000,
                        1000,
                        0.2f,
                        0.4f,
                        0.4f));
                activePatterns.Add(noBeams.Restart(4, 0));
                activePatterns.Add(rotateLeft.Restart(4));
                activePatterns.Add(moveToPattern.Restart(4, new Vector3(0, 200, 0)));
                (ship as Boss03).TurretsShoot = false;
            }

            // Phase 4: beams and bombs off, then a move lasting 2 to the level service's current X
            // and Z at height 9300. A KeepInYPattern pulls Y toward 9300 once the ship is within
            // 10 of it. nextMove 5 and position 0 seed the direction toggle and turning counter of
            // SelectPhase04Pattern.
            if (phase == 4)
            {
                Level.ILevelService levelService = (Level.ILevelService)Z.Services.GetService(typeof(Level.ILevelService));

                ship.CollisionBody.SetSpeeds(new SpeedData(300,
                                1000,
                                500,
                                0.2f,
                                0.4f,
                                0.4f));
                (ship as Boss03).ActivateBeams(false);
                (ship as Boss03).DropBombs = false;
                normalMoveDuration = 2;
                activePatterns.Add(moveToPattern.Restart(normalMoveDuration,
                        new Vector3(levelService.CurrentPosition.X,
                        9300,
                        levelService.CurrentPosition.Z),
                        true));
                activePatterns.Add(new RotateLeft(normalMoveDuration));
                activePatterns.Add(new KeepInYPattern(normalMoveDuration));
                nextMove = 5;
                normalMoveDuration = 2;
                position = 0;
            }
            // Phase 5: armor hidden, turrets off and rockets on. The ship moves for 9 to Z -4800
            // at its current Y. Moves shorten to 3 and beam steps to 0.45 for later rotation
            // moves; SelectMove adds nothing while phase is 5.
            if (phase == 5)
            {
                (ship as Boss03).ArmorVisible = false;
                ship.CollisionBody.SetSpeeds(new SpeedData(450,
                        800,
                        500,
                        0.8f,
                        1.5f,
                        1.5f));
                activePatterns.Add(moveToPattern.Restart(9,
                       new Vector3(0, ship.CollisionBody.Position.Y, -4800), true));
                activePatterns.Add(noBeams.Restart(9, 9));
                (ship as Boss03).TurretsShoot = false;
                (ship as Boss03).RocketsShoot = true;
                normalMoveDuration = 3;
                if (GameData.GetData.Difficulty < GameDifficulty.HARD)
                {
                    shutNextTime = 0.45f;
                    multMod = 2;
                    shutTime = 0.6f;
                }
                else
                {
                    shutNextTime = 0.45f;
                    multMod = 2;
                    shutTime = 0.525f;
                }
                position = -1;
            }

            // Phase 6: a move lasting 5 to Z -4800 at the current Y. A random sign stores 15 or 5
            // in nextMove.
            if (phase == 6)
            {
                ship.CollisionBody.SetSpeeds(new SpeedData(250,
                    800,
                    500,
                    0.8f,
                    1.5f,
                    1.5f));
                activePatterns.Add(moveToPattern.Restart(5,
                       new Vector3(0, ship.CollisionBody.Position.Y, -4800), true));
                activePatterns.Add(noBeams.Restart(5, 5));
                if (ZRnd.I.NextSignedFloat() < 0)
                {
                    nextMove = 15;
                }
                else
                {
                    nextMove = 5;
                }
            }
        }

        /// <summary>
        /// Five triggers: health at 85%, health at 70%, 32 of time, a dual trigger on 0.17 and 18,
        /// and 5 of time. All but the last give stars.
        /// </summary>
        protected override System.Collections.Generic.List<PhaseTrigger> SetTriggers()
        {
            return new System.Collections.Generic.List<PhaseTrigger>
            {
                new PhaseTrigger(){Amount = 0.85f, TriggerEvent = PhaseTriggerEvent.HealthPercentage,
                        GiveStars = true},
                new PhaseTrigger(){Amount = 0.7f,TriggerEvent = PhaseTriggerEvent.HealthPercentage,
                        GiveStars = true},
                new PhaseTrigger(){Amount = 32, TriggerEvent = PhaseTriggerEvent.Time, GiveStars = true},
                    new PhaseTriggerDual() {Amount = 0.17f,Time = 18.0f, GiveStars = true},
                new PhaseTrigger(){Amount = 5, TriggerEvent = PhaseTriggerEvent.Time}
            };
        }

        /// <summary>
        /// Maps a move code to patterns. Codes 1 to 6 spin left with dancing beams; 11 to 16 go to
        /// the same spots spinning right. Codes 21 to 24 are quick corner jumps at half the normal
        /// duration, with NoBeams for a quarter of it. Example: in phase 1 (duration 5), code 21
        /// moves to top left over 2.5. Any other code adds nothing and leaves position unchanged.
        /// </summary>
        private void GetMove(int value)
        {
            switch (value)
            {
                case 1:
                    {
                        LeftRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, topLeft));
                        position = 1;
                        break;
                    }
                case 2:
                    {
                        LeftRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, topRight));
                        position = 2;
                        break;
                    }
                case 3:
                    {
                        LeftRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, bottomLeft));
                        position = 3;
                        break;
                    }
                case 4:
                    {
                        LeftRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, bottomRight));
                        position = 4;
                        break;
                    }
                case 5:
                    {
                        LeftRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, center));
                        position = 0;
                        break;
                    }
                case 6:
                    {
                        LeftRotation();
                        // Top-center moves last three quarters of the normal duration, for example
                        // 3.75 of 5. The beam and spin patterns from LeftRotation keep the full
                        // length.
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration * 0.75f, topCenter));
                        position = 0;
                        break;
                    }
                case 11:
                    {
                        RightRotation();
                            activePatterns.Add(moveToPattern.Restart(normalMoveDuration, topLeft));
                        position = 1;
                        break;
                    }
                case 12:
                    {
                        RightRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, topRight));
                        position = 2;
                        break;
                    }
                case 13:
                    {
                        RightRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, bottomLeft));
                        position = 3;
                        break;
                    }
                case 14:
                    {
                        RightRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, bottomRight));
                        position = 4;
                        break;
                    }
                case 15:
                    {
                        RightRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, center));
                        position = 0;
                        break;
                    }
                case 16:
                    {
                        RightRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration * 0.75f, topCenter));
                        position = 0;
                        break;
                    }
                // Jumps add their own spin and NoBeams instead of calling LeftRotation or
                // RightRotation, so no dancing beams run during them.
                case 21:
                    {
                        activePatterns.Add(noBeams.Restart(normalMoveDuration / 2, normalMoveDuration / 4));
                        activePatterns.Add(rotateLeft.Restart(normalMoveDuration / 2));
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration / 2, topLeft));
                        position = 1;
                        break;
                    }
                case 22:
                    {
                        activePatterns.Add(noBeams.Restart(normalMoveDuration / 2, normalMoveDuration / 4));
                        activePatterns.Add(rotateRight.Restart(normalMoveDuration / 2));
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration / 2, topRight));
                        position = 2;
                        break;
                    }
                case 23:
                    {
                        activePatterns.Add(noBeams.Restart(normalMoveDuration / 2, normalMoveDuration / 4));
                        activePatterns.Add(rotateLeft.Restart(normalMoveDuration / 2));
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration / 2, bottomLeft));
                        position = 3;
                        break;
                    }
                case 24:
                    {
                        activePatterns.Add(noBeams.Restart(normalMoveDuration / 2, normalMoveDuration / 4));
                        activePatterns.Add(rotateRight.Restart(normalMoveDuration / 2));
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration / 2, bottomRight));
                        position = 4;
                        break;
                    }
            }
        }

        /// <summary>
        /// Restarts the shared DancingBeams with true as its direction flag, which makes the beam
        /// index count down. It also starts a right spin, and both last the full move duration. The
        /// timings are read on each call, so changes made in NextPhase apply from the next move.
        /// </summary>
        private void RightRotation()
        {
            activePatterns.Add(dancingBeams.Restart(normalMoveDuration, true, shutTime, shutNextTime, multMod));
            activePatterns.Add(rotateRight.Restart(normalMoveDuration));
        }

        /// <summary>
        /// Same as RightRotation but passes false, so the beam index counts up, and spins left.
        /// </summary>
        private void LeftRotation()
        {
            activePatterns.Add(dancingBeams.Restart(normalMoveDuration, false, shutTime, shutNextTime, multMod));
            activePatterns.Add(rotateLeft.Restart(normalMoveDuration));
        }

        /// <summary>
        /// Move table for phase 6. Codes under 10 spin left, and the same code plus 10 spins right.
        /// Targets are center left (0/10), top left (1/11), top right (2/12), top center (5/15) and
        /// center right (6/16). The position recorded equals the code's last digit, and unknown
        /// codes add nothing.
        /// </summary>
        private void GetMove6(int value)
        {
            switch (value)
            {
                case 0:
                    {
                        LeftRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, centerLeft));
                        position = 0;
                        break;
                    }
                case 1:
                    {
                        LeftRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, topLeft));
                        position = 1;
                        break;
                    }
                case 2:
                    {
                        LeftRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, topRight));
                        position = 2;
                        break;
                    }
                case 5:
                    {
                        LeftRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, topCenter));
                        position = 5;
                        break;
                    }
                case 6:
                    {
                        LeftRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, centerRight));
                        position = 6;
                        break;
                    }
                case 10:
                    {
                        RightRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, centerLeft));
                        position = 0;
                        break;
                    }
                case 11:
                    {
                        RightRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, topLeft));
                        position = 1;
                        break;
                    }
                case 12:
                    {
                        RightRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, topRight));
                        position = 2;
                        break;
                    }
                case 15:
                    {
                        RightRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, topCenter));
                        position = 5;
                        break;
                    }
                case 16:
                    {
                        RightRotation();
                        activePatterns.Add(moveToPattern.Restart(normalMoveDuration, centerRight));
                        position = 6;
                        break;
                    }
            }
        }
    }
}
