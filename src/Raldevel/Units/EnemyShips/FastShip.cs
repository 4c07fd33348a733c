/*
 * Defines a light hostile ship that fires a chain-gun pattern weapon. Its pattern level, 1 to 4
 * from Easy to Insane, is read from one pattern file. Its body is locked against rotation, and its
 * hit shape is made of two spheres. Health stays 125 at each difficulty.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Graphics;
using Raldevel.Graphics;
using Raldevel.Physics;
using Raldevel.Weapons;
using DordeRel.Audio;
using DordeRel.Common;

namespace Raldevel.Units.EnemyShips
{
    public class FastShip : EnemyShip
    {
        private const int baseHealth = 125;
        private const float damage = 15.0f;

        /// <summary>
        /// An instance field; each difficulty builder copies it into its weapon's MountPosition.
        /// </summary>
        private Vector3 mountPosition = new Vector3(0, 0, -10);

        private string patternFileName = "fastshippattern";

        public FastShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            //uses weird collision with two parts
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 40.0f; CollisionBody.Height = 5.0f;
            CollisionBody.Mass = 2300;
            CollisionBody.Lock = BodyLocks.RotationLock;

            ExplodingHealth = 100.0f;
            Explosion = new MultiTargetExplosion(50.0f, 50.0f);

            Alignment = Alignment.Hostile;
            MovementSpeed = new SpeedData(500, 1000, 1000, 50);
            // Two seconds here, against three for DualTurret.
            outsideTimeAliveAfterBoxed = 2.0f;
            // Separation takes the value of damage, which is 15.
            thrusters.Add(new TwinThruster() { EngineParticleInterval = 0.002f, MountPosition = new Vector3(0, 0, 24), Separation = damage, ParticleSpeed = 800, ThrustScatter = 150 });

            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, gunVolume));
            Sounds.Add(new SoundConnector(SoundOccurence.Ambient, "gas_stove_01", true));
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // The front sphere of radius 20 centred at z = 14 spans z = -6 to 34. The added sphere
            // of radius 15 at z = -10 spans -25 to 5, so the two overlap between -6 and 5.
            var skin = new CollisionSkin(new Sphere(new Vector3(0, 0, 14), 20.0f));
            skin.AddSkinPart(new Sphere(new Vector3(0, 0, -10), damage));
            return skin;
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Only the pattern level, the second argument to ReadPatterns, differs between the
            // four builders; the sound name "chain" and the bullets are shared.
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "chain", this, BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "chain", this, BulletPatternFactory.ReadPatterns(content, 2, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "chain", this, BulletPatternFactory.ReadPatterns(content, 3, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "chain", this, BulletPatternFactory.ReadPatterns(content, 4, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        #region Bullets
        protected static List<BulletData> CreateBulletData()
        {
            // Each call builds a new list, so each weapon gets its own. Unlike EvilEnemy's bullet,
            // no AddOwnerSpeed flag is added.
            return new List<BulletData>()
            {
                BulletFactory.CreateData(BulletTypeEnum.ChaingunBullet)
            };
        }
        #endregion
    }
}
