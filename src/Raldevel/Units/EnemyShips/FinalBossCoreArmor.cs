/*
 * Builds the armoured core of the final boss as a parent ship that owns eight child enemies: two
 * visible hand turrets, two invisible hand turrets and four canisters. The constructor creates the
 * core's rocket and bullet pattern weapons, with rockets on and bullets off, then builds the
 * children with their AIs and sounds. AddChildrenToSystems registers all eight children with the
 * unit engine. Each Update ticks the core's weapons and every child, copying the core's damage
 * flash onto the invisible turrets and onto hands still attached, before the base update.
 * ReleaseCanisters and ReleaseHands queue canister moves and release the hands.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.AI;
using Raldevel.AI.Bosses;
using Raldevel.Common;
using Raldevel.Graphics;
using Raldevel.Level;
using Raldevel.Physics;
using Raldevel.Units.Others;
using Raldevel.Weapons;

namespace Raldevel.Units.EnemyShips
{
    public class FinalBossCoreArmor : BossShip
    {
        private const int baseHealth = 1600000;

        private const string patternFileName = "finalbossarmorpatterns";
        private const string rocketPatternFileName = "finalbossrocketpatterns";

        private Vector3 gunMountPosition = new Vector3(0, 0, -100);
        private Vector3 rocketMountPosition = new Vector3(0, 0, 20);

        /// <summary>
        /// Shoot checks these for null, but Update calls them directly, so both must stay set once
        /// constructed.
        /// </summary>
        public PatternWeapon PatternWeapon;
        public RocketPatternWeapon RocketPatternWeapon;

        /// <summary>
        /// Index 0 uses the finalbosshandr model at x = -140, and index 1 uses finalbosshand at x =
        /// 140. Both are added to children.
        /// </summary>
        public Enemy[] HandTurrets = new Enemy[2];
        /// <summary>
        /// Built with a null model at x = -190 and 190. They are left out of children but are
        /// registered and updated like the other turrets.
        /// </summary>
        public Enemy[] InvisibleHandTurrets = new Enemy[2];

        /// <summary>
        /// The canisters start at x = -300, -230, 230 and 300. ReleaseCanisters expects four
        /// entries, because its final branch covers every index from 3 upward.
        /// </summary>
        public Enemy[] Canisters = new Enemy[4];

        public bool Enrage;

        public FinalBossCoreArmor(ZModel model, int difficulty, ContentManager content, LightSettings settings)
            : base(model, difficulty, content)
        {
            CollisionBody = BodyFactory.CreateBody(BodyType.AdvancedBody, false, 0.4f);
            percentRewardInterval = 0.4f;

            flashMultiplier = 200;

            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 175.0f; CollisionBody.Height = 100.0f;
            CollisionBody.Mass = 380000;
            shipShape = new Vector3(0.85f, 0.85f, 0.5f);

            ExplodingHealth = 2500.0f;
            Explosion = new MultiTargetExplosion(250.0f, 500.0f) { ExplosionType = ExplosionType.Boss };
            MovementSpeed = new SpeedData(100, 200, 100, 1.0f, 0.60f, 0.60f);

            RocketPatternWeapon = new RocketPatternWeapon(content, "rocketlaunch", this, BulletPatternFactory.ReadPatterns(content, difficulty, rocketPatternFileName), CreateRocketData(difficulty)) { MountPosition = rocketMountPosition };
            PatternWeapon = new PatternWeapon(content, "ufoturretshot", this, BulletPatternFactory.ReadPatterns(content, difficulty, patternFileName), CreateBulletData()) { MountPosition = gunMountPosition, FlareStrength = 0 };

            // The core starts firing rockets only. The bullet pattern weapon stays idle until its
            // public Firing flag is set to true.
            RocketPatternWeapon.Firing = true;
            PatternWeapon.Firing = false;

            Sounds.Add(new SoundConnector(SoundOccurence.Attack, "ufoturretshot", false, gunVolume));
            Sounds.Add(new SoundConnector(SoundOccurence.SecondaryAttack, "rocketlaunch", false, gunVolume));

            for (int i = 0; i < HandTurrets.Length; i++)
            {
                string modelName;
                float time;

                // Index 0 passes flashDuration and index 1 passes -0.2. The invisible turret at
                // the same index receives Pi plus that value.
                if (i == 0)
                {
                    modelName = "bossships" + Path.DirectorySeparatorChar + "finalbosshandr";
                    time = flashDuration;
                }
                else
                {
                    modelName = "bossships" + Path.DirectorySeparatorChar + "finalbosshand";
                    time = -0.2f;
                }

                HandTurrets[i] = new Enemy();
                HandTurrets[i].Ship = new FinalBossHand(new BossCombinationModel(modelName, content, settings), difficulty, content, this, new Vector3(i * 280 - 140, 0, -20), time);
                HandTurrets[i].AI = new EnemyAI(new HomingPattern(HandTurrets[i].Ship) { HomingType = HomingType.PredictTurretAngle });
                HandTurrets[i].AI.ShootAtBottom = true;
                HandTurrets[i].Ship.MoveDirection = Vector3.Forward;
                HandTurrets[i].Ship.CollisionBody.InstantTurn();

                InvisibleHandTurrets[i] = new Enemy();
                InvisibleHandTurrets[i].Ship = new FinalBossInvisibleHandTurret(null, difficulty, content, this, new Vector3(i * 380 - 190, 0, -10), MathHelper.Pi + time, flashDuration);
                InvisibleHandTurrets[i].AI = new EnemyAI(new HomingPattern(InvisibleHandTurrets[i].Ship) { HomingType = HomingType.PredictTurretAngle });

                children.Add((EnemyShip)HandTurrets[i].Ship);
                StupidLinker.SoundService.RegisterSounds(ref InvisibleHandTurrets[i].Ship.Sounds);
                StupidLinker.SoundService.RegisterSounds(ref HandTurrets[i].Ship.Sounds);
            }

            for (int i = 0; i < Canisters.Length; i++)
            {
                Vector3 pos;
                if (i == 0)
                {
                    pos = new Vector3(-300, 0, 0);
                }
                else if (i == 1)
                {
                    pos = new Vector3(-230, 0, 0);
                }
                else if (i == 2)
                {
                    pos = new Vector3(230, 0, 0);
                }
                else
                {
                    pos = new Vector3(300, 0, 0);
                }

                Canisters[i] = new Enemy();
                Canisters[i].Ship = new FinalBossCanister(new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "finalbosscrystal", content, settings), difficulty, content, this, pos);
                // Unlike the turrets, the canisters get an EnemyAI built from the ship itself,
                // with no homing pattern. It is set to shoot at the bottom.
                Canisters[i].AI = new EnemyAI((EnemyShip)Canisters[i].Ship) { ShootAtBottom = true };
                children.Add((EnemyShip)Canisters[i].Ship);

                StupidLinker.SoundService.RegisterSounds(ref Canisters[i].Ship.Sounds);
            }

            // Set after all children exist and have been added to children.
            HasChildren = true;
        }

        public override bool Killed
        {
            get
            {
                return base.Killed;
            }
            set
            {
                // Runs only on the change from alive to killed, so assigning true again makes no
                // second music call.
                if (value && !base.Killed)
                {
                    var music = (IMusicService)Z.Services.GetService(typeof(IMusicService));//stop the music
                    music.PlaySong("", 0, false);
                }

                base.Killed = value;
            }
        }

        public void ReleaseCanisters()
        {
            // Each canister gets two moves queued. The first goes to an offset point, for example
            // (-320, 0, 170) for index 0. The second goes to Vector3.Zero marked as an absolute
            // position. Release is then called with the canister's index.
            for (int i = 0; i < Canisters.Count(); i++)
            {
                Vector3 pos;

                if (i == 0)
                {
                    pos = new Vector3(-320, 0, 170);
                }
                else if (i == 1)
                {
                    pos = new Vector3(-240, 0, 110);
                }
                else if (i == 2)
                {
                    pos = new Vector3(240, 0, 110);
                }
                else
                {
                    pos = new Vector3(320, 0, 170);
                }

                Canisters[i].AI.Add(new MoveToPattern(50, pos));
                Canisters[i].AI.Add(new MoveToPattern(150, Vector3.Zero)
                {
                    AbsolutePosition = true
                });
                (Canisters[i].Ship as FinalBossCanister).Release(i);
            }
        }

        public void ReleaseHands()
        {
            // Every hand is released with the argument 0, whatever its index.
            foreach (var hand in HandTurrets)
            {
                (hand.Ship as FinalBossHand).Release(0);
            }
        }

        public override void AddChildrenToSystems(IUnitEngineService unitService)
        {
            // The invisible turrets are registered here too, even though the constructor never
            // adds them to children.
            foreach (var hand in InvisibleHandTurrets)
            {
                unitService.RegisterShip(hand.Ship);
            }

            foreach (var hand in HandTurrets)
            {
                unitService.RegisterShip(hand.Ship);
            }

            foreach (var can in Canisters)
            {
                unitService.RegisterShip(can.Ship);
            }
        }

        public override void Shoot(ZGameTime zTime)
        {
            // No shots while the core is killed or while a warning exists that hasn't expired; a
            // null Warning does not block.
            if (Killed || (Warning != null && !Warning.HasExpired))
            {
                return;
            }

            // Both weapons may fire on the same call. Each plays its own sound only when its Shoot
            // call returns true.
            if (PatternWeapon != null && PatternWeapon.Firing)
            {
                if (PatternWeapon.Shoot(zTime, CollisionBody))
                {
                    Play2DSound(SoundOccurence.Attack);
                }
            }

            if (RocketPatternWeapon != null && RocketPatternWeapon.Firing)
            {
                if (RocketPatternWeapon.Shoot(zTime, CollisionBody))
                {
                    Play2DSound(SoundOccurence.SecondaryAttack);
                }
            }
        }

        public override bool Update(ZGameTime zTime)
        {
            PatternWeapon.Update(zTime);
            RocketPatternWeapon.Update(zTime);

            // The invisible turrets always take the core's flash before their update.
            foreach (var turret in InvisibleHandTurrets)
            {
                UpdateBossModelFlash(turret.Ship.Model);

                turret.Update(zTime);
            }

            foreach (var turret in HandTurrets)
            {
                // For an attached hand, the flash is applied before its update and the core's
                // FlashStrength is copied after it. The hand therefore ends the frame matching the
                // core, whatever its own update set. A released hand keeps its own flash.
                if ((turret.Ship as FinalBossHand).Attached)
                {
                    UpdateBossModelFlash(turret.Ship.Model);
                }

                turret.Update(zTime);

                if ((turret.Ship as FinalBossHand).Attached)
                {
                    turret.Ship.Model.FlashStrength = model.FlashStrength;
                }
            }

            foreach (var turret in Canisters)
            {
                turret.Update(zTime);
            }

            if (Enrage)
            {
                // Write the health ratio HitPoints / MaxHitPoints as r. Then haste = min(0.4 + (1
                // - 5r) * 0.65, 1). So r = 0.2 gives 0.4, r = 0.1 gives 0.725, and r = 0 gives
                // 1.05, capped to 1.
                PatternWeapon.ReloadHaste = System.Math.Min(0.4f + (1.0f - HitPoints / MaxHitPoints * 5) * 0.65f, 1);
            }

            return base.Update(zTime);
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // A yaw-aligned box that runs from 100 units forward to 100 units back, with the size
            // arguments 170 and 330.
            var skin = new CollisionSkin(new YawAlignedCuboid(Vector3.Forward * 100, Vector3.Backward * 100, 170, 330));
            return skin;
        }

        #region DifficultyManagement

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // The core's weapons are built in the constructor, so every difficulty returns a null
            // weapon here, with health 1,600,000.
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }
        #endregion

        #region Bullets

        protected static List<RocketData> CreateRocketData(float difficulty)
        {
            // A single rocket type, alienrocket. It adds its owner's speed and glows with colour
            // (255, 50, 200), and has explosion radius 15 and scale 0.75.
            var listData = new List<RocketData>() {
                new RocketData(20, "alienrocket", 1.0f, 4, new SpeedData(500, 1800, 900, 1))
                {Types = SecondaryTypes.AddOwnerSpeed | SecondaryTypes.GlowingRocket, GlowColor = new Color(255, 50, 200), ExplosionRadius = 15, Scale = 0.75f}, 
            };

            return listData;
        }

        protected static List<BulletData> CreateBulletData()
        {
            // Nine bullet types, in this order, are passed to the core's PatternWeapon.
            var listData = new List<BulletData>()
            {
                BulletFactory.CreateData(BulletTypeEnum.EvilTriangle),BulletFactory.CreateData(BulletTypeEnum.PinkTriangle),
                BulletFactory.CreateData(BulletTypeEnum.EvilTriangleShard), BulletFactory.CreateData(BulletTypeEnum.PinkTrail),
                BulletFactory.CreateData(BulletTypeEnum.Violetbullet), BulletFactory.CreateData(BulletTypeEnum.WideAmmo),
                BulletFactory.CreateData(BulletTypeEnum.PurpleBall), BulletFactory.CreateData(BulletTypeEnum.SmallPurpleBall), BulletFactory.CreateData(BulletTypeEnum.YellowTriangle)
            };

            return listData;
        }
        #endregion
    }
}
