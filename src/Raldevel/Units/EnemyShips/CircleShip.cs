/*
 * Defines a small enemy with one pattern gun whose patterns come from circleshippattern at the
 * difficulty's level, 1 for Easy up to 4 for Insane. The constructor then stores its pattern
 * argument as the gun's Sequence, and adds the gun's attack sound, a blue-fire thruster and a
 * physics body. Every difficulty has 300 health and a gun mounted at the origin that fires cyan
 * bullets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Weapons;
using Raldevel.Graphics;
using Raldevel.Physics;

namespace Raldevel.Units.EnemyShips
{
    public class CircleShip : EnemyShip
    {
        private const int baseHealth = 300;
        private const string soundName = "weakshot";
        private const string patternFileName = "circleshippattern";

        /// <summary>
        /// Vector3 is a struct, so each weapon's MountPosition gets its own copy of this zero
        /// vector.
        /// </summary>
        private static Vector3 mountPosition = new Vector3(0, 0.0f, 0);
        public CircleShip(ZModel model, int difficulty, int pattern, ContentManager content)
            : base(model, difficulty, content)
        {
            CollisionBody = NFysics.BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            // Body radius 25.5 and height 5.5 are set directly here, apart from the radius-20
            // sphere that CreateCollisionSkin returns.
            CollisionBody.Radius = 25.5f;
            CollisionBody.Height = 5.5f;
            CollisionBody.Mass = 1000;
            ExplodingHealth = 105;

            Explosion = new MultiTargetExplosion(30, 30.0f);
            // Reads the sound from the gun held in Difficulty, so the difficulty's weapon must
            // already exist at this point.
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, gunVolume));
            MovementSpeed = new SpeedData(220, 2000, 2000, 5f, 2, 2);
            // On the next line mainGun is cast to PatternWeapon, which every difficulty method
            // here supplies, before the pattern argument is stored as its Sequence.
            thrusters.Add(new BasicThruster() { EngineParticleInterval = 0.005f, MountPosition = new Vector3(0, -8.4f, 24), ParticleSpeed = 600.0f, ThrustScatter = 15, ParticleType = SpecialParticleType.BlueFire });
            (mainGun as PatternWeapon).Sequence = pattern;
        }

        public override NFysics.Collisions.CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(Vector3.Zero, 20));
        }

        /// <summary>
        /// The difficulty methods differ only in the level passed to ReadPatterns: 1 here, then 2,
        /// 3 and 4.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(
                        content, 1, patternFileName),
                        CreateBulletData())
                {
                    MountPosition = mountPosition
                });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new PatternWeapon(
                    content,
                    soundName,
                    this, BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
                    CreateBulletData())
                {
                    MountPosition = mountPosition
                });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
                    CreateBulletData())
                {
                    MountPosition = mountPosition
                });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                    CreateBulletData())
                {
                    MountPosition = mountPosition
                });
        }

        /// <summary>
        /// Protected and static so derived ships can reuse it; each call returns a new single-entry
        /// list.
        /// </summary>
        protected static System.Collections.Generic.List<BulletData> CreateBulletData()
        {
            return new System.Collections.Generic.List<BulletData>()
            {
                BulletFactory.CreateData(BulletTypeEnum.CyanBullet)
            };
        }
    }
}
