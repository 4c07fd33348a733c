/*
 * Builds a stationary boss that carries five turrets and runs its own pattern gun. Each frame it
 * works out how much health the turrets have left and uses that to set the turrets' reload speeds.
 * It also uses its own remaining health to move through four attack phases. The constructor
 * creates the turrets and adds them as children. AddChildrenToSystems must then give them AI and
 * register them with the unit engine. The Killed and HasExpired setters pass the boss's state down
 * to every turret.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Units.Others;
using Raldevel.Graphics;
using Raldevel.Weapons;
using DordeRel.Audio;
using Raldevel.Physics;
using Raldevel.AI;
using Raldevel.Common;
using Raldevel.Level;
using NFysics.Collisions;
using System.IO;

namespace Raldevel.Units.EnemyShips
{
    public class MachinaeBoss : BossShip
    {
        /// <summary>
        /// The same health value is used for all four difficulty levels; only the pattern set read
        /// from the file changes.
        /// </summary>
        const int baseHealth = 375000;
        /// <summary>
        /// The order of this list matters. Update reaches the invisible centre turret as
        /// Turrets[4], so it must stay the fifth one added.
        /// </summary>
        public List<Enemy> Turrets = new List<Enemy>();

        /// <summary>
        /// Capped at 4, so the phase 0 and phase 2 reload formula in Update tops out at 1.1 + 4/10
        /// = 1.5.
        /// </summary>
        readonly int difficulty;
        /// <summary>
        /// Counts up by the frame time in Update and is reset to 0 when phase 2 or phase 3 begins.
        /// Phase 3 uses it to ramp up the main gun's reload speed.
        /// </summary>
        float timeSpent;

        /// <summary>
        /// The current attack phase, from 0 to 3. It only ever goes up, and it is written to the
        /// main gun's Sequence when it changes.
        /// </summary>
        int patternType;
        const string patternFileName = "machinaepatterns";
        Vector3 mountPosition = new Vector3(0f, 0f, 60f);
        string soundName = "weakshot";

        public MachinaeBoss(ZModel model, int difficulty,
            ContentManager content, LightSettings settings)
            : base(model, difficulty, content)
        {

            // Only the field is capped. The turrets below are given the constructor's uncapped
            // difficulty argument.
            this.difficulty = Math.Min(difficulty, 4);
            shipShape = new Vector3(0.6f, 0.4f - 0f, 0.4f);
            model.Scale(0.75f);
            flashMultiplier = 200;
            DontDropOnDead = true;
            CollisionBody = BodyFactory.CreateBody(BodyType.Simple, false);
            CollisionBody.Lock = BodyLocks.None;
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 100000000;
            Alignment = Alignment.Solid;
            Explosion = new MultiTargetExplosion(100, 200);

            // A near-zero movement speed keeps this boss effectively stationary.
            MovementSpeed = new NFysics.Common.SpeedData(0.000000001f, 0, 5.0f, 0.000000001f);
            percentRewardInterval = 2f;
            
            // There are two matching pairs of turrets placed mirror-image on x (±300 and ±200),
            // alternating between the two turret types. The fifth is the Invisible type near the
            // centre.
            Enemy enemy = new Enemy();
            enemy.Ship = new MachinaeTurret(new BossCombinationModel(@"bossships" + Path.DirectorySeparatorChar + "ufo3turret",
                content, settings), difficulty, MachinaeTurret.MachinaeTurretType.VerticalTriangles, content, this);
            enemy.Ship.CollisionBody.Position = new Vector3(-300f, 0f, -170f);
            Turrets.Add(enemy);
            
            enemy = new Enemy();
            enemy.Ship = new MachinaeTurret(new BossCombinationModel(@"bossships"+Path.DirectorySeparatorChar+"boss02maingun_modded",
                content, settings), difficulty, MachinaeTurret.MachinaeTurretType.StraightTriangles, content, this);
            enemy.Ship.CollisionBody.Position = new Vector3(-200f, 0f, -120f);
            Turrets.Add(enemy);

            enemy = new Enemy();
            enemy.Ship = new MachinaeTurret(new BossCombinationModel(@"bossships" + Path.DirectorySeparatorChar + "ufo3turret",
                content, settings), difficulty, MachinaeTurret.MachinaeTurretType.VerticalTriangles, content, this);
            enemy.Ship.CollisionBody.Position = new Vector3(200f, 0f, -120f);
            Turrets.Add(enemy);
            
            enemy = new Enemy();
            enemy.Ship = new MachinaeTurret(new BossCombinationModel(@"bossships"+Path.DirectorySeparatorChar+"boss02maingun_modded",
                content, settings), difficulty, MachinaeTurret.MachinaeTurretType.StraightTriangles, content, this);
            enemy.Ship.CollisionBody.Position = new Vector3(300f, 0f, -170f);
            Turrets.Add(enemy);

            enemy = new Enemy();
            enemy.Ship = new MachinaeTurret(new CombinationModel(@"enemyships" + Path.DirectorySeparatorChar + "ufontykki", content, settings), difficulty,
                MachinaeTurret.MachinaeTurretType.Invisible, content, this);
            enemy.Ship.CollisionBody.Position = new Vector3(0f, 0f, -40f);
            Turrets.Add(enemy);

            HasChildren = true;
            // Each turret becomes a child ship, and its sounds are registered once here when the
            // boss is built.
            foreach (Enemy turret in Turrets)
            {
                children.Add((EnemyShip)turret.Ship);
                StupidLinker.SoundService.RegisterSounds(ref turret.Ship.Sounds);
            }

            mainGun.BulletAlignment = Alignment.HitPlayerOnly;
        }

        /// <summary>
        /// The turrets are not registered anywhere until this runs. It gives each one a homing AI
        /// that predicts the turret angle and registers it with the unit service. It also makes
        /// each turret's body ignore the boss's Id, so turrets mounted inside the boss's collision
        /// box do not collide with it.
        /// </summary>
        public override void AddChildrenToSystems(Level.IUnitEngineService unitService)
        {
            foreach (Enemy turret in Turrets)
            {
                turret.AI = new EnemyAI(new HomingPattern(turret.Ship) { HomingType = HomingType.PredictTurretAngle });
                turret.AI.ShootAtBottom = true;
                unitService.RegisterShip(turret.Ship);
                turret.Ship.CollisionBody.AddToIgnore(Id);
            }
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // The cuboid runs from x = -340 to x = 340 at the same y and z, spanning the full
            // width covered by the turret mounts at ±300.
            return new CollisionSkin(new YawAlignedCuboid(new Vector3(-340f, -70, 40), new Vector3(340f, -70, 40), 160, 300f));
            
        }

        public override bool Update(ZGameTime zTime)
        {
            // Each turret's Enemy (ship plus AI) is updated before the boss's own update, which
            // happens last in base.Update.
            timeSpent += zTime.F;
            foreach (Enemy enemy in Turrets)
            {
                enemy.Update(zTime);
            }

            // The maximum counts every turret, including dead ones, while the total counts only
            // living turrets. The ratio therefore falls to 0 as turrets die.
            float turretMaxHealth = 0;
            float turretTotalHealth = 0;
            int deadTurrets = 0;
            foreach (Enemy enemy in Turrets)
            {
                enemy.Ship.Shooting = true;
                turretMaxHealth += enemy.Ship.MaxHitPoints;
                if (!enemy.Ship.Killed)
                    turretTotalHealth += enemy.Ship.HitPoints;
                else
                    deadTurrets++;
            }

            // Example: all turrets at full health gives 1.5 - 1 = 0.5. Half of the total turret
            // health gone gives 1.0. All turrets dead gives 1.5. The surviving turrets fire faster
            // as the others take damage.
            float turretMultiplier = 1.5f - turretTotalHealth / turretMaxHealth;
                
            foreach (Enemy enemy in Turrets)
            {
                if ((enemy.Ship as MachinaeTurret).Type == MachinaeTurret.MachinaeTurretType.Invisible)
                    enemy.Ship.mainGun.ReloadHaste = 4 - turretTotalHealth / turretMaxHealth * 2;
                else
                    enemy.Ship.mainGun.ReloadHaste = turretMultiplier;
            }



            // The thresholds are checked from lowest to highest and each only applies if the phase
            // is still below it. A single big hit can therefore jump straight to phase 3 without
            // passing through 1 and 2, and a phase is never entered twice. Phase 3 also resets
            // timeSpent so the ramp below starts at 1.
            if (hitPoints / MaxHitPoints < 0.30f && patternType < 3)
            {
                timeSpent = 0;
                patternType = 3;
                (mainGun as PatternWeapon).Sequence = patternType;
                (mainGun as PatternWeapon).BlasterLast = -1f;

                // The centre turret's gun is switched to sequence 2 and its PatternIndex is reset
                // to 0.
                Turrets[4].Ship.mainGun.BlasterLast = -2f;
                (Turrets[4].Ship.mainGun as PatternWeapon).Sequence = 2;
                (Turrets[4].Ship.mainGun as PatternWeapon).PatternIndex = 0;
            }
            else if (hitPoints / MaxHitPoints < 0.525f && patternType < 2)
            {
                // The phase number becomes the main gun's sequence. The centre turret moves to
                // sequence 1.
                patternType = 2;
                (mainGun as PatternWeapon).Sequence = patternType;
                (mainGun as PatternWeapon).BlasterLast = -1f;
                timeSpent = 0;

                (Turrets[4].Ship.mainGun as PatternWeapon).Sequence = 1;
                Turrets[4].Ship.mainGun.BlasterLast = -2f;
                (Turrets[4].Ship.mainGun as PatternWeapon).PatternIndex = 0;
            }
            else if (hitPoints / MaxHitPoints < 0.75f && patternType < 1)
            {
                // Phase 1 changes the centre turret's BlasterLast and PatternIndex but leaves its
                // Sequence unchanged.
                patternType = 1;
                (mainGun as PatternWeapon).Sequence = patternType;
                (mainGun as PatternWeapon).BlasterLast = -1f;
                Turrets[4].Ship.mainGun.BlasterLast = -2f;
                (Turrets[4].Ship.mainGun as PatternWeapon).PatternIndex = 0;
            }

            // In phase 3: 1 + min(t/40, 0.5), so the reload speed grows from 1 to 1.5 when t
            // reaches 20. In phase 1: 0.6 + 0.1 per dead turret, giving at most 1.1 with all five
            // dead. Otherwise: 1.1 + difficulty/10, for example 1.3 at difficulty 2.
            if (patternType == 3)
                mainGun.ReloadHaste =  1 + Math.Min(timeSpent / 40f, 0.5f);
            else
                if (patternType == 1)
                    mainGun.ReloadHaste = 0.6f + deadTurrets * 0.1f;
                else
                    mainGun.ReloadHaste = 1.1f +  difficulty / 10f;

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
                // Expiring the boss also expires every turret, so none are left behind on their
                // own.
                foreach (Enemy enemy in Turrets)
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
                // Only the change from alive to dead calls CreateLife and kills all the turrets.
                // Setting true again, or setting false, only updates the base value.
                if (Killed == false)
                {
                    if (value == true)
                    {
                        CreateLife();
                        foreach (Enemy enemy in Turrets)
                            enemy.Ship.Killed = value;

                    }
                }
                base.Killed = value;
            }
        }
        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Each difficulty reads its own pattern set (levels 1 to 4) from the same pattern file
            // and mounts the gun at the shared mount position.
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, soundName, this,
                BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, soundName, this,
                BulletPatternFactory.ReadPatterns(content, 2, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, soundName, this, 
                BulletPatternFactory.ReadPatterns(content, 3, patternFileName), CreateBulletData()) { MountPosition = mountPosition }); 
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, soundName, this,
                BulletPatternFactory.ReadPatterns(content, 4, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        /// <summary>
        /// Each call returns a new list holding one violet bullet type, used by every difficulty's
        /// pattern weapon.
        /// </summary>
        protected static List<BulletData> CreateBulletData()
        {
            return new List<BulletData>()
            {
                BulletFactory.CreateData(BulletTypeEnum.Violetbullet)
            };
        }
    }
}
