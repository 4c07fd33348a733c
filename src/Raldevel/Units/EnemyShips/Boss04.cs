/*
 * Runs a boss that owns two turret enemies and two pattern weapons on top of the main gun
 * inherited from BossShip. The constructor builds and registers the turrets, tunes the thrusters
 * and turns plasma fire on. The difficulty methods create PlasmaLauncher and RearWeapons from
 * pattern level 1 to 4, and the constructor body expects PlasmaLauncher to exist already. Each
 * Update drives the turrets and both pattern weapons before the base update, while Shoot fires
 * whichever weapons are switched on. Nothing in the class calls the public chase, speed and
 * enable/disable methods, so callers decide their order.
 */
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Weapons;
using Raldevel.AI;
using Raldevel.Level;
using Raldevel.Graphics;
using static Raldevel.Common.StupidLinker;
using Raldevel.Common;
using NFysics.Collisions;
using NFysics.Common;
using Raldevel.Physics;
using Raldevel.Units.Others;
using static Raldevel.Story.GameData;

namespace Raldevel.Units.EnemyShips
{
    public class Boss04 : BossShip
    {
        /// <summary>
        /// Set by SetChase once its timer passes 1.0, and it stays true because nothing here clears
        /// it.
        /// </summary>
        public bool chaseStarted
        {
            get;
            set;
        }

        private bool playRearSound;
        
        /// <summary>
        /// When true, Shoot skips the inherited main gun while the pattern weapons keep firing
        /// according to their own flags.
        /// </summary>
        public bool mainGunDisabled
        {
            get;
            set;
        }

        /// <summary>
        /// Sums zTime.F over SetChase calls and is never reset, so the chase threshold is crossed
        /// only once per boss.
        /// </summary>
        private float timer = 0;
        
        /// <summary>
        /// Fixed two-slot array; Update, TurretsDestoryed and EnableTurrets index slots 0 and 1
        /// directly and rely on InitializeTurrets having filled both.
        /// </summary>
        public Enemy[] turrets = new Enemy[2];
        /// <summary>
        /// Feeds the RearAttack sound connector, which Shoot plays when RearWeapons reports a shot.
        /// </summary>
        private string rearSoundName = "laser";
        /// <summary>
        /// Passed to both pattern weapons. Field initializers run before the base constructor, so
        /// this value is already set if the difficulty methods are reached from there.
        /// </summary>
        private string soundName = "laser";
        /// <summary>
        /// Same health at every difficulty; only the pattern level read from the files changes.
        /// </summary>
        private const int baseHealth = 650000;
        private const string plasmaPatternFile = "boss04plasmapattern";
        private const string rearPatternFile = "boss04rearpattern";

        /// <summary>
        /// Updated every frame in Update, but fires only while plasmaFiring is true.
        /// </summary>
        public PatternWeapon PlasmaLauncher;
        public PatternWeapon RearWeapons;
        /// <summary>
        /// Starts off, so the rear weapons stay silent until a caller uses EnableRear.
        /// </summary>
        bool rearFiring = false;
        /// <summary>
        /// Starts false, but the constructor calls EnablePlasmas, so plasma fire is on from spawn.
        /// </summary>
        bool plasmaFiring = false;

        public Boss04(ZModel model, int difficulty, ContentManager content, LightSettings settings)
            : base(model, difficulty, content)
        {
            flashMultiplier = 200.0f;
            CollisionBody = NFysics.BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0.1f);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 380000;

            Sounds.Add(new SoundConnector(SoundOccurence.RearAttack,rearSoundName,false));
            ExplodingHealth = 7000;
            Explosion = new MultiTargetExplosion(250.0f, 500.0f);
            Explosion.ExplosionType = ExplosionType.Boss;
            outsideTimeAliveAfterBoxed = 500;
            // The first speed value starts at 0; SetChase and the phase methods later push
            // replacement speeds to the collision body.
            MovementSpeed = new SpeedData(0.0f, 1300, 300, 5.0f);
            // Three thrusters: one centred, and two mirrored at x = ±46 and turned 15° either way
            // about Y. Every mount position is scaled by 1.1, so 46 becomes 50.6 and 84 becomes
            // 92.4.
            thrusters.Add(new BasicThruster()
            {
                MountPosition = new Vector3(0.0f, 18, 84)*1.1f
            });
            thrusters.Add(new FreeThruster(Matrix.CreateRotationY(MathHelper.ToRadians(15.0f)))
            {
                MountPosition = new Vector3(46, 18, 81) * 1.1f
            });
            thrusters.Add(new FreeThruster(Matrix.CreateRotationY(MathHelper.ToRadians(-15.0f)))
            {
                MountPosition = new Vector3(-46, 18, 81) * 1.1f
            });
            // Applies the same particle settings to every entry in thrusters. The typed foreach
            // casts each entry to BasicThruster. An interval of 1/300 gives roughly one particle
            // every 0.0033 time units.
            foreach (BasicThruster thruster in thrusters)
            {
                thruster.EngineParticleInterval = 1 / 300f;
                thruster.ParticleSpeed = 60;
                thruster.ThrustScatter = 10f;
                thruster.ParticleType = SpecialParticleType.BigFire;
            }

            // The turrets must exist before the first Update, because Update dereferences both
            // slots unconditionally.
            InitializeTurrets(content, settings);
            EnablePlasmas();
            percentRewardInterval = 1.0f;

            //Set first blaster activation sooner
            PlasmaLauncher.BlasterLast = -4.0f;

        }

        /// <summary>
        /// Decides in Update whether the turrets run through their Enemy wrapper with homing AI or
        /// only as bare ships; EnableTurrets sets it.
        /// </summary>
        public bool TurretsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Called repeatedly, it adds the frame's zTime.F. Once the total exceeds 1.0 it applies
        /// the chase speeds (first value 500) and sets chaseStarted, and every later call reapplies
        /// the same speeds.
        /// </summary>
        public void SetChase(ZGameTime zTime)
        {
            timer += zTime.F;
            if (timer > 1.0f)
            {
                CollisionBody.SetSpeeds(new SpeedData(500, 1300, 300, 3.0f));
                chaseStarted = true;
            }
        }

        /// <summary>
        /// Each speed setter pushes a new SpeedData to the collision body. The first value is 50
        /// here, 300 in phase 2 and 150 in phases 3 and 4, while the second and third values stay
        /// 1300 and 300.
        /// </summary>
        public void SetSlow()
        {
            CollisionBody.SetSpeeds(new SpeedData(50, 1300, 300, 5.0f));
        }

        public void Phase2Speeds()
        {
            CollisionBody.SetSpeeds(new SpeedData(300, 1300, 300, 2.0f));
        }

        public void Phase3Speeds()
        {
            CollisionBody.SetSpeeds(new SpeedData(150, 1300, 300, 2.0f));
        }

        /// <summary>
        /// Same values as phase 3, plus the two extra SpeedData arguments 3 and 3 that only this
        /// setter supplies.
        /// </summary>
        public void Phase4Speeds()
        {
            CollisionBody.SetSpeeds(new SpeedData(150, 1300, 300, 2.0f, 3, 3));
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // Collision is a single cylinder raised 30 units on Y, with 115 and 70 passed as its
            // dimensions.
            return new CollisionSkin(new Cylinder(new Vector3(0, 30, 0), 115, 70));
        }
        /// <summary>
        /// The setter calls CreateLife only on the first change from alive to killed. Setting true
        /// again while already killed, or setting false, does not create another.
        /// </summary>
        public override bool Killed
        {
            get
            {
                return base.Killed;
            }
            set
            {
                if (base.Killed == false)
                    if (value)
                    {
                        CreateLife();
                    }
                base.Killed = value;
            }
        }

        /// <summary>
        /// True only when both turret ships report Killed; a single surviving turret makes it
        /// return false.
        /// </summary>
        public bool TurretsDestoryed()
        {
            if (turrets[0].Ship.Killed && turrets[1].Ship.Killed)
                return true;
            return false;
        }

        /// <summary>
        /// Moves the boss's alignment to Team3 and arms both turrets, giving each a sphere skin of
        /// radius 28 and the rigid collision type. TurretsEnabled then makes Update drive their AI.
        /// </summary>
        public void EnableTurrets()
        {
            Alignment = Alignment.Team3;
            turrets[0].Ship.CollisionBody.CollisionSkin = new CollisionSkin(new Sphere(Vector3.Zero, 28));
            turrets[1].Ship.CollisionBody.CollisionSkin = new CollisionSkin(new Sphere(Vector3.Zero, 28));

            (turrets[0].Ship as Boss04Turret).Enabled = true;
            (turrets[1].Ship as Boss04Turret).Enabled = true;
            turrets[0].Ship.CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            turrets[1].Ship.CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            TurretsEnabled = true;
        }

        /// <summary>
        /// A killed boss fires nothing. Otherwise each pattern weapon fires only when its flag is
        /// on, and its sound plays only when its Shoot call returns true. The main gun runs last
        /// unless mainGunDisabled is set.
        /// </summary>
        public override void Shoot(ZGameTime zTime)
        {
            if (Killed)
                return;

            if (plasmaFiring && PlasmaLauncher.Shoot(zTime, CollisionBody))
            {
                Play2DSound(SoundOccurence.Attack);
            }

            if (rearFiring && RearWeapons.Shoot(zTime, CollisionBody))
            {
                Play2DSound(SoundOccurence.RearAttack);
            }

            if (!mainGunDisabled)
                base.Shoot(zTime);
        }

        /// <summary>
        /// Turrets are updated every frame. Before EnableTurrets, only their ships update, without
        /// the AI wrapper.
        /// </summary>
        public override bool Update(ZGameTime zTime)
        {
            if (TurretsEnabled)
            {
                turrets[0].Update(zTime);
                turrets[1].Update(zTime);
            }
            else
            {
                turrets[0].Ship.Update(zTime);
                turrets[1].Ship.Update(zTime);
            }

            // When one turret dies, the other is put in AngryMode, and this is called again every
            // frame. Turret 0 is checked first, so if both are dead AngryMode is called only on
            // turret 1.
            if (turrets[0].Ship.Killed)
            {
                (turrets[1].Ship as Boss04Turret).AngryMode();
            }
            else if (turrets[1].Ship.Killed)
            {
                (turrets[0].Ship as Boss04Turret).AngryMode();
            }

            // Both pattern weapons update every frame whether or not their firing flag is set.
            PlasmaLauncher.Update(zTime);
            RearWeapons.Update(zTime);
            return base.Update(zTime);
        }

        public void DisablePlasmas()
        {
            plasmaFiring = false;
        }

        public void EnablePlasmas()
        {
            plasmaFiring = true;
        }

        public void DisableRear()
        {
            rearFiring = false;
        }

        public void EnableRear()
        {
            rearFiring = true;
        }

        /// <summary>
        /// Builds both turrets from the same model path with slot indices 0 and 1 and this boss as
        /// owner, and gives each a homing AI that predicts in world space.
        /// </summary>
        private void InitializeTurrets(ContentManager content, LightSettings settings)
        {
            turrets[0] = new Enemy();
            turrets[0].Ship = new Boss04Turret(new BossCombinationModel(string.Format("bossships{0}boss04turret", Path.DirectorySeparatorChar), content, settings), GetData.Difficulty, 0, content,this);
            turrets[0].AI = new EnemyAI(new HomingPattern(turrets[0].Ship)
            {
                HomingType = HomingType.PredictWorld
            });
            turrets[1] = new Enemy();
            turrets[1].Ship = new Boss04Turret(new BossCombinationModel(string.Format("bossships{0}boss04turret", Path.DirectorySeparatorChar), content, settings), GetData.Difficulty, 1, content, this);
            turrets[1].AI = new EnemyAI(new HomingPattern(turrets[1].Ship)
            {
                HomingType = HomingType.PredictWorld
            });

            (turrets[0].Ship as Boss04Turret).WaitTime = 0;
            (turrets[1].Ship as Boss04Turret).WaitTime = (turrets[1].Ship as Boss04Turret).FireInterval / 2;
            // Before this, turret 0's WaitTime is set to 0 and turret 1's to half its
            // FireInterval, so the two start half an interval apart; an interval of 2 gives waits
            // of 0 and 1. The turrets are then registered as separate ships with the unit engine,
            // and their sounds with the sound service.
            IUnitEngineService unitService = (IUnitEngineService)Z.Services.GetService(typeof(IUnitEngineService));
            unitService.RegisterShip(turrets[0].Ship);
            unitService.RegisterShip(turrets[1].Ship);
            StupidLinker.SoundService.RegisterSounds(ref turrets[0].Ship.Sounds);
            StupidLinker.SoundService.RegisterSounds(ref turrets[1].Ship.Sounds);
        }

        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime, DordeRel.Graphics.Camera cam)
        {
            base.Draw(gameTime, cam);
        }

        /// <summary>
        /// Each difficulty method builds both weapons from the pattern files at its own level (1
        /// Easy up to 4 Insane) with the same bullet lists. It returns baseHealth with null as the
        /// weapon argument.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            PlasmaLauncher = new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 1, plasmaPatternFile),
                    CreatePlasmaBulletData());

            RearWeapons = new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 1, rearPatternFile),
                    CreateRearBulletData());
            
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            PlasmaLauncher = new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 2, plasmaPatternFile),
                    CreatePlasmaBulletData());
            
            RearWeapons = new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 2, rearPatternFile),
                    CreateRearBulletData());

            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            PlasmaLauncher = new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 3, plasmaPatternFile),
                    CreatePlasmaBulletData());

            RearWeapons = new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 3, rearPatternFile),
                    CreateRearBulletData());

            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            PlasmaLauncher = new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 4, plasmaPatternFile),
                    CreatePlasmaBulletData());

            RearWeapons = new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 4, rearPatternFile),
                    CreateRearBulletData());

            return new DifficultyProperty(baseHealth, null);
        }

        /// <summary>
        /// Returns a new list on each call, so each weapon gets its own list, holding cyan, purple
        /// ball and blue bullets in that order.
        /// </summary>
        private static List<BulletData> CreatePlasmaBulletData()
        {
            List<BulletData> list = new List<BulletData>();
            BulletData bulletData = new BulletData(0, "", 0, 0, new SpeedData());
            bulletData = BulletFactory.CreateData(BulletTypeEnum.CyanBullet);
            list.Add(bulletData);
           	bulletData = BulletFactory.CreateData(BulletTypeEnum.PurpleBall);
            list.Add(bulletData);
            bulletData = BulletFactory.CreateData(BulletTypeEnum.BlueBullet);
            list.Add(bulletData);

            return list;
        }

        /// <summary>
        /// Rear bullet list in fixed order: big flower, three-shot, then flower.
        /// </summary>
        private static List<BulletData> CreateRearBulletData()
        {
            List<BulletData> list = new List<BulletData>();
            BulletData bulletData = new BulletData(0, "", 0, 0, new SpeedData());
            bulletData = BulletFactory.CreateData(BulletTypeEnum.BigFlowerBullet);
            list.Add(bulletData);
            list.Add(BulletFactory.CreateData(BulletTypeEnum.ThreeShotBullet));
            list.Add(BulletFactory.CreateData(BulletTypeEnum.FlowerBullet));
            return list;
        }
    }
}
