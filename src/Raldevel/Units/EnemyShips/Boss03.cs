/*
 * A saucer boss that fires six rotating beams, rockets and a ring of nine child turrets, and sheds
 * its armor once its health falls low enough. The constructor turns the difficulty's single beam
 * gun into six beams spaced around the hull and creates the turret ships. AddChildrenToSystems
 * must then register those turrets with the unit service. Each Update counts down the beam pause
 * timers, sets the beam sound volumes, updates the turrets and ramps up their fire rate. Lowering
 * HitPoints below a fraction of the maximum sets ArmorVisible to false. That destroys the visible
 * turrets and shrinks the collision shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Raldevel.Weapons;
using NFysics;
using Microsoft.Xna.Framework;
using DordeRel.Graphics;
using Microsoft.Xna.Framework.Content;
using DordeRel.Common;
using DordeRel.Audio;
using Microsoft.Xna.Framework.Audio;
using Raldevel.Level;
using Raldevel.Graphics;
using System.IO;
using Raldevel.Physics;
using NFysics.Collisions;
using NFysics.Common;
using Raldevel.AI;
using Raldevel.Common;
using Raldevel.Units.Others;
using Raldevel.Result;
using Raldevel.Weapons.EnemyWeapons;

namespace Raldevel.Units.EnemyShips
{
    public class Boss03 : BossShip
    {
        public override float HitPoints
        {
            get
            {
                return base.HitPoints;
            }

            set
            {
                base.HitPoints = value;

                // The armor drops the first time the health ratio falls below 0.17; with
                // MaxHitPoints at 820000 that is below 139400. The armorVisible check keeps later
                // hits from running the drop again.
                if ((value / MaxHitPoints) < ArmorExplodeHealth && armorVisible)
                {
                    ArmorVisible = false;
                }
            }
        }

        private const int baseHealth = 820000;
        public const float ArmorExplodeHealth = 0.17f;
        private const string modelName = "beam";
        private const string soundName = "Laser glow halo 01";

        private ZModel armorModel;

        /// <summary>
        /// Only a true-to-false change does the work, so setting the value to false twice does not
        /// repeat the explosions or the skin swap.
        /// </summary>
        public bool ArmorVisible
        {
            get
            {
                return armorVisible;
            }
            set
            {
                if (!value && armorVisible)
                {
                    foreach (Enemy enemy in turretEnemies)
                    {
                        // Only the six visible Boss03Turret ships are blown up and expired here;
                        // the two bomb turrets and the spreader turret stay alive.
                        if (enemy.Ship is Raldevel.Units.Others.Boss03Turret)
                        {
                            StupidLinker.UnitService.AddBullet(new ExplosionObject(enemy.Ship.Position, 75f));
                            enemy.Ship.HasExpired = true;
                        }
                    }

                    // A single cylinder centred at y=10 replaces the two-part skin from
                    // CreateCollisionSkin.
                    CollisionBody.CollisionSkin = new CollisionSkin(
                        new Cylinder(new Vector3(0f, 10f, 0f), 155f, 80f));
                    Play2DSound(SoundOccurence.Explode);
                }

                armorVisible = value;
            }
        }

        private bool armorVisible = true;

        private Vector3 mountPosition = new Vector3(0f, -10f, -150f);
        private readonly Vector3 rocketMountPosition = new Vector3(0f, 3f, 60f);

        private Boss03MissileLauncher missileLauncher = null;

        private List<Enemy> turretEnemies = new List<Enemy>();
        private List<Boss03Beam> beams = new List<Boss03Beam>();

        /// <summary>
        /// Holds one looping attack sound per beam, at the same index as beams. Update may replace
        /// it with an empty array when the volume is zero.
        /// </summary>
        private SoundEffectInstance[] beamSound = new SoundEffectInstance[6];

        /// <summary>
        /// One wind-up counter shared by all force-firing turrets. It only grows once
        /// ForceTurretFire has set ForceFire.
        /// </summary>
        private float turretWindUp = 0f;

        public bool DropBombs { get; set; }

        public bool TurretsShoot { get; set; }

        public bool RocketsShoot { get; set; }

        /// <summary>
        /// Needs missileLauncher, which is only created by the difficulty methods.
        /// </summary>
        public bool RocketsClockwise { set { missileLauncher.Clockwise = value; } }

        public override bool HasExpired
        {
            get
            {
                return base.HasExpired;
            }
            set
            {
                base.HasExpired = value;

                if (value)
                {
                        // The i < beamSound.Length check covers the case where sounds were never
                        // created and beamSound is an empty array.
                        for (int i = 0; i < beams.Count; i++)
                        {
                            beams[i].Expired();
                            if (i < beamSound.Length) beamSound[i]?.Stop();
                        }
                }
            }
        }

        public Boss03(ZModel model, int difficulty, ContentManager content, LightSettings settings)
            :
            base(model, difficulty, content)
        {
            armorModel = new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "ufoarmor", content, settings);

            CollisionBody = BodyFactory.CreateBody(BodyType.AdvancedBody, false, 0.4f);
            percentRewardInterval = 0.5f;

            flashMultiplier = 200f;

            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 175f;
            CollisionBody.Height = 100f;
            CollisionBody.Mass = 380000;

            ExplodingHealth = 2500f;

            Explosion = new MultiTargetExplosion(250f, 500f);
            ((MultiTargetExplosion)Explosion).ExplosionType = ExplosionType.Boss;

            MovementSpeed = new SpeedData(100f, 600f, 300f, 0f, 0.6f, 0.6f);

            CollisionBody.Position = new Vector3(0f, -200f, -500);

            Alignment = Alignment.Hostile;

            outsideTimeAliveAfterBoxed = 200f;

            // The base class has already built mainGun from the difficulty property as a
            // Boss03Beam. It becomes beam 0 and the other five are clones of it.
            beams.Add((Boss03Beam)mainGun);
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, true));

            for (int i = 1; i < beamSound.Count(); i ++)
            {
                beams.Add(((Boss03Beam)mainGun).Clone(content));
            }

            for (float i = 0; i < beamSound.Count(); i ++)
            {
                // Spaces the six beams evenly, offset by half a step: i=0 gives 2π·0.5/6 = 30°,
                // then 90°, 150° and so on up to 330°.
                beams[(int)i].OrientationModifier = Matrix.CreateRotationY((MathHelper.TwoPi) * ((i + 0.5f) / beamSound.Count()));
            }

            // From here on the beams list is the only holder of the gun.
            mainGun = null;

            // Six visible turrets sit on a ring. Turret i is at (0,15,70) rotated by 60·i degrees
            // about Y, and it faces -60·i degrees plus π. For example, i=1 sits at 60° with
            // heading π − π/3.
            for (int i = 0; i < 6; i ++)
            {
                Enemy enemy = new Enemy();

                enemy.Ship = new Boss03Turret(new BossCombinationModel("bossships" + Path.DirectorySeparatorChar + "ufontykki", content, settings), difficulty, content, this,
                    Vector3.Transform(new Vector3(0f, 15f, 70f), Matrix.CreateRotationY(MathHelper.ToRadians(60 * i))),
                    (-MathHelper.ToRadians(60 * i)) + (float)Math.PI);

                enemy.AI = new EnemyAI(new HomingPattern(enemy.Ship)
                {
                    HomingType = HomingType.PredictTurretAngle
                });

                turretEnemies.Add(enemy);

                StupidLinker.SoundService.RegisterSounds(ref enemy.Ship.Sounds);
            }

            // Two unseen bomb turrets. For i=0 the angle is +30° and the position is
            // Left·(−0.5)·200 = (100,0,0). For i=1 the angle is −30° and the position is
            // (−100,0,0).
            for (int i = 0; i < 2; i++)
            {
                Enemy enemy = new Enemy();

                enemy.Ship = new Raldevel.Units.Others.Boss03InvisibleBombTurret(
                    null, difficulty, content, this, MathHelper.ToRadians((0.5f - (float)i) * 60f));
                ((Raldevel.Units.Others.Boss03InvisibleBombTurret)enemy.Ship).PositionVector3 = Vector3.Left * (i - 0.5f) * (200f);
                enemy.AI = new EnemyAI(new HomingPattern(enemy.Ship)
                {
                    HomingType = HomingType.PredictTurretAngle
                });

                turretEnemies.Add(enemy);

                StupidLinker.SoundService.RegisterSounds(ref enemy.Ship.Sounds);
            }

            {
                Enemy enemy = new Enemy();

                enemy.Ship = new Boss03InvisibleSpreaderturret(
                    null, difficulty, content, this);

                StupidLinker.SoundService.RegisterSounds(ref enemy.Ship.Sounds);

                enemy.AI = new EnemyAI(new HomingPattern(enemy.Ship)
                {
                    HomingType = HomingType.PredictTurretAngle
                });

                turretEnemies.Add(enemy);
            }

            // Ends with nine turret enemies in all: six visible, two bomb and one spreader.
            TurretsShoot = true;
        }

        /// <summary>
        /// Registers every turret ship built in the constructor so the unit engine tracks it
        /// alongside the boss.
        /// </summary>
        public override void AddChildrenToSystems(IUnitEngineService unitService)
        {
            foreach (Enemy enemy in turretEnemies)
            {
                unitService.RegisterShip(enemy.Ship);
            }
        }

        /// <summary>
        /// The full hull skin is two cylinders: one centred at y=−10 and a second part at y=40. It
        /// is used until the armor drops.
        /// </summary>
        public override NFysics.Collisions.CollisionSkin CreateCollisionSkin()
        {
            CollisionSkin skin = new CollisionSkin(
                new Cylinder(new Vector3(0f, -10f, 0f), 170f, 65f)
                );

            skin.AddSkinPart(new Cylinder(new Vector3(0f, 40f, 0f), 80f, 85f));

            return skin;
        }

        public override bool Killed
        {
            get
            {
                return base.Killed;
            }
            set
            {
                // Runs only on the first change to killed. It zeroes vertical speed so the wreck
                // keeps only horizontal motion, spawns a life and reports the kill to the medal
                // service.
                if (value && !Killed)
                {
                    CollisionBody.SpeedVector = new Vector3(CollisionBody.SpeedVector.X, 0f, CollisionBody.SpeedVector.Z);
                    CreateLife();

                    IMedalManagerService medalManagerService = (IMedalManagerService)Z.Services.GetService(typeof(IMedalManagerService));
                    medalManagerService.UfoKilled();
                }

                base.Killed = value;
            }
        }

        /// <summary>
        /// Affects only the six Boss03Turret ships. It sets BlasterLast to −2, single-shot bursts
        /// and ForceFire, which makes Update start ramping their ReloadHaste.
        /// </summary>
        public void ForceTurretFire()
        {
            for (int i = 0; i < turretEnemies.Count; i ++)
            {
                Enemy enemy = turretEnemies[i];

                if (enemy.Ship is Boss03Turret)
                {
                    Boss03Turret turret = (Boss03Turret)enemy.Ship;

                    turret.mainGun.BlasterLast = -2f;
                    turret.ForceFire = true;
                    turret.mainGun.BurstShots = 1;
                }
            }
        }

        /// <summary>
        /// Turning on a beam that is idle does not start it at once: its pause is clipped to at
        /// most 0.25 so the countdown in Update restarts it shortly. A beam that is already firing
        /// gets a zero pause. Turning off sets the pause to float.MaxValue so the countdown never
        /// re-enables it.
        /// </summary>
        public void ActivateBeams(bool value)
        {
            for (int i = 0; i < beamShooting.Count(); i ++)
            {
                if (value && !beamShooting[i])
                {
                    beamDownTime[i] = Math.Min(0.25f, beamDownTime[i]);
                }
                else if (value)
                {
                    beamShooting[i] = true;
                    beamDownTime[i] = 0f;
                }
                else
                {
                    beamShooting[i] = false;
                    beamDownTime[i] = float.MaxValue;
                }
            }
        }

        /// <summary>
        /// Pauses one beam. After duration has been counted down by Update, the beam starts firing
        /// again on its own.
        /// </summary>
        public void DeactivateBeam(int index, float duration)
        {
            beamShooting[index] = false;
            beamDownTime[index] = duration;
        }

        public override void Shoot(DordeRel.Common.ZGameTime zTime)
        {
            if (Killed)
            {
                return;
            }

            // Relies on beams and beamShooting both having six entries.
            for (int i = 0; i < beams.Count; i++)
            {
                if (beamShooting[i])
                {
                    beams[i].Shoot(zTime, CollisionBody);
                }
            }

            if (RocketsShoot)
            {
                missileLauncher.Shoot(zTime, CollisionBody);
            }
        }

        /// <summary>
        /// Indexed like beams. beamDownTime starts at 0, so on the first Update every beam's pause
        /// is already used up and all six start firing.
        /// </summary>
        private bool[] beamShooting = new bool[6];
        private float[] beamDownTime = new float[6];

        public override bool Update(ZGameTime zTime)
        {
            // The armor follows the hull's position, orientation and hit flash every frame, even
            // when it is not drawn.
            armorModel.FlashStrength = model.FlashStrength;

            armorModel.UpdatePosition(CollisionBody.Position, CollisionBody.Orientation);
            UpdateBossModelFlash(armorModel);

            switch (state)
            {
                case ShipState.NotLoaded:

                    // With zero combined volume no beam sounds are created. The empty array turns
                    // every later loop over beamSound into a no-op.
                    if (GlobalSettings.GetSettings.MasterVolume * GlobalSettings.GetSettings.SoundVolume <= 0f)
                    {
                        beamSound = new SoundEffectInstance[0];
                    }

                    for (int i = 0; i < beamSound.Count(); i++)
                    {
                        // Starts each looping sound muted. The loop just below then sets its real
                        // volume from the matching beam.
                        beamSound[i] = Play3DSound(SoundOccurence.Attack);
                        beamSound[i]?.Volume = 0f;
                    }

                    break;
            }

            for (int i = 0; i < beamSound.Count(); i ++)
            {
                // Volume is beam volume times the sound setting times gunVolume, divided by 4. For
                // example, 1 × 0.8 × 1 / 4 gives 0.2.
                beamSound[i]?.Volume = beams[i].SoundVolume * GlobalSettings.GetSettings.SoundVolume * gunVolume / 4f;
            }

            for (int i = 0; i < beamDownTime.Count(); i ++)
            {
                // Counts each pause down by zTime.F. A beam turned off with float.MaxValue
                // effectively never reaches zero.
                beamDownTime[i] -= zTime.F;
                if (beamDownTime[i] <= 0f)
                {
                    beamShooting[i] = true;
                }
            }

            foreach (Boss03Beam beam in beams)
            {
                beam.Update(zTime);
            }

            for (int i = 0; i < turretEnemies.Count; i ++)
            {
                Enemy enemy = turretEnemies[i];

                UpdateBossModelFlash(enemy.Ship.Model);

                enemy.Update(zTime);

                Boss03Turret turret = enemy.Ship as Boss03Turret;
                if (turret != null)
                {
                    if (turret.ForceFire)
                    {
                        // The counter grows by F/4 for each force-firing turret in this loop, so
                        // with all six forced it gains 6·F/4 per update.
                        turretWindUp += zTime.F / 4f;
                        if (turretWindUp < 3f)
                        {
                            // Under 3 the haste ramps from 1 toward 4: with a single forced turret
                            // that takes 12 units of F. After that the haste tracks the boss's yaw
                            // speed, never below 2.4.
                            turret.mainGun.ReloadHaste = 1f + turretWindUp;
                        }
                        else
                        {
                            turret.mainGun.ReloadHaste = Math.Max(Math.Abs(((CollisionBodyAdvanced)CollisionBody).YawSpeed) * 1f, 2.4f);
                        }
                    }

                    enemy.Ship.Model.FlashStrength = model.FlashStrength;
                }
            }

            // Called without a null check, so a difficulty method must already have created
            // missileLauncher.
            missileLauncher.Update(zTime);

            return base.Update(zTime);
        }

        protected override void Expired()
        {
            base.Expired();

            foreach (SoundEffectInstance sound in beamSound)
            {
                sound?.Stop();
            }
        }

        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime, DordeRel.Graphics.Camera cam)
        {
            base.Draw(gameTime, cam);

            // The turrets are drawn only while the armor is on and the boss is not exploding. The
            // armor itself is drawn whenever it is visible.
            if (armorVisible)
            {
                if (state != ShipState.Exploding)
                {
                    foreach (Enemy turretEnemy in turretEnemies)
                    {
                        turretEnemy.Ship.Draw(gameTime, cam);
                    }
                    }

                armorModel.Draw(gameTime, cam);
            }
        }

        /// <summary>
        /// On Easy, rockets fire every 0.12 with 8 per volley. The beam is built with Neutral
        /// alignment and a 0.5 boot time.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            missileLauncher = new Boss03MissileLauncher(0.12f, 8, 1f, 20f, this, content, "simplerocket", "");
            missileLauncher.MountPosition = rocketMountPosition;
            missileLauncher.NormalSpeed = new SpeedData(500f, 1200f, 450f, 0.5f);

            return new DifficultyProperty(baseHealth, new Boss03Beam(175f, content, Alignment.Neutral,
                modelName, soundName, this)
            {
                BulletCount = 1, Color = new Color(255, 255, 255), MountPosition = mountPosition, BootTime = 0.5f
            });
        }

        /// <summary>
        /// On Normal, the rocket interval is 0.1 and the third argument is flashDuration. The beam
        /// uses InvulnerableEnemy alignment and boots in 0.35.
        /// </summary>
        protected override DifficultyProperty Normal(ContentManager content)
        {
            missileLauncher = new Boss03MissileLauncher(0.1f, 8, flashDuration, 20f, this, content, "simplerocket", "");
            missileLauncher.MountPosition = rocketMountPosition;
            missileLauncher.NormalSpeed = new SpeedData(600f, 1200f, 500f, 1f);

            return new DifficultyProperty(baseHealth, new Boss03Beam(175f, content, Alignment.InvulnerableEnemy,
                modelName, soundName, this)
            {
                BulletCount = 1, Color = new Color(255, 255, 255), MountPosition = mountPosition, BootTime = 0.35f
            });
        }

        /// <summary>
        /// On Hard, rockets fire every 0.05 with 16 per volley. The beam is scaled to 1.2, and no
        /// BootTime is set.
        /// </summary>
        protected override DifficultyProperty Hard(ContentManager content)
        {
            missileLauncher = new Boss03MissileLauncher(0.05f, 16, 0.35f, 20f, this, content, "simplerocket", "");
            missileLauncher.MountPosition = rocketMountPosition;
            missileLauncher.NormalSpeed = new SpeedData(650f, 1200f, 500f, 1.75f);

            return new DifficultyProperty(baseHealth, new Boss03Beam(175f, content, Alignment.InvulnerableEnemy,
                modelName, soundName, this)
            {
                BulletCount = 1, Color = new Color(255, 255, 255), BeamScale = 1.2f, MountPosition = mountPosition
            });
        }

        /// <summary>
        /// On Insane, rockets fire every 0.04 with the fastest start speed, and the beam is scaled
        /// to 2.
        /// </summary>
        protected override DifficultyProperty  Insane(ContentManager content)
        {
            missileLauncher = new Boss03MissileLauncher(0.04f, 16, 0.25f, 20f, this, content, "simplerocket", "");
            missileLauncher.MountPosition = rocketMountPosition;
            missileLauncher.NormalSpeed = new SpeedData(700f, 1200f, 500f, 2f);

            return new DifficultyProperty(baseHealth, new Boss03Beam(175f, content, Alignment.InvulnerableEnemy,
                modelName, soundName, this)
            {
                BulletCount = 1, Color = new Color(255, 255, 255), BeamScale = 2f, MountPosition = mountPosition
            });
        }

        /// <summary>
        /// Uses the Insane settings unchanged.
        /// </summary>
        protected override DifficultyProperty UltimateDebug(ContentManager content)
        {
            var props = this.Insane(content);

            return props;
        }
    }
}
