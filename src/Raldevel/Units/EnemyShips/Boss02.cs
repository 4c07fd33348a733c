/*
 * Builds and runs a large boss ship that carries two sets of child ships: nineteen turrets and
 * twenty-one main gun turrets, each paired with its own homing AI. The constructor relies on the
 * difficulty method having already filled the two engine flame weapons, because it sets their
 * bullet alignment. It then builds the turrets and main guns, lists only the turrets as children,
 * loads a cuboid hit skin, and registers the children's sounds. Each Update drives the children,
 * makes the main guns and the big cannon flash with the hull, and switches the engine flames on
 * and off on a fixed cycle. Turret deaths reported through TurretKilled speed up the reloads of
 * the main guns and the cannon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Input;
using Raldevel.AI;
using Raldevel.Common;
using static Raldevel.Common.StupidLinker;
using Raldevel.Data;
using Raldevel.Graphics;
using Raldevel.Level;
using Raldevel.Physics;
using Raldevel.Story;
using static Raldevel.Story.GameData;
using Raldevel.Units.Others;
using Raldevel.Weapons;
using System.IO;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;

namespace Raldevel.Units.EnemyShips
{
    public class Boss02 : BossShip
    {
        #region Constants and Fields

        /// <summary>
        /// Filled by SetGunPositions, one entry per main gun turret, each with its own AI; this
        /// class updates them every frame but never adds them to children.
        /// </summary>
        public List<Enemy> MainGuns = new List<Enemy>();
        /// <summary>
        /// Filled by AddTurret in build order, so the big cannon added last is always the final
        /// entry, which TurretKilled depends on.
        /// </summary>
        public List<Enemy> Turrets = new List<Enemy>();
        /// <summary>
        /// Runs parallel to Turrets by index; an entry turns false once that turret's death has
        /// been counted, so a dead turret is counted only once.
        /// </summary>
        private readonly List<bool> turretsAlive = new List<bool>();
        private const int baseHealth = 420000;
        private readonly LightSettings settings;
        /// <summary>
        /// Slot 0 is mounted at the right engine mount (x = 205) and slot 1 at the left one (x =
        /// -205); both are created in the difficulty methods.
        /// </summary>
        private WeaponSystem[] engineFlames = new WeaponSystem[2];
        private int turretsKilled;
        /// <summary>
        /// Time the flames stay off in each cycle, set per difficulty; Update keeps them on for
        /// 3.35 minus this value.
        /// </summary>
        private float idleTime;
        private float timePassed;
        private bool engineFlamesActive;
        private const float flameBurstInterval = .05f;
        private CollisionSkin skin;
        private Enemy cannon;

        private readonly Vector3 engineMountPosition1 = new Vector3(-205,0,-808);
        private readonly Vector3 engineMountPosition2 = new Vector3(205, 0, -808);
        /// <summary>
        /// 0.20943952 radians is 12 degrees, the spread of one flame burst's nine bullets.
        /// </summary>
        private const float flameAngleSpread = 0.20943952f;
        private const int flameBulletCount = 9;
        private const float flameSeparation = 15;

        public bool FireMain = true;
        public bool FireCannon;

        public int Phase { get; set; }

        #endregion

        // Constructor
        public Boss02(ZModel model, int difficulty, ContentManager content, LightSettings settings)
            : base(model, difficulty, content)
        {
            // Difficulty code that runs inside the base constructor cannot use settings, because
            // it is only assigned after the base call.
            this.settings = settings;
            percentRewardInterval = 1f;

            // A new collisionbody is needed
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, .01f);

            // Setting the hitflash to ~200
            flashMultiplier = 200f;

            // Changing CollisionType
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;

            // Setting the mass of the body
            CollisionBody.Mass = 98000f * 1000;

            // It explodes violently, and combines exploding with other objects
            Explosion = new MultiTargetExplosion(250, 500) { ExplosionType = ExplosionType.Boss };
            
            // Ship speed
            MovementSpeed = new SpeedData(50, 60000, 30000, .15f);
            
            // Add turrets
            InitializeTurrets(content);

            // Set gun positions
            SetGunPositions(content);

            // Has children
            HasChildren = true;
            // Only turrets become children; the main guns are handled separately through MainGuns.
            foreach (Enemy turret in Turrets)
            {
                children.Add((EnemyShip)turret.Ship);
            }

            // Setting this boss to the first encounter
            Phase = 1;

            // Load the skin of the boss
            LoadSkin(content);

            foreach (Enemy turret in Turrets)
            {
                StupidLinker.SoundService.RegisterSounds(ref turret.Ship.Sounds);
            }
            foreach (var gun in MainGuns)
            {
                StupidLinker.SoundService.RegisterSounds(ref gun.Ship.Sounds);
            }

            // Throws if the difficulty method has not yet replaced the two null slots with
            // weapons.
            foreach (WeaponSystem engineFlame in engineFlames)
            {
                engineFlame.BulletAlignment = Alignment.HitPlayerOnly;
            }
            Alignment = Alignment.Solid;
        }

        // The skin of the boss
        private void LoadSkin(ContentManager content)
        {
            // Each WallData record becomes one yaw-aligned cuboid. Its two end points are shifted
            // by the record's center, and its height and width are passed as given.
            skin = new CollisionSkin();

            // Loading it from the xml file
            List<WallData> walls =
                content.Load<List<WallData>>("boss02hitboxes");

            foreach (WallData w in walls)
            {
                skin.AddSkinPart(new YawAlignedCuboid(new Vector3(w.P1X, w.P1Y, w.P1Z) + new Vector3(w.CenterX, w.CenterY, w.CenterZ), new Vector3(w.P2X, w.P2Y, w.P2Z) + new Vector3(w.CenterX, w.CenterY, w.CenterZ), w.Height, w.Width));
            }
        }

        // Add turrets to this boss
        private void InitializeTurrets(ContentManager content)
        {
            #region Left turret planes
            // TurretPink left bottom mount
            AddTurret(Boss02TurretEnum.PowerTurret, -75f, new Vector3(-151.0f, 0.0f, -627.25f), content);

            // TurretPink right bottom. Front
            AddTurret(Boss02TurretEnum.PowerTurret, 75f, new Vector3(151.0f, 0.0f, -627.25f), content);

            // LaserTurret left lower
            AddTurret(Boss02TurretEnum.LaserTurret, -75f, new Vector3(-220.0f, 0.0f, -438.5f), content);

            // LaserTurret right lower middle
            AddTurret(Boss02TurretEnum.LaserTurret, 75f, new Vector3(220.0f, 0.0f, -438.5f), content);

            // BomberTurret left upper middle
            AddTurret(Boss02TurretEnum.BombLauncher, -75f, new Vector3(-288.0f, 0.0f, -249.75f), content);

            // BomberTurret right lower middle
            AddTurret(Boss02TurretEnum.BombLauncher, 75f, new Vector3(288.0f, 0.0f, -249.75f), content);

            // TurretPink left middle front
            AddTurret(Boss02TurretEnum.PowerTurret, -75f, new Vector3(-337.0f, 0.0f, -61.0f), content);

            // TurretPink right middle front
            AddTurret(Boss02TurretEnum.PowerTurret, 75f, new Vector3(337.0f, 0.0f, -61.0f), content);

            // LaserTurret left upper middle
            AddTurret(Boss02TurretEnum.LaserTurret, -75f, new Vector3(-351.0f, 0.0f, 127.75f), content);

            // LaserTurret right upper middle
            AddTurret(Boss02TurretEnum.LaserTurret, 75f, new Vector3(351.0f, 0.0f, 127.75f), content);

            // Bomber left upper middle
            AddTurret(Boss02TurretEnum.BombLauncher, -75f, new Vector3(-365.0f, 0.0f, 316.5f), content);

            // Bomber right upper middle
            AddTurret(Boss02TurretEnum.BombLauncher, 75f, new Vector3(365.0f, 0.0f, 316.5f), content);

            // Bomber left lower middle
            AddTurret(Boss02TurretEnum.BombLauncher, -75f, new Vector3(-424.0f, 0.0f, 505.25f),
                    content);

            // Bomber right lower middle
            AddTurret(Boss02TurretEnum.BombLauncher, 75f, new Vector3(424.0f, 0.0f, 505.25f), content);

            // LaserTurret left lower
            AddTurret(Boss02TurretEnum.LaserTurret, -75f, new Vector3(-488.0f, 0.0f, 694.0f), content);

            // LaserTurret right lower
            AddTurret(Boss02TurretEnum.LaserTurret, 75f, new Vector3(488.0f, 0.0f, 694.0f), content);
            #endregion

            #region Rear turret planes

            // LaserTurret rear left underwing
            AddTurret(Boss02TurretEnum.LaserTurret, 180f,
                    new Vector3(430.0f, 0.0f, 811.0f), content);

            // LaserTurret rear right underwing
            AddTurret(Boss02TurretEnum.LaserTurret, 180f,
                    new Vector3(-430.0f, 0.0f, 811.0f), content);


            // The big cannon must stay the last AddTurret call, since TurretKilled raises the
            // reload of Turrets[Count - 1] and Update flashes the cannon through the cannon field.
            AddTurret(Boss02TurretEnum.BigTurret, 0f, new Vector3(0, 0, -700), content);
            #endregion

            // Each turret gets a homing AI that predicts its turret angle and shoots at the
            // bottom. The boss's Id goes onto its body's ignore list, so the boss and its own
            // turrets do not collide.
            foreach (Enemy turret in Turrets)
            {
                turret.AI = new EnemyAI(new HomingPattern(turret.Ship)
                {
                    HomingType = HomingType.PredictTurretAngle
                });
                turret.AI.ShootAtBottom = true;
                turret.Ship.CollisionBody.AddToIgnore(Id);
            }
        }

        /// <summary>
        /// Registers every turret and main gun ship with the given unit service. InsertMainGun has
        /// already registered each main gun once while it was being built.
        /// </summary>
        public override void AddChildrenToSystems(IUnitEngineService unitService)
        {
            foreach (var turret in Turrets)
            {
                unitService.RegisterShip(turret.Ship);
            }

            foreach (Enemy gun in MainGuns)
            {
                unitService.RegisterShip(gun.Ship);
            }
        }

        // Adds a turret of the specified type to this ship, at the supplied position
        private void AddTurret(Boss02TurretEnum turretEnum, float direction, Vector3 position, ContentManager content)
        {
            // Convert direction to radians
            direction = MathHelper.ToRadians(direction);

            // Degrees go in, and the ship gets radians; for example, -75 becomes about -1.309.
            Enemy turret = new Enemy();

            // Check which turret wants to be created
            switch (turretEnum)
            {
                // Each turret type loads its own model from the enemy ships or boss ships folder,
                // joining the parts with the platform's directory separator.
                case Boss02TurretEnum.PowerTurret:
                    turret.Ship = new Boss02PowerTurret(new CombinationModel(
                        "enemyships" + Path.DirectorySeparatorChar + "boss02twingun", content, settings), GameData.GetData.Difficulty, content, direction,
                            position, this);
                    break;
                case Boss02TurretEnum.BigTurret:
                    turret.Ship = new Boss02BigTurret(new BossCombinationModel(
                        "bossships" + Path.DirectorySeparatorChar + "boss02bigcannon", content, settings), GameData.GetData.Difficulty,
                            content, direction, position, this);
                    // Keeping the Enemy wrapper lets Update reach the cannon's model directly.
                    cannon = turret;
                    break;
                case Boss02TurretEnum.LaserTurret:
                    turret.Ship = new Boss02LaserTurret(new CombinationModel(
                        "enemyships" + Path.DirectorySeparatorChar + "boss02basicgun", content, settings), GameData.GetData.Difficulty, content, direction,
                            position, this);
                    break;
                case Boss02TurretEnum.BombLauncher:
                    // Unlike the other turret types, the bomb launcher constructor takes position
                    // before direction.
                    turret.Ship = new Boss02BombLauncher(new CombinationModel(
                        "enemyships" + Path.DirectorySeparatorChar + "boss02launcher", content, settings), GameData.GetData.Difficulty, content, position, direction, this);
                    break;
            }

            // Every turret starts with a reload haste of .75, and TurretKilled later raises the
            // cannon's value from there.
            turret.Ship.mainGun.ReloadHaste = .75f;
            Turrets.Add(turret);
            turretsAlive.Add(true);
        }

        // Counts turrets killed during arcade mode.
        // When 10 turrets have been killed, spawns one extra life
        // Also speeds up the reload of the main guns and the cannon
        public void TurretKilled()
        {
            // Counting only happens in arcade mode. One call scans every turret, so several deaths
            // since the last call are all counted at once.
            if (GameData.GetData.IsArcade())
            {
                for (int i = 0; i < Turrets.Count; i++)
                {
                    if (Turrets[i].Ship.Killed && turretsAlive[i])
                    {
                        turretsKilled++;
                        turretsAlive[i] = false;

                        // The equality check gives the extra life only once, created by the turret
                        // whose death made the count reach ten.
                        if (turretsKilled == 10)
                        {
                            var turret = Turrets[i].Ship as EnemyShip;
                            turret.CreateLife();
                        }
                    }
                }
            }
            // Reload speedups apply in every mode on every call. After four calls the cannon's
            // haste is 0.75 + 4 × 0.015 = 0.81, and each main gun has gained 0.1.
            foreach (var gun in MainGuns)
            {
                gun.Ship.mainGun.ReloadHaste += .025f;
            }
            Turrets[Turrets.Count-1].Ship.mainGun.ReloadHaste += .015f;
        }

        // Spawns the turrets of the main gun
        private void SetGunPositions(ContentManager content)
        {
            // Guns on the left (negative x) take negative angles and their mirrored partners on
            // the right take positive ones. The front pair faces ±50 degrees, the fourteen side
            // guns ±75, the rear pairs ±130 and ±150, and the single gun at x = 0 faces 180.
            Vector3 mount;
            const int sideAngle = 75;
            float sideSub = MathHelper.ToRadians(sideAngle * -1.0f);
            float sideAdd = MathHelper.ToRadians(sideAngle * 1.0f);
            float rear = MathHelper.ToRadians(180);
            float lowFrontSub = MathHelper.ToRadians(-130);
            float lowFrontAdd = MathHelper.ToRadians(130);
            float midFrontSub = MathHelper.ToRadians(-150);
            float midFrontAdd = MathHelper.ToRadians(150);
            float frontSub = MathHelper.ToRadians(-50);
            float frontAdd = MathHelper.ToRadians(50);
            mount = new Vector3(-79.0f, 0.0f, -711.0f);
            InsertMainGun(mount, frontSub, content);
            mount = new Vector3(79.0f, 0.0f, -711.0f);
            InsertMainGun(mount, frontAdd, content);

            mount = new Vector3(-147.0f, 0.0f, -532.0f);
            InsertMainGun(mount, sideSub, content);
            mount = new Vector3(147.0f, 0.0f, -532.0f);
            InsertMainGun(mount, sideAdd, content);
            mount = new Vector3(-207.0f, 0.0f, -340.0f);
            InsertMainGun(mount, sideSub, content);
            mount = new Vector3(207.0f, 0.0f, -340.0f);
            InsertMainGun(mount, sideAdd, content);
            mount = new Vector3(-273.0f, 0.0f, -155.0f);
            InsertMainGun(mount, sideSub, content);
            mount = new Vector3(273.0f, 0.0f, -155.0f);
            InsertMainGun(mount, sideAdd, content);
            mount = new Vector3(-320.0f, 0.0f, 33.0f);
            InsertMainGun(mount, sideSub, content);
            mount = new Vector3(320.0f, 0.0f, 33.0f);
            InsertMainGun(mount, sideAdd, content);
            mount = new Vector3(-313.0f, 0.0f, 224.0f);
            InsertMainGun(mount, sideSub, content);
            mount = new Vector3(313.0f, 0.0f, 224.0f);
            InsertMainGun(mount, sideAdd, content);
            mount = new Vector3(-350.0f, 0.0f, 411.0f);
            InsertMainGun(mount, sideSub, content);
            mount = new Vector3(350.0f, 0.0f, 411.0f);
            InsertMainGun(mount, sideAdd, content);
            mount = new Vector3(-385.0f, 0.0f, 598.0f);
            InsertMainGun(mount, sideSub, content);
            mount = new Vector3(385.0f, 0.0f, 598.0f);
            InsertMainGun(mount, sideAdd, content);

            mount = new Vector3(-372.0f, 0.0f, 704.0f);
            InsertMainGun(mount, lowFrontSub, content);
            mount = new Vector3(372.0f, 0.0f, 704.0f);
            InsertMainGun(mount, lowFrontAdd, content);
            mount = new Vector3(-334.0f, 0.0f, 751.0f);
            InsertMainGun(mount, midFrontSub, content);
            mount = new Vector3(334.0f, 0.0f, 751.0f);
            InsertMainGun(mount, midFrontAdd, content);
                
            mount = new Vector3(0.0f, 0.0f, 741.0f);
            InsertMainGun(mount, rear, content);
        }

        // Creates and adds a turret to this ship
        private void InsertMainGun(Vector3 mount, float direction, ContentManager content)
        {
            // Fetched from the global service container on every call, so the service must already
            // be registered when the boss is built.
            var unitService = (IUnitEngineService)Z.Services.GetService(typeof(IUnitEngineService));

            MainGuns.Add(new Enemy());
            // The new gun is always the last entry, so this index points at the Enemy just added.
            var lastGunIndex = MainGuns.Count - 1;

            MainGuns[lastGunIndex].Ship = new Boss02MainGunTurret(new BossCombinationModel(
                "bossships" + Path.DirectorySeparatorChar + "boss02maingun", content, settings), GameData.GetData.Difficulty, content, direction, mount, this);

            MainGuns[lastGunIndex].AI = new EnemyAI(new HomingPattern(MainGuns[lastGunIndex].Ship)
            {
                HomingType = HomingType.PredictTurretAngle
            });
            MainGuns[lastGunIndex].AI.ShootAtBottom = true;
            ((Boss02MainGunTurret)MainGuns[lastGunIndex].Ship).ThisAi = MainGuns[lastGunIndex].AI;
            unitService.RegisterShip(MainGuns[lastGunIndex].Ship);
            MainGuns[lastGunIndex].Ship.CollisionBody.AddToIgnore(Id);
        }

        public override bool Update(ZGameTime zTime)
        {
            // Flame cycle: flames stay off for idleTime, then on for 3.35 minus idleTime, and the
            // timer resets at each switch. On Easy this gives 1.65 off and 1.7 on; on the other
            // settings it gives 1.5 off and 1.85 on.
            timePassed += zTime.F;

            if (!engineFlamesActive && timePassed >= idleTime)
            {
                engineFlamesActive = true;
                timePassed = 0;
            }
            else if (engineFlamesActive && timePassed >= (3.35f - idleTime))
            {
                engineFlamesActive = false;
                timePassed = 0;
            }
            // Weapons are updated only during the on part of the cycle; Shoot is still called on
            // them by this class.
            if (engineFlamesActive)
            {
                engineFlames[0].Update(zTime);
                engineFlames[1].Update(zTime);
            }

            foreach (Enemy turret in Turrets)
            {
                // Expired turrets are skipped, but main guns are updated whether or not they have
                // expired.
                if (!turret.HasExpired)
                {
                    turret.Update(zTime);
                }
            }

            foreach (Enemy gun in MainGuns)
            {
                gun.Update(zTime);
                // Main guns flash at half the hull's strength, while the cannon copies it in full.
                UpdateBossModelFlash(gun.Ship.Model);
                gun.Ship.Model.FlashStrength = model.FlashStrength * .5f;
            }

            // Throws if no big turret was added, because cannon would then be null.
            UpdateBossModelFlash(cannon.Ship.Model);
            cannon.Ship.Model.FlashStrength = model.FlashStrength;
            return base.Update(zTime);
        }

        public override bool HasExpired
        {
            get
            {
                return base.HasExpired;
            }
            // Expiry is passed on to the turrets only; the main guns keep their own expiry state.
            set
            {
                foreach (Enemy turret in Turrets)
                {
                    turret.Ship.HasExpired = value;
                }
                base.HasExpired = value;
            }
        }

        public override void GiveExplosionPoints(float bonus, bool explosion)
        {
            // The explosion flag is ignored, and only the bonus goes on to the score award.
            var storyManager = (IRaldevelStoryManagerService)Z.Services.GetService(typeof(IRaldevelStoryManagerService));
            GiveExplosionScore(bonus, storyManager);
        }

        public override bool Killed
        {
            get { return base.Killed; }
            set
            {
                // Runs only on the change from alive to killed, so setting Killed again does
                // nothing to the turrets.
                if (!Killed)
                {
                    if (value)
                    {
                        // Main gun is not killed here, but handled in its children
                        foreach (Enemy turret in Turrets)
                        {
                            // Clearing these means the turrets carry no story event or explosion
                            // of their own once the boss has died.
                            turret.Ship.KillStoryEvent = null;
                            turret.Ship.Explosion = null;
                        }
                    }
                }
                base.Killed = value;
            }
        }

        // Spawn a lot of explosions and begin exploding state
        protected override void StartExplosion()
        {
            // Guard so that only the first call, made before the boss enters the exploding state,
            // spawns the extra blasts.
            if (State != ShipState.Exploding)
            {
                foreach (Enemy gun in MainGuns)
                {
                    // Only main guns inside the box get an explosion, and it is typed as a boss
                    // explosion.
                    if (gun.Ship.InsideBox)
                    {
                        var bullet = new ExplosionObject(gun.Ship.CollisionBody.Position, 350)
                        {
                            Explosion = { ExplosionType = ExplosionType.Boss }
                        };
                        StupidLinker.UnitService.AddBullet(bullet);
                    }
                }
            }
            base.StartExplosion();
        }

        // Fire
        public override void Shoot(ZGameTime zTime)
        {
            // Flames do not fire while the boss is killed or while a warning exists and has not
            // yet expired.
            if (Killed || Warning != null && !Warning.HasExpired)
            {
                return;
            }

            engineFlames[0].Shoot(zTime, CollisionBody);
            engineFlames[1].Shoot(zTime, CollisionBody);
        }

        // Skintime
        public override CollisionSkin CreateCollisionSkin()
        {
            // Returns the skin built by LoadSkin in the constructor, so it is null until that call
            // has run.
            return skin;
        }

        // The different parameters for each difficulty setting
        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Easy gives the flames the longest off time and uses flame bullet data for difficulty
            // 1, which keeps the factory damage. Health is the same base value on every setting.
            idleTime = 1.65f;
            engineFlames[0] = new EnergyWeapon(1, 1, flameBurstInterval, content, "", this, BulletData(1))
            {
                BulletCount = flameBulletCount,
                FiringMode = FiringMode.behind,
                MountPosition = engineMountPosition2,
                AngleSpread = flameAngleSpread,
                FlareStrength = 0,
                Separation = flameSeparation,
                NormalSpeed = new SpeedData(0.8f * 1000, 10 * 1000, 10 * 1000, 1),
                AdditiveBlend = true,
            };
            engineFlames[1] = new EnergyWeapon(1, 1, flameBurstInterval, content, "", this, BulletData(1))
            {
                BulletCount = flameBulletCount,
                FiringMode = FiringMode.behind,
                MountPosition = engineMountPosition1,
                AngleSpread = flameAngleSpread,
                FlareStrength = 0,
                Separation = flameSeparation,
                NormalSpeed = new SpeedData(0.8f * 1000, 10 * 1000, 10 * 1000, 1),
                AdditiveBlend = true,
            };
            return new DifficultyProperty(baseHealth, null);
        }

        // The different parameters for each difficulty setting
        protected override DifficultyProperty Normal(ContentManager content)
        {
            // Normal differs from Easy only in the shorter idle time and the bullet damage from
            // BulletData(2).
            idleTime = 1.5f;
            engineFlames[0] = new EnergyWeapon(1, 1, flameBurstInterval, content, "", this, BulletData(2))
            {
                BulletCount = flameBulletCount,
                FiringMode = FiringMode.behind,
                MountPosition = engineMountPosition2,
                AngleSpread = flameAngleSpread,
                FlareStrength = 0,
                Separation = flameSeparation,
                NormalSpeed = new SpeedData(0.8f * 1000, 10 * 1000, 10 * 1000, 1),
                AdditiveBlend = true,
            };
            engineFlames[1] = new EnergyWeapon(1, 1, flameBurstInterval, content, "", this, BulletData(2))
            {
                BulletCount = flameBulletCount,
                FiringMode = FiringMode.behind,
                MountPosition = engineMountPosition1,
                AngleSpread = flameAngleSpread,
                Separation = flameSeparation,
                FlareStrength = 0,
                NormalSpeed = new SpeedData(0.8f * 1000, 10 * 1000, 10 * 1000, 1),
                AdditiveBlend = true,
            };
            return new DifficultyProperty(baseHealth, null);
        }

        // The different parameters for each difficulty setting
        protected override DifficultyProperty Hard(ContentManager content)
        {
            // Same setup as Normal, with bullet damage from BulletData(3).
            idleTime = 1.5f;
            engineFlames[0] = new EnergyWeapon(1, 1, flameBurstInterval, content, "", this, BulletData(3))
            {
                BulletCount = flameBulletCount,
                FiringMode = FiringMode.behind,
                MountPosition = engineMountPosition2,
                AngleSpread = flameAngleSpread,
                FlareStrength = 0,
                Separation = flameSeparation,
                NormalSpeed = new SpeedData(0.8f * 1000, 10 * 1000, 10 * 1000, 1),
                AdditiveBlend = true,
            };
            engineFlames[1] = new EnergyWeapon(1, 1, flameBurstInterval, content, "", this, BulletData(3))
            {
                BulletCount = flameBulletCount,
                FiringMode = FiringMode.behind,
                MountPosition = engineMountPosition1,
                AngleSpread = flameAngleSpread,
                FlareStrength = 0,
                Separation = flameSeparation,
                NormalSpeed = new SpeedData(0.8f * 1000, 10 * 1000, 10 * 1000, 1),
                AdditiveBlend = true,
            };
            return new DifficultyProperty(baseHealth, null);
        }

        // The different parameters for each difficulty setting
        protected override DifficultyProperty Insane(ContentManager content)
        {
            // Same setup as Hard, with bullet damage from BulletData(4).
            idleTime = 1.5f;
            engineFlames[0] = new EnergyWeapon(1, 1, flameBurstInterval, content, "", this, BulletData(4))
            {
                BulletCount = flameBulletCount,
                FiringMode = FiringMode.behind,
                MountPosition = engineMountPosition2,
                AngleSpread = flameAngleSpread,
                FlareStrength = 0,
                Separation = flameSeparation,
                NormalSpeed = new SpeedData(0.8f * 1000, 10 * 1000, 10 * 1000, 1),
                AdditiveBlend = true,
            };
            engineFlames[1] = new EnergyWeapon(1, 1, flameBurstInterval, content, "", this, BulletData(4))
            {
                BulletCount = flameBulletCount,
                FiringMode = FiringMode.behind,
                MountPosition = engineMountPosition1,
                AngleSpread = flameAngleSpread,
                FlareStrength = 0,
                Separation = flameSeparation,
                NormalSpeed = new SpeedData(0.8f * 1000, 10 * 1000, 10 * 1000, 1),
                AdditiveBlend = true,
            };
            return new DifficultyProperty(baseHealth, null);
        }

        /// <summary>
        /// Starts from the strong plasma flame bullet and, above difficulty 1, replaces its damage
        /// with floor(3.99 × (difficulty − 1)). This gives 3 for difficulty 2, 7 for difficulty 3
        /// (floor of 7.98) and 11 for difficulty 4 (floor of 11.97).
        /// </summary>
        protected static BulletData BulletData(int difficulty)
        {
            var flame = BulletFactory.CreateData(BulletTypeEnum.PlasmaFlameStrong);
            if (difficulty > 1)
            {
                flame.Damage = (float)Math.Floor(3.99f * (difficulty - 1));
            }
            return flame;
        }

        #region Fields and enums

        /// <summary>
        /// Picks which turret class and model AddTurret builds.
        /// </summary>
        private enum Boss02TurretEnum { PowerTurret, BigTurret, LaserTurret, BombLauncher }

        #endregion
    }
}
