/*
 * Defines a mid-weight gunship with one PatternWeapon firing violet bullets from a forward mount.
 * It has two angled blue-fire thrusters. The constructor adds an attack sound read from
 * Difficulty.mainGun, so that weapon must already be set when the body runs. Each difficulty hook
 * uses the weakshot sound and reads pattern level 1 to 4 from strongshippattern. Health stays 500
 * on all levels.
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

using Raldevel.AI;
using Raldevel.Physics;
using Raldevel.Common;
using Raldevel.Weapons;
using Raldevel.Graphics;

namespace Raldevel.Units.EnemyShips
{
    public class StrongShip : EnemyShip 
    {
        //Constants
        const int baseHealth = 500;
        /// <summary>
        /// Passed as the weapon sound name on every level.
        /// </summary>
        const string soundName = "weakshot";
        const string patternFileName = "strongshippattern";

        //Statics
        static Vector3 mountPosition = new Vector3(0, 0, -30);

        //Constructor
        public StrongShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            // Body radius 25.5 and height 5.5, against a hit sphere of radius 28.
            CollisionBody.Radius = 25.5f;
            CollisionBody.Height = 5.5f;
            CollisionBody.Mass = 1600;
            ExplodingHealth = 105;

            Explosion = new MultiTargetExplosion(
                45,
                45);

            // Attack sound taken from Difficulty.mainGun at gunVolume; this line would throw if
            // Difficulty or mainGun were null here.
            Sounds.Add(new
                SoundConnector(
                    SoundOccurence.Attack,
                    Difficulty.mainGun.Sound,
                    false,
                    gunVolume));


            MovementSpeed = new SpeedData(180, 2000, 2000, 7f, 13, 13);

            // These thrusters form a mirrored pair. They are turned +45° and -45° about Y and
            // mounted at x = ±45, y = -6, z = -7, each divided by 2.54, which gives about (±17.7,
            // -2.4, -2.8).
            thrusters.Add(new FreeThruster(Matrix.CreateRotationY(MathHelper.ToRadians(45f))) { MountPosition = new Vector3(45f, -6, -7f) / 2.54f });
            thrusters.Add(new FreeThruster(Matrix.CreateRotationY(MathHelper.ToRadians(-45f))) { MountPosition = new Vector3(-45f, -6, -7f) / 2.54f });
            // Applies shared settings to every thruster in the list, including the two added
            // above: interval 0.0033333334 (about 1/300), speed 400, scatter 10 and BlueFire
            // particles. The foreach casts each entry to BasicThruster, so any entry of another
            // type would throw.
            foreach (BasicThruster thruster in thrusters)
            {
                thruster.EngineParticleInterval = 0.0033333334f;
                thruster.ParticleSpeed = 400;
                thruster.ThrustScatter = 10f;
                thruster.ParticleType = SpecialParticleType.BlueFire;
            }
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // One sphere of radius 28 at the origin.
            return new CollisionSkin(
                new Sphere(
                    Vector3.Zero, 
                    28));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Level 1 pattern; mountPosition (0, 0, -30) lies toward XNA's Forward.
            return new DifficultyProperty(
                baseHealth, 
                new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
                    CreateBulletData())
                    {MountPosition = mountPosition});
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(
                baseHealth, 
                new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
                    CreateBulletData())
                    {MountPosition = mountPosition});
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(
                baseHealth, 
                new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
                    CreateBulletData())
                    {MountPosition = mountPosition});
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            // Level 4 pattern, same mount and bullets.
            return new DifficultyProperty(
                baseHealth, 
                new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                    CreateBulletData())
                    {MountPosition = mountPosition});
        }

        /// <summary>
        /// Always one preset, Violetbullet.
        /// </summary>
        protected static List<BulletData> CreateBulletData()
        {
            return new List<BulletData>(new BulletData[]
            {
                BulletFactory.CreateData(BulletTypeEnum.Violetbullet)
            });
        }
    }
}
