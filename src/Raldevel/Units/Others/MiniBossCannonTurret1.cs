/*
 * Builds a large cannon turret, its model scaled 2x, that owns two MiniBossCannonRL side cannons
 * and drives them itself while firing red bullet patterns with a particle effect. The children are
 * created in the constructor, handed to the unit service by AddChildrenToSystems, and updated at
 * the start of each Update. After a difficulty-dependent time, the turret enters a second phase
 * once: its gun switches to sequence 2 and both children are enraged. Its DifficultyProperty value
 * is 1 at every level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Raldevel.AI;
using Raldevel.Level;
using Raldevel.Physics;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;

namespace Raldevel.Units.Others
{
    public class MiniBossCannonTurret1 : BaseTurret
    {
        private const string patternFileName = "minibosscannonturret1pattern";
        private float timer;
        /// <summary>
        /// Phase-two threshold for timer, set by the difficulty method: 13.5, 12, 11 or 10 from
        /// Easy to Insane.
        /// </summary>
        private float maxtimer;
        private Vector3 mountPosition = new Vector3(0, 0, -100);
        private readonly List<Enemy> turret;
        /// <summary>
        /// Guards the phase switch so that Sequence and Enrage are applied only on the first frame
        /// past maxtimer.
        /// </summary>
        private bool phase2Started;

        public MiniBossCannonTurret1(ZModel model, int difficulty, ContentManager content, EnemyShip owner, LightSettings settings)
            : base(model, difficulty, content, owner, 0, 10)
        {
            Sounds.Clear();
            model.Scale(2f);
            // Exactly two children. The loop below gives them angles of (i - 0.5) * 20 degrees,
            // that is -10 and +10, converted to radians, which puts one on each side.
            turret = new List<Enemy> { new Enemy(), new Enemy() };
            for (int i = 0; i < turret.Count; i++)
            {
                turret[i].Ship = new MiniBossCannonRL(new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "rl_rlbossin", content, settings),
                    difficulty, content, this, MathHelper.ToRadians((i - 0.5f) * 20));
                // Each child is driven by its own EnemyAI with a homing pattern of type
                // PredictTurretAngle.
                turret[i].AI = new EnemyAI(new HomingPattern(turret[i].Ship) { HomingType = HomingType.PredictTurretAngle });
            }
            CollisionBody.SetSpeeds(new SpeedData(0, 0, 0, 2f, 1, 2));
        }

        public override void AddChildrenToSystems(IUnitEngineService unitService)
        {
            // Registers each child ship with the unit service; the constructor does not register
            // them.
            foreach (Enemy unitnet in turret)
                unitService.RegisterShip(unitnet.Ship);
        }

        public override bool Update(ZGameTime zTime)
        {
            foreach (Enemy unitnet in turret)
            {
                // Children are updated through their Enemy wrappers before the parent's own timer
                // and base update run.
                unitnet.Update(zTime);
            }
            timer += zTime.F;
            // On Normal, maxtimer is 12, and phase two starts on the first frame where the timer
            // exceeds 12. The test is strictly greater, so exactly 12 does not trigger it.
            if (timer > maxtimer && !phase2Started)
            {
                phase2Started = true;
                (mainGun as PatternWeapon).Sequence = 2;
                // The cast relies on each child ship being a MiniBossCannonRL, which is what the
                // constructor stores.
                foreach (Enemy tu in turret)
                    (tu.Ship as MiniBossCannonRL).Enrage();
            }
            return base.Update(zTime);
        }

        #region DifficultySetting

        protected override DifficultyProperty Easy(ContentManager content)
        {
            maxtimer = 13.5f;
            // Each difficulty also passes the particle settings from ParticleSystem to the
            // PatternWeapon; the pattern level read runs from 1 to 4.
            return new DifficultyProperty(1, new PatternWeapon(content, "laser", this,
                BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateBulletData(), ParticleSystem()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            maxtimer = 12;
            return new DifficultyProperty(1, new PatternWeapon(content, "laser", this,
                BulletPatternFactory.ReadPatterns(content, 2, patternFileName), CreateBulletData(), ParticleSystem()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            maxtimer = 11f;
            return new DifficultyProperty(1, new PatternWeapon(content, "laser", this,
                BulletPatternFactory.ReadPatterns(content, 3, patternFileName), CreateBulletData(), ParticleSystem()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            maxtimer = 10;
            return new DifficultyProperty(1, new PatternWeapon(content, "laser", this,
                BulletPatternFactory.ReadPatterns(content, 4, patternFileName), CreateBulletData(), ParticleSystem()) { MountPosition = mountPosition });
        }

        #endregion

        protected static List<RocketData> CreateRocketData()
        {
            return new List<RocketData> { new RocketData(15f, "forestrocket", 0.8f, 4.8f, new SpeedData(550, 1000, 500, 1f))
                                          { Types = SecondaryTypes.GlowingRocket, GlowColor = Color.DarkRed, ExplosionRadius = 15},

                                          new RocketData(15f, "simplerocket", 1f, 6f, new SpeedData(500, 1100, 400, 1f))
                                          { Types = SecondaryTypes.GlowingRocket, GlowColor = Color.DarkRed, ExplosionRadius = 15}};
        }

        private static ParticleSettings2 ParticleSystem()
        {
            // Builds new settings on every call, using the redbullet2 ammo texture, additive
            // blending and a duration of 0.15 seconds.
            return new ParticleSettings2("ammo" + Path.DirectorySeparatorChar + "redbullet2", 400)
            {
                BlendState = BlendState.Additive,
                Duration = TimeSpan.FromSeconds(0.15)
            };
        }

        protected static List<BulletData> CreateBulletData()
        {
            // Two bullet definitions, red and big red, for the pattern weapon.
            return new List<BulletData> { BulletFactory.CreateData(BulletTypeEnum.RedBullet), BulletFactory.CreateData(BulletTypeEnum.BigRedBullet2)};
        }
    }
}
