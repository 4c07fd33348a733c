/*
 * Defines a hostile ship armed with a pattern weapon. Its pattern set is read from one file at a
 * level picked by difficulty, 1 for Easy up to 4 for Insane. Each difficulty builder attaches the
 * same one-entry bullet list and the same mount offset. While the ship is in its normal state,
 * Update passes the body's max speed to the weapon for aim prediction, then runs the base update.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Graphics;
using Raldevel.Physics;
using Raldevel.Weapons;

namespace Raldevel.Units.EnemyShips
{
    public class EvilEnemy : EnemyShip
    {
        private const int baseHealth = 100;
        /// <summary>
        /// Static readonly, so every weapon built by the difficulty methods on every instance uses
        /// this same offset of 20 units along -Z.
        /// </summary>
        private static readonly Vector3 mountPosition = new Vector3(0, 0, -20);

        private const string patternFileName = "evilenemypattern";

        public EvilEnemy(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 40.0f;
            CollisionBody.Height = 5.0f;
            CollisionBody.Mass = 1500;

            ExplodingHealth = 225.0f;
            Explosion = new MultiTargetExplosion(45, 55);

            Alignment = Alignment.Hostile;
            MovementSpeed = new SpeedData(200, 1500, 1500, 5, 12, 12);
            thrusters.Add(new TwinThruster() { EngineParticleInterval = 0.002f, MountPosition = new Vector3(0, 10, 29), Separation = 10, ParticleSpeed = 800, ThrustScatter = 150 });

            // Difficulty.mainGun must already exist here. The base constructor runs before this
            // body, so the weapon from the difficulty builder is in place.
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, gunVolume));
            Sounds.Add(new SoundConnector(SoundOccurence.Ambient, "gas_stove_01", true));
        }

        public override bool Update(ZGameTime zTime)
        {
            // The 'as' cast gives null if mainGun is not a PatternWeapon. Each difficulty builder
            // below creates one, so the call has a target.
            if (state == ShipState.Normal)
            {
                (mainGun as PatternWeapon).UpdatePredictionSpeed(CollisionBody.MaxSpeed);
            }

            return base.Update(zTime);
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // The hit sphere's radius of 35 is smaller than the body radius of 40 set in the
            // constructor.
            return new CollisionSkin(new Sphere(Vector3.Zero, 35.0f));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // The second argument to ReadPatterns is the pattern level; the other arguments are
            // identical across the four builders.
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "burst", this, BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "burst", this, BulletPatternFactory.ReadPatterns(content, 2, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,new PatternWeapon(content, "burst", this, BulletPatternFactory.ReadPatterns(content, 3, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "burst", this, BulletPatternFactory.ReadPatterns(content, 4, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        #region Bullets

        protected static List<BulletData> CreateBulletData()
        {
            var listData = new List<BulletData>();

            // The flag is OR'ed onto the factory's types, so whatever the factory set is kept and
            // the bullet also adds its owner's speed.
            BulletData data = BulletFactory.CreateData(BulletTypeEnum.EvilBullet); data.Types |= BulletTypes.AddOwnerSpeed;
            listData.Add(data);

            return listData;
        }
        #endregion
    }
}
