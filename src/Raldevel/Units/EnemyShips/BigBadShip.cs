/*
 * Defines a heavy hostile ship armed with a pattern weapon whose bullet patterns are read from the
 * "bigbadshippattern" content file at level 1 to 4 for Easy to Insane. Each difficulty override
 * builds a new PatternWeapon with the "bigbadlaser" name, the shared muzzle position and a fresh
 * bullet list from CreateBulletData. The constructor configures the body and two twin thrusters.
 * It then replaces the sound list with its own death, explosion and attack sounds.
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
    public class BigBadShip : EnemyShip
    {
        private const int baseHealth = 1500;
        /// <summary>
        /// Static because every difficulty uses the same muzzle point; as a struct, the value is
        /// copied into each weapon on assignment.
        /// </summary>
        private static readonly Vector3 mountPosition = new Vector3(0, 0, -36);
        private const string patternFileName = "bigbadshippattern";

        public BigBadShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            CollisionBody = NFysics.BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0.25f);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 15000;
            ExplodingHealth = 500;
            Explosion = new MultiTargetExplosion(70, 70);
            Alignment = DordeRel.Common.Alignment.Hostile;
            outsideTimeAlive = 5;
            MovementSpeed = new SpeedData(100, 150, 150, 2f, 2f, 2f);
            // Two twin thrusters share interval, speed and scatter. One pair sits at (0, 18, 60)
            // with separation 19, the other higher at (0, 35, 20) and far wider, with separation
            // 100.
            thrusters.Add(new TwinThruster()
            {
                EngineParticleInterval = 0.002f,
                MountPosition = new Vector3(0, 18, 60),
                ParticleSpeed = 800,
                ThrustScatter = 150,
                Separation = 19,
            });

            thrusters.Add(new TwinThruster()
            {
                EngineParticleInterval = 0.002f,
                MountPosition = new Vector3(0, 35, 20),
                ParticleSpeed = 800,
                ThrustScatter = 150,
                Separation = 100,
            });

            // Clearing first discards any connectors already in the list, so only the three added
            // below remain. The attack entry takes its sound from the difficulty's main gun and
            // its volume from gunVolume.
            Sounds.Clear();
            Sounds.Add(new SoundConnector(SoundOccurence.Died, "CarExploding", false, 0.5f));
            Sounds.Add(new SoundConnector(SoundOccurence.Explode, "CarExploding", false, 0.8f));
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, gunVolume));
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(Vector3.Zero, 54));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // The number passed to ReadPatterns is the difficulty level: 1 here, then 2, 3 and 4
            // in the overrides below, all from the same pattern file.
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "bigbadlaser", this,
                BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateBulletData())
            {
                MountPosition = mountPosition,
            });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "bigbadlaser", this,
                BulletPatternFactory.ReadPatterns(content, 2, patternFileName), CreateBulletData())
            {
                MountPosition = mountPosition,
            });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "bigbadlaser", this,
                BulletPatternFactory.ReadPatterns(content, 3, patternFileName), CreateBulletData())
            {
                MountPosition = mountPosition,
            });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "bigbadlaser", this,
                BulletPatternFactory.ReadPatterns(content, 4, patternFileName), CreateBulletData())
            {
                MountPosition = mountPosition,
            });
        }

        /// <summary>
        /// Returns a new list on every call, so weapons built for different difficulties never
        /// share one instance. The list holds a BigGreenLaser entry followed by a TriangleShard
        /// entry.
        /// </summary>
        protected static List<BulletData> CreateBulletData()
        {
            return new List<BulletData>()
            {
                BulletFactory.CreateData(BulletTypeEnum.BigGreenLaser),
                BulletFactory.CreateData(BulletTypeEnum.TriangleShard)
            };
        }
    }
}
