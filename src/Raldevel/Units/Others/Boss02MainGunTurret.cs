/*
 * Drives the main gun of the second boss through three fight phases, chosen by the owning ship's
 * remaining health. Update first checks the owner's hit points and, when they cross 60% and then
 * 30% of maximum, moves to the next phase and selects its first pattern sequence. HandlePhase then
 * restarts the phase timer and swaps between the two sequences of the current phase at fixed
 * intervals. After the base update, a second, ring-shaped enrage gun fires whenever the closest
 * player comes within 100 units. Pattern sequences are selected by casting mainGun to
 * PatternWeapon, which holds because every difficulty method builds a PatternWeapon.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.AI;
using Raldevel.Physics;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;
using Raldevel.Player;

namespace Raldevel.Units.Others
{
    public class Boss02MainGunTurret : BaseTurret
    {
        #region Fields
        private string gunSound = "Explosion 02";

        /// <summary>
        /// Current fight phase, 1 to 3; it only ever moves forward, one step per Update.
        /// </summary>
        int phase = 1;
        /// <summary>
        /// Which of the current phase's two pattern sequences is active, 1 or 2; HandlePhase flips
        /// it on every interval.
        /// </summary>
        int stage = 1;

        /// <summary>
        /// Cleared by Update when a new phase begins; HandlePhase then resets phaseTime and sets it
        /// again. It starts true, so phase 1 keeps the timer's initial zero.
        /// </summary>
        bool phaseStarted;
        /// <summary>
        /// These two flags ensure each phase transition clears phaseStarted only once.
        /// </summary>
        bool phase2Loaded;
        bool phase3Loaded;
        /// <summary>
        /// Time accumulated from zTime.F since the last sequence swap or phase start.
        /// </summary>
        float phaseTime;

        /// <summary>
        /// Separate close-range weapon, driven only by CheckTooClose, independent of the
        /// difficulty-chosen main gun.
        /// </summary>
        WeaponSystem enrageGun;
        #endregion

        #region Properties
        public float FireInterval { get; set; }

        public float WaitTime { get; set; }

        public bool Enabled { get; set; }

        public EnemyAI ThisAi { get; set; }
        #endregion

        public Boss02MainGunTurret(ZModel model, int difficulty, ContentManager content,
            float angle, Vector3 position, EnemyShip owner)
            : base(model, difficulty, content, owner, angle, MathHelper.ToRadians(45))
        {
            CollisionBody.Position = position;

            mainGun.MountPosition = new Vector3(0, 0, -35);

            phaseStarted = true;

            // Fires 20 bullets spread across a full circle (TwoPi) with no separation, so one shot
            // makes a ring around the turret.
            enrageGun = new EnergyWeapon(1, 1, 0.5f, content, gunSound, owner,
                BulletFactory.CreateData(BulletTypeEnum.GreenBullet))
                            {
                                BulletCount = 20,
                                AngleSpread = MathHelper.TwoPi,
                                FiringMode = FiringMode.front,
                                NormalSpeed = new SpeedData(500f, 1f, 1f, 1f),
                                Separation = 0f
                            };
            // Registers the enrage gun's sound under SecondaryAttack, which CheckTooClose plays
            // when that gun fires.
            Sounds.Add(new SoundConnector(SoundOccurence.SecondaryAttack,
                            enrageGun.Sound, false));
            mainGun.ReloadHaste = 0.9f;
            mainGun.BulletAlignment = Alignment.HitPlayerOnly;
            enrageGun.BulletAlignment = Alignment.HitPlayerOnly;
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(
                new Sphere(Vector3.Zero, 75f));
        }

        /// <summary>
        /// Alternates the pattern sequence within the current phase. Phases 1 and 2 swap every 10
        /// of phaseTime, using sequences 0/1 and 2/3; phase 3 swaps every 5, using 4/5. For
        /// example, in phase 2 with stage 1, reaching 10 selects sequence 3 and stage 2. The next
        /// 10 returns to sequence 2.
        /// </summary>
        private void HandlePhase(ZGameTime zTime)
        {
            // Runs on the same Update that switched phase, so the new phase's first sequence gets
            // a full interval before the first swap.
            if (!phaseStarted)
            {
                phaseTime = 0;
                phaseStarted = true;
            }

            phaseTime += zTime.F;

            if(phaseTime >= 10 && phase == 1)
            {
                phaseTime = 0;

                if (stage == 1)
                {
                    stage = 2;
                    (mainGun as PatternWeapon).Sequence = 1;
                    SetHoming(true);
                }
                else if (stage == 2)
                {
                    stage = 1;
                    (mainGun as PatternWeapon).Sequence = 0;
                    SetHoming(true);
                }
            }
            else if(phaseTime >= 10 && phase == 2)
            {
                phaseTime = 0;

                if(stage == 1)
                {
                    stage = 2;
                    (mainGun as PatternWeapon).Sequence = 3;
                    SetHoming(true);
                }
                else if(stage == 2)
                {
                    stage = 1;
                    (mainGun as PatternWeapon).Sequence = 2;
                    SetHoming(true);
                }
            }
            else if(phaseTime >= 5 && phase == 3)
            {
                phaseTime = 0;

                if (stage == 1)
                {
                    stage = 2;
                    (mainGun as PatternWeapon).Sequence = 5;
                    // Phase 3 turns the gun more slowly while its patterns alternate more often.
                    SetHoming(false);
                }
                else if (stage == 2)
                {
                    stage = 1;
                    (mainGun as PatternWeapon).Sequence = 4;
                    SetHoming(false);
                }
            }
        }

        /// <summary>
        /// Called on every sequence swap. It resets mainGun.BlasterLast to -1, then picks a turning
        /// speed of 5 when homing or 2 when not.
        /// </summary>
        private void SetHoming(bool value)
        {
            mainGun.BlasterLast = -1;

            if(value)
            {
                CollisionBody.TurningSpeed = 5f;
            }
            else
            {
                CollisionBody.TurningSpeed = 2f;
            }
        }

        /// <summary>
        /// The phase checks must run before HandlePhase, because HandlePhase sets phaseStarted
        /// again. Example with MaxHitPoints 1000: at 590 HP the gun moves to phase 2, sequence 2.
        /// At 290 HP it moves to phase 3, sequence 4. If one hit takes the ship from 700 to 250,
        /// the else-if means phase 2 is entered on this Update and phase 3 on the next.
        /// </summary>
        public override bool Update(ZGameTime zTime)
        {
            if(phase == 1 && ownerShip.HitPoints < ownerShip.MaxHitPoints * 0.6f)
            {
                if (!phase2Loaded)
                {
                    phaseStarted = false;
                    phase2Loaded = true;
                }

                if (!phaseStarted)
                {
                    phase = 2;
                    stage = 1;
                    (mainGun as PatternWeapon).Sequence = 2;
                }
            }
            else if (phase == 2 && ownerShip.HitPoints < ownerShip.MaxHitPoints * 0.3f)
            {
                if (!phase3Loaded)
                {
                    phaseStarted = false;
                    phase3Loaded = true;
                }

                if (!phaseStarted)
                {
                    phase = 3;
                    stage = 1;
                    (mainGun as PatternWeapon).Sequence = 4;
                }
            }

            HandlePhase(zTime);

            var result = base.Update(zTime);

            // The enrage check is skipped once the owner is killed; in that case the enrage gun's
            // Update is skipped too.
            if(!Owner.Killed)
            {
                CheckTooClose(zTime);
            }

            return result;
        }

        /// <summary>
        /// Looks up the player service on every call and fires the enrage gun when the closest
        /// player body is within 100 units; the squared distance is compared against 10000. The
        /// enrage gun's Update runs every time, whether or not it fired.
        /// </summary>
        private void CheckTooClose(ZGameTime zTime)
        {
            IRaldevelPlayerService playService =
                (IRaldevelPlayerService)Z.Services.GetService(typeof(IRaldevelPlayerService));

            var closest2 = playService.GetClosestPlayerBody(CollisionBody);

            if (Vector3.DistanceSquared(closest2.Position, CollisionBody.Position) < 10000f)
            {
                // The sound plays only when Shoot reports that a shot actually went out.
                if (enrageGun.Shoot(zTime, CollisionBody))
                {
                    Play2DSound(SoundOccurence.SecondaryAttack);
                }
            }

            enrageGun.Update(zTime);
        }

        #region Difficulty
        /// <summary>
        /// Every difficulty uses the same health of 9999999 and the same pattern file,
        /// boss02pattern, reading the pattern set for its own level number.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(9999999,
                            new PatternWeapon(content, gunSound, ownerShip, 
                                BulletPatternFactory.ReadPatterns(content, 1, "boss02pattern"),
                                CreateBulletData(1)));
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(9999999,
                new PatternWeapon(content, gunSound, ownerShip, 
                    BulletPatternFactory.ReadPatterns(content, 2, "boss02pattern"),
                    CreateBulletData(2)));
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(9999999,
                new PatternWeapon(content, gunSound, ownerShip, 
                    BulletPatternFactory.ReadPatterns(content, 3, "boss02pattern"),
                    CreateBulletData(3)));
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(9999999,
                new PatternWeapon(content, gunSound, ownerShip, 
                    BulletPatternFactory.ReadPatterns(content, 4, "boss02pattern"),
                    CreateBulletData(4)));
        }
        #endregion

        #region Weapon Data
        /// <summary>
        /// Returns six bullet types in a fixed order, for every difficulty; the CyanBullet entry
        /// appears twice.
        /// </summary>
        protected static List<BulletData> CreateBulletData(int difficulty)
        {
            var result = new List<BulletData>
                {
                    BulletFactory.CreateData(BulletTypeEnum.CyanBullet),
                    BulletFactory.CreateData(BulletTypeEnum.TriangleShard),
                    BulletFactory.CreateData(BulletTypeEnum.ArrowBullet),
                    BulletFactory.CreateData(BulletTypeEnum.BigBlueBullet),
                    BulletFactory.CreateData(BulletTypeEnum.CyanBullet),
                    BulletFactory.CreateData(BulletTypeEnum.FlowerBullet)
                };

            return result;
        }
        #endregion
    }
}
