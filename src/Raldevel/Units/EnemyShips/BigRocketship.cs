/*
 * Defines a rocket-firing boss that switches its RocketPatternWeapon between pattern sequences on
 * a timer. Update adds frame time to timeUsed and, each time phaseDuration is exceeded, flips
 * sequence between 0 and 1 and hands the weapon sequence plus phaseAddition. Once health falls
 * below 40 percent, phaseAddition becomes 2, moving the weapon onto sequences 2 and 3. A level
 * phase of 2 or more speeds up reloading and makes the boss call CreateLife when killed. Patterns
 * come from "bigrocketshippattern" at levels 1 to 4, and rockets from CreateRocketData.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics.Collisions;
using NFysics.Common;
using Raldevel.Graphics;
using Raldevel.Physics;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Weapons;

namespace Raldevel.Units.EnemyShips
{
    public class BigRocketship : BossShip
    {
        private const string patternFileName = "bigrocketshippattern";
        private const int baseHealth = 28000;
        private const float damage = 20;
        private const float rocketRadius = 5f;
        /// <summary>
        /// Current sequence, which is only ever 0 or 1; the weapon receives it plus phaseAddition.
        /// </summary>
        private int sequence;
        /// <summary>
        /// 0 until health first drops below 40 percent, then 2 from then on; nothing sets it back.
        /// </summary>
        private int phaseAddition;
        /// <summary>
        /// Seconds since the last sequence switch, accumulated from zTime.F.
        /// </summary>
        private float timeUsed;
        private float phaseDuration = 5;

        public BigRocketship(ZModel model, int difficulty, ContentManager content, int mod)
            : base(model, difficulty, content)
        {
            CollisionBody = NFysics.BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 50f;
            CollisionBody.Height = 10f;
            CollisionBody.Mass = 94500;
            ExplodingHealth = 750;
            Explosion = new MultiTargetExplosion(200, 200);
            percentRewardInterval = 5;
            flashMultiplier = 50;
            MovementSpeed = new SpeedData(200, 400, 1000, 3f);

            model.Scale(3);

            // A mod of 0 keeps sequence 0. Any other value starts on sequence 1 and passes it to
            // the weapon at once, before the timer has switched even once.
            if (mod == 0)
            {
                mod++;
            }
            else
            {
                sequence = 1;
                (mainGun as RocketPatternWeapon).Sequence = sequence;
            }

            thrusters.Add(new TwinThruster()
                              {
                                  EngineParticleInterval = 0.005f,
                                  MountPosition = new Vector3(0, 18, 30),
                                  Separation = 45,
                                  ParticleSpeed = 50,
                                  ThrustScatter = 10,
                                  ParticleType = SpecialParticleType.BigFire
                              });
        }

        public override bool Update(ZGameTime zTime)
        {
            timeUsed += zTime.F;

            // ReloadHaste is set to 1.75 on every frame while the level phase is 2 or higher; this
            // method never sets it back.
            if (((Level.ILevelService)Z.Services.GetService(typeof(Level.ILevelService))).Phase >= 2)
            {
                mainGun.ReloadHaste = 1.75f;
            }

            // Setting timeUsed to 200 forces the switch below in this same call. A sequence of 0
            // becomes 1 and the weapon gets 3, and a sequence of 1 becomes 0 and the weapon gets
            // 2, with no wait of up to 5 seconds.
            if (phaseAddition == 0 && HitPoints / MaxHitPoints < 0.4f)
            {
                phaseAddition = 2;
                timeUsed = 200;
            }

            // Example: with sequence 0 and phaseAddition 0, once more than 5 seconds have built
            // up, sequence becomes 1 and the weapon gets 1. The next switch wraps it to 0, and the
            // timer restarts from 0 each time.
            if (timeUsed > phaseDuration)
            {
                timeUsed = 0f;
                sequence++;
                if (sequence > 1)
                {
                    sequence = 0;
                }
                (mainGun as RocketPatternWeapon).Sequence = sequence + phaseAddition;
                mainGun.BlasterLast = -0.5f;
            }

            return base.Update(zTime);
        }

        public override bool Killed
        {
            get
            {
                return base.Killed;
            }
            set
            {
                // The extra life is created only when base.Killed was still false before this
                // assignment, the new value is true, and the level phase is 2 or more. The check
                // therefore reads the previous state before the base setter stores the new one.
                if (!base.Killed)
                {
                    if (value)
                    {
                        if (((Level.ILevelService)Z.Services.GetService(typeof(Level.ILevelService))).Phase >= 2)
                        {
                            CreateLife();
                        }
                    }
                }

                base.Killed = value;
            }
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(Vector3.Zero, 105));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new RocketPatternWeapon(content, "burst",
                this, BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
                CreateRocketData()));
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new RocketPatternWeapon(content, "burst",
                this, BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
                CreateRocketData()));
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new RocketPatternWeapon(content, "burst",
                this, BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
                CreateRocketData()));
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new RocketPatternWeapon(content, "burst",
                this, BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                CreateRocketData()));
        }

        /// <summary>
        /// A new list on every call, holding yellow, forest and homing rocket data in that order.
        /// </summary>
        protected static List<RocketData> CreateRocketData()
        {
            return new List<RocketData>()
            {
                BulletFactory.CreateRocketData(RocketTypeEnum.YellowRocket),
                BulletFactory.CreateRocketData(RocketTypeEnum.ForestRocket),
                BulletFactory.CreateRocketData(RocketTypeEnum.HomingRocket)
            };
        }
    }
}
