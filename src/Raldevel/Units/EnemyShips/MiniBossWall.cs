/*
 * Builds a wall-shaped boss that carries four cannon turrets in a row and runs a three-phase
 * firing script from its own Update. The constructor creates the turrets with firing off.
 * AddChildrenToSystems later gives each turret an aiming AI and registers it with the unit
 * service. Update first advances every turret, then holds fire until all turrets are inside the
 * box, switches them to pattern 0 when health drops to 70 percent, and from then on alternates two
 * patterns on a timer that shortens as health falls. Expiry is pushed down to the turrets, and the
 * first kill calls CreateLife.
 */
namespace Raldevel.Units.EnemyShips
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using DordeRel.Audio;
    using DordeRel.Common;
    using DordeRel.Graphics;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using NFysics;
    using NFysics.Collisions;
    using NFysics.Common;
    using Raldevel.AI;
    using Raldevel.Graphics;
    using Raldevel.Level;
    using Raldevel.Physics;
    using Raldevel.Story;
    using Raldevel.Units.Others;
    using Raldevel.Weapons;

    ///////////////////////////////////////////////////////////////////////////////////////////
    // MiniBossWall
    ///////////////////////////////////////////////////////////////////////////////////////////
    public class MiniBossWall : BossShip
    {
        ///////////////////////////////////////////
        // Constructor
        ///////////////////////////////////////////
        public MiniBossWall(ZModel model, int difficulty, ContentManager content, LightSettings settings) :
            base(model, difficulty, content)
        {
            this.shipShape = new Vector3(0.8f, 0.5f, 0.4f);

            // The clamped value is stored for the phase-1 fire stagger in Update, where difficulty
            // 4 gives a multiplier of 1.2^0 = 1.
            this.difficulty = Math.Min(difficulty, 4);
            
            this.DontDropOnDead = true;
            this.CollisionBody = BodyFactory.CreateBody(BodyType.Simple, false, 0.1f);
            this.CollisionBody.Lock = BodyLocks.None;
            this.CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            this.CollisionBody.Mass = 100000000;
            this.Alignment = Alignment.Solid;
            this.Explosion = new MultiTargetExplosion(100, 200);
            this.MovementSpeed = new SpeedData(0.000000001f, 0, 5.0f, 0.000000001f);
            this.percentRewardInterval = 4.0f;

            // Turrets are spaced 98 apart along X, so i = 0..3 gives x = -190, -92, 6 and 104.
            // They are created silent, and phase 0 of Update turns them on.
            for (int i = 0; i < 4; ++i)
            {
                Enemy enemy = new Enemy();
                enemy.Ship = new MiniBossWallTurret(new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "wallbosscannon", content, settings ),
                    difficulty, content, this, i);
				enemy.Ship.CollisionBody.Position = new Vector3(-190 + i * 98, 0, 0);
				enemy.Ship.Shooting = false;
				Raldevel.Common.StupidLinker.SoundService.RegisterSounds(ref enemy.Ship.Sounds);
                this.turrets.Add(enemy);
            }
        }

        /// <summary>
        /// Each turret gets its own homing AI that predicts the turret angle and aims at the
        /// bottom, and is registered as a ship. Its body ignores this wall's Id, so a turret
        /// mounted on the wall does not collide with its carrier.
        /// </summary>
        public override void AddChildrenToSystems(IUnitEngineService unitService)
        {
            foreach (Enemy enemy in this.turrets)
            {
                enemy.AI = new EnemyAI(new HomingPattern(enemy.Ship) { HomingType = HomingType.PredictTurretAngle });
                enemy.AI.ShootAtBottom = true;
                unitService.RegisterShip(enemy.Ship);
                enemy.Ship.CollisionBody.AddToIgnore(this.Id);
            }
        }

        public override CollisionSkin CreateCollisionSkin()
        {
			// A single yaw-aligned box from x = -365 to x = 260 covers the whole wall, which is
			// wider than the turret row at x = -190 to 104.
			return new CollisionSkin(new YawAlignedCuboid(
				new Vector3(-365, -50, 0), new Vector3(260, -50, 0),
				110, 80));
        }


        /// <summary>
        /// Script state: phase 0 waits for the turrets, 1 fires the opening sequence and 2
        /// alternates patterns. timeSpent and patternType are used only in phase 2.
        /// </summary>
        int phase = 0;
        float timeSpent;
        int patternType;

        public override bool Update(ZGameTime zTime)
        {
            foreach (Enemy enemy in this.turrets)
                enemy.Update(zTime);

            // Phase 0 stays active until every turret reports InsideBox, and one turret outside
            // the box is enough to keep all of them silent.
            if (phase == 0)
            {
                bool isReady = true;
                foreach (Enemy enemy in this.turrets)
                    if (enemy.Ship.InsideBox == false)
                        isReady = false;

                if (isReady)
                {
                    phase = 1;
                    for (int i = 0; i < turrets.Count; ++i)
                    {
                        (turrets[i].Ship.mainGun as PatternWeapon).Sequence = 4;
                        turrets[i].Ship.Shooting = true;
                        // Each turret gets a more negative BlasterLast so their shots are offset.
                        // At difficulty 2, 1.2^2 * 0.25 = 0.36, so turrets 0..3 start at 0, -0.36,
                        // -0.72 and -1.08. A lower difficulty spreads them wider.
                        turrets[i].Ship.mainGun.BlasterLast = -i * (float)(Math.Pow(1.2f, 4 - difficulty)) * 0.25f;
                    }
                }
            }
            else if (phase == 1 && hitPoints / MaxHitPoints <= 0.7f)
            {
                // This runs once, when health is at or below 70 percent of max. Every turret gets
                // the same -1.5 offset, which drops the phase-1 stagger, and all switch to pattern
                // 0 together.
                phase = 2;
                for (int i = 0; i < turrets.Count; ++i)
                {
                    turrets[i].Ship.mainGun.BlasterLast = -1.5f;
                    (turrets[i].Ship as MiniBossWallTurret).ChangeToPattern(0);
                }
            }
            else if (phase == 2)
            {
                timeSpent += zTime.F;
                // The switch interval scales with the health ratio: 5 at full health, 3 at half
                // and close to 1 near zero.
                if (timeSpent > (1 + hitPoints / MaxHitPoints * 4))
                {
                    timeSpent = 0;
                    // patternType toggles between 0 and 1. Phase 2 begins on pattern 0 with
                    // patternType 0, so the first timed switch goes to pattern 1.
                    patternType = (patternType + 1) % 2;
                    foreach (Enemy enemy in this.turrets)
                    {
                        (enemy.Ship as MiniBossWallTurret).ChangeToPattern(patternType);
                        // Reload haste rises as health falls. A ratio of 1 gives 2 - 1.66667 =
                        // 0.33333, a ratio of 0.5 gives about 1.17, and a ratio of 0 gives 2.0.
                        enemy.Ship.mainGun.ReloadHaste = 2.0f - hitPoints / MaxHitPoints * (2.0f - 0.33333f);
                    }
                }
            }

            return base.Update(zTime);
        }

        public override bool HasExpired
        {
            get
            {
                return base.HasExpired;
            }

            set
            {
                // Every turret gets the flag before the wall itself, so the turrets expire
                // together with the wall.
                foreach (Enemy enemy in this.turrets)
                    enemy.Ship.HasExpired = value;

                base.HasExpired = value;
            }
        }


        public override bool Killed
        {
            get
            {
                return base.Killed;
            }
            set
            {
                // CreateLife runs only on the transition from not killed to killed, so setting
                // true again later does nothing extra.
                if (!base.Killed)
                {
                    if (value == true)
                    {
                        this.CreateLife();
                    }
                }

                base.Killed = value;
            }
        }

        /// <summary>
        /// All four difficulties give the same 220000 health and a null weapon, so every shot this
        /// boss makes comes from its turrets.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                null);
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                null);
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                null);
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                null);
        }


        private const int baseHealth = 220000;
        /// <summary>
        /// This clamped copy is read only by the phase-1 stagger. The turrets themselves were built
        /// with the unclamped constructor argument.
        /// </summary>
        private readonly int difficulty;

        /// <summary>
        /// Turret enemies are kept in creation order, and a turret's index sets both its X position
        /// and its fire stagger.
        /// </summary>
        private List<Enemy> turrets = new List<Enemy>();
    }
}
