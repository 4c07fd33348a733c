/*
 * Builds a hostile boss ship with three laser cannon turrets that fire on staggered delays, and a
 * main gun that alternates between idle and shooting on a fixed cycle. The constructor creates the
 * turrets, gives each homing AI and registers it with the unit engine right away, fetching that
 * service from Z.Services. Each Update ticks all three turrets, copies the hull's flash to them
 * and toggles Shooting using idleTime, which the difficulty override sets along with the weapon.
 * EnableTurrets switches the turrets on, and setting HasExpired also expires them.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using DordeRel.Graphics;
using Raldevel.AI;
using static Raldevel.Common.StupidLinker;
using Raldevel.Graphics;
using Raldevel.Level;
using Raldevel.Physics;
using Raldevel.Units.Others;
using Raldevel.Weapons;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DordeRel.Common;
using NFysics;
using NFysics.Common;
using NFysics.Collisions;
using System.IO;
using DordeRel.Audio;

#endregion

namespace Raldevel.Units.EnemyShips
{
    public class LaserMiniBoss : BossShip
    {
        #region Paramaters
        /// <summary>
        /// Hit points shared by all four difficulty levels.
        /// </summary>
        const int baseHealth = 95000;
        const string patternFileName = "laserminibossplasma";
        #endregion

        #region public members

        /// <summary>
        /// Main gun mount near the z 223 end of the hull, beside the thruster mount at z 222.
        /// </summary>
        Vector3 mountPosition = new Vector3(0, 18, 223);

        /// <summary>
        /// Must stay at three entries, because EnableTurrets, Update and HasExpired all loop to a
        /// hard-coded 3.
        /// </summary>
        public Enemy[] turrets = new Enemy[3];
        
        #endregion
        #region Private Members

        /// <summary>
        /// Time since Shooting last changed, reset to 0 at each toggle.
        /// </summary>
        float timePassed = 0.0f;
        /// <summary>
        /// Idle part of the 2.15-long shooting cycle, set by the difficulty override.
        /// </summary>
        float idleTime;

        #endregion
        #region init

        public LaserMiniBoss(ZModel model, int difficulty, ContentManager content, LightSettings settings)
            : base(model,difficulty, content)
        {
            shipShape = new Vector3(0.5f, 0.5f, 0.8f);

            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0f);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            // Moves the body centre 10 units along the body's own down axis, converted to world
            // space by RotateToWorld.
            CollisionBody.Coordinates.Center += CollisionBody.Coordinates.RotateToWorld(Vector3.Down * 10);
            CollisionBody.Mass = 650000;
            ExplodingHealth = 3000;
            Explosion = new MultiTargetExplosion(200, 250);

            Alignment = Alignment.Hostile;
            MovementSpeed = new SpeedData(300f, 2000f, 1000, 0.3f);

            thrusters.Add(new TwinThruster()
            {
                EngineParticleInterval = 0.0033333333f,
                MountPosition = new Vector3(0, -25, 222),
                Separation = 50f,
                ParticleSpeed = 50f,
                ThrustScatter = 10f,
                ParticleType=SpecialParticleType.BigFire
            });

            Sounds.Clear();
            Sounds.Add(new SoundConnector(SoundOccurence.Died, "CarExploding", false, 0.8f));
            Sounds.Add(new SoundConnector(SoundOccurence.Explode, "CarExploding", false, 1f));

            int i;
            for (i = 0; i < this.turrets.Length; i++)
            {
                this.turrets[i] = new Enemy(); 
            }
            // The three turrets at z -85, -30 and 25 share the cannon model. Their angle argument
            // is 165 degrees for the first two and 160 for the third, given in radians, and
            // RotationAccel falls from 8 to 4 to 2 along the array.
            this.turrets[0].Ship = new LaserMiniBossTurret(new BossCombinationModel(@"bossships" + Path.DirectorySeparatorChar + @"laserminibosscannon", content, settings),
                difficulty, content, new Vector3(0, -10, -85), (float)(Math.PI * (165/180f)), this);
            this.turrets[0].Ship.CollisionBody.RotationAccel = 8;
            this.turrets[0].Ship.CollisionBody.RotationAccel = 8;
            this.turrets[1].Ship = new LaserMiniBossTurret(new BossCombinationModel(@"bossships" + Path.DirectorySeparatorChar + @"laserminibosscannon", content, settings), difficulty, content, 
                new Vector3(0, -10, -30), (float)(Math.PI * (165 / 180f) ), this);
            this.turrets[1].Ship.CollisionBody.RotationAccel = 4;
            this.turrets[1].Ship.CollisionBody.RotationAccel = 4;
            this.turrets[2].Ship = new LaserMiniBossTurret(new BossCombinationModel(@"bossships" + Path.DirectorySeparatorChar + @"laserminibosscannon", content, settings), difficulty, content, 
                new Vector3(0, -10, 25), (float)(Math.PI * (160 / 180f) ), this);
            this.turrets[2].Ship.CollisionBody.RotationAccel = 2;
            this.turrets[2].Ship.CollisionBody.RotationAccel = 2;
            // mul shrinks as difficulty rises; difficulty 2 gives (19 - 4) / 2 = 7.5. Turret 2
            // waits 0, turret 1 waits FireInterval × 0.033 × mul and turret 0 FireInterval × 0.067
            // × mul, which with mul 7.5 is about 0.25 and 0.50 of a FireInterval.
            var mul = (19 - difficulty * 2) / 2f;
            ((LaserMiniBossTurret)this.turrets[2].Ship).WaitTime = 0;
            ((LaserMiniBossTurret)this.turrets[1].Ship).WaitTime = ((LaserMiniBossTurret)this.turrets[1].Ship).FireInterval * 0.033f * mul;
            ((LaserMiniBossTurret)this.turrets[0].Ship).WaitTime = ((LaserMiniBossTurret)this.turrets[0].Ship).FireInterval * 0.067f * mul;

            // The turrets are registered here rather than in AddChildrenToSystems, so the unit
            // engine service must already be in Z.Services when this boss is constructed.
            IUnitEngineService unitService = (IUnitEngineService)Z.Services.GetService(typeof(IUnitEngineService));
            for (i = 0; i < this.turrets.Length; i++)
            {
                Enemy e = this.turrets[i];
                // Each turret homes by predicting world position and shoots at the bottom.
                EnemyAI ai = new EnemyAI(new HomingPattern(turrets[i].Ship) { HomingType = HomingType.PredictWorld });
                ai.ShootAtBottom = true;
                e.AI = ai;
                unitService.RegisterShip(turrets[i].Ship);
                Raldevel.Common.StupidLinker.SoundService.RegisterSounds(ref (turrets[i].Ship as EnemyShip).Sounds);
            }
            model.Scale(1f);
            this.flashMultiplier = 50;
            this.percentRewardInterval = 2.5f;
        }
        #endregion

        /// <summary>
        /// Sets Enabled to true on each of the three turrets; the caller decides when this happens.
        /// </summary>
        public void EnableTurrets()
        {
            for (int i = 0; i < 3; i++)
            {
                ((LaserMiniBossTurret)this.turrets[i].Ship).Enabled = true;
            }
        }

        #region Overrides

        public override bool Killed
        {
            get
            {
                return base.Killed;
            }
            // CreateLife runs only on the first change from alive to killed. The roll multiplier
            // drops to 0.05 on every assignment, before the base setter.
            set
            {
                if (!base.Killed)
                {
                    if (value) this.CreateLife();
                }

                this.CollisionBody.Rollmultiplier = 0.05f;

                base.Killed = value;
            }
        }
        /// <summary>
        /// Turrets are updated and take the hull's flash strength before the shooting cycle is
        /// evaluated.
        /// </summary>
        public override bool Update(ZGameTime zTime)
        {
            timePassed += zTime.F;
            for (int i = 0; i < 3; i++)
            {
                this.UpdateBossModelFlash(this.turrets[i].Ship.Model);
                this.turrets[i].Update(zTime);
                this.turrets[i].Ship.Model.FlashStrength = this.model.FlashStrength;
            }
            
            // The boss idles for idleTime and then shoots for 2.15 minus idleTime, so each full
            // cycle lasts 2.15; on Normal that is 0.95 idle and 1.2 shooting. The else-if allows
            // at most one toggle per frame.
            if (!this.Shooting && timePassed >= idleTime)
            {
                Shooting = true;
                timePassed = 0;
            }
            else if (Shooting && timePassed >= 2.15f - idleTime)
            {
                Shooting = false;
                timePassed = 0;
            }

            return base.Update(zTime);
        }

        public override bool HasExpired
        {
            get
            {
                return base.HasExpired;
            }
            // Sets HasExpired on all three turret ships before the base setter.
            set
            {
                for (int i = 0; i < 3; i++)
                {
                    this.turrets[i].Ship.HasExpired = value;
                }
                base.HasExpired = value;
            }
        }

        /// <summary>
        /// The hull box runs from z -210 to 210. A wider section runs from z 105 to 216 (118-13 and
        /// 229-13), with a last argument of 220 instead of 120.
        /// </summary>
        public override CollisionSkin CreateCollisionSkin()
        {
            CollisionSkin cs = new CollisionSkin();
            cs.AddSkinPart(new YawAlignedCuboid(Vector3.Forward * 210, Vector3.Backward * 210, 40, 120));
            cs.AddSkinPart(new YawAlignedCuboid(new Vector3(0, 0, 118-13), new Vector3(0, 0, 229-13), 40, 220));
            return cs;
        }

        /// <summary>
        /// idleTime falls by level: 1.15, 0.95, 0.85 and 0.65 from Easy to Insane, so the shooting
        /// part of the cycle grows from 1.0 to 1.5.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            idleTime = 1.15f;
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "", this, BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateBulletData(1))
            {
                MountPosition = mountPosition,
                FlareStrength = 0,
            });
        }
        protected override DifficultyProperty Normal(ContentManager content)
        {
            idleTime = 0.95f;
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "", this, BulletPatternFactory.ReadPatterns(content, 2, patternFileName), CreateBulletData(2))
            {
                MountPosition = mountPosition,
                FlareStrength = 0,
            });
        }
        protected override DifficultyProperty Hard(ContentManager content)
        {
            idleTime = 0.85f;
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "", this, BulletPatternFactory.ReadPatterns(content, 3, patternFileName), CreateBulletData(3))
            {
                MountPosition = mountPosition,
                FlareStrength = 0,
            });
        }
        protected override DifficultyProperty Insane(ContentManager content)
        {
            idleTime = 0.65f;
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "", this, BulletPatternFactory.ReadPatterns(content, 4, patternFileName), CreateBulletData(4))
            {
                MountPosition = mountPosition,
                FlareStrength = 0,
            });
        }
        #endregion

        #region init helpers

        /// <summary>
        /// Returns a new one-entry list with a PlasmaFlame bullet whose damage equals the level,
        /// from 1 on Easy to 4 on Insane.
        /// </summary>
        protected static List<BulletData> CreateBulletData(int difficulty)
        {
            List<BulletData> Bullets = new List<BulletData>();

            var plasmaFlame = BulletFactory.CreateData(BulletTypeEnum.PlasmaFlame);
            plasmaFlame.Damage = difficulty;
            Bullets.Add(plasmaFlame);

            return Bullets;
        }

        #endregion

    }
}
