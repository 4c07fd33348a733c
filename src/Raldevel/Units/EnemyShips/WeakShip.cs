/*
 * Defines a small, fragile enemy with a single gun whose firing pattern depends on difficulty. The
 * constructor sets up a small physics body, an explosion, one engine thruster and an attack sound
 * taken from the chosen difficulty's gun. Each difficulty method builds a PatternWeapon that reads
 * pattern level 1 to 4 from the same pattern file and fires cyan bullets from a mount 30 units
 * along -Z.
 */
namespace Raldevel.Units.EnemyShips
{
    using DordeRel.Audio;
    using DordeRel.Common;
    using DordeRel.Graphics;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using NFysics;
    using NFysics.Collisions;
    using NFysics.Common;
    using System.Collections.Generic;
    using Raldevel.Graphics;
    using Raldevel.Weapons;
    using Raldevel.Physics;

    ///////////////////////////////////////////////////////////////////////////////////////////
    // WeakShip
    ///////////////////////////////////////////////////////////////////////////////////////////
    public class WeakShip : EnemyShip
    {
        //////////////////////////////////////
        // Fields
        //////////////////////////////////////
        private const int baseHealth = 150;
        /// <summary>
        /// The sound name and the pattern file name are shared by the weapons of all four
        /// difficulties.
        /// </summary>
        private const string soundName = "weakshot";
        private const string patternFileName = "weakshippattern";


        //////////////////////////////////////
        // Constructor
        //////////////////////////////////////
        public WeakShip(ZModel model, int difficulty, ContentManager content) :
            base(model, difficulty, content)
        {
            this.CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
            this.CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            this.CollisionBody.Radius = 25.5f;
            this.CollisionBody.Height = 5.5f;
            this.CollisionBody.Mass = 1000;
            this.ExplodingHealth = 105;
            this.Explosion = new MultiTargetExplosion(30, 30);
            // Difficulty and its mainGun must already be non-null here, because the attack sound
            // is taken from that gun's Sound.
            this.Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, gunVolume));
            this.MovementSpeed = new SpeedData(220, 2000, 2000, 7, 13, 13);

            // The single thruster is mounted at (0, 8.4, 24), on the +Z side, opposite the -Z gun
            // mount.
            this.thrusters.Add(new BasicThruster()
            {
                EngineParticleInterval = 0.005f,
                MountPosition = new Vector3(0, 8.4f, 24),
                ParticleSpeed = 600,
                ThrustScatter = 200
            });
        }

        public override CollisionSkin CreateCollisionSkin()
            {
                // The hit shape is a sphere of 20, smaller than the body radius of 25.5 set in the
                // constructor.
                return new CollisionSkin(new Sphere(Vector3.Zero, 20f));
            }


        /// <summary>
        /// The difficulties differ only in the pattern level read from the file: 1 for Easy, 2 for
        /// Normal, 3 for Hard and 4 for Insane.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new PatternWeapon(content, soundName, this, BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
                CreateBulletData()) { MountPosition = WeakShip.mountPosition});
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new PatternWeapon(content, soundName, this, BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
                CreateBulletData()) { MountPosition = WeakShip.mountPosition });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new PatternWeapon(content, soundName, this, BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
                CreateBulletData()) { MountPosition = WeakShip.mountPosition });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new PatternWeapon(content, soundName, this, BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                CreateBulletData()) { MountPosition = WeakShip.mountPosition });
        }

        /// <summary>
        /// A new list is built on each call, so each weapon gets its own bullet data list holding
        /// the one cyan bullet type.
        /// </summary>
        protected static List<BulletData> CreateBulletData()
        {
            List<BulletData> bullet = new List<BulletData>();
            bullet.Add(BulletFactory.CreateData(BulletTypeEnum.CyanBullet));
            return bullet;
        }

        /// <summary>
        /// This value is static and shared by all instances, and every difficulty's weapon uses it
        /// as its mount point.
        /// </summary>
        private static Vector3 mountPosition = new Vector3(0, 0, -30);
    }
}
