/*
 * Defines a light enemy with one PatternWeapon that fires ThreeShotBullet using the burst sound.
 * The constructor sets up a body, a raised twin thruster, an attack sound read from
 * Difficulty.mainGun and a looping-style ambient connector, then shrinks the model. Each
 * difficulty hook reads pattern level 1 to 4 from threeshotpattern. Health stays 120 on all
 * levels.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;

using NFysics.Collisions;
using NFysics.Common;
using NFysics;

using Raldevel.AI;
using Raldevel.Common;
using Raldevel.Weapons;
using Raldevel.Graphics;
using Raldevel.Physics;


namespace Raldevel.Units.EnemyShips
{
    public class ThreeShotMob:EnemyShip
    {
        //Constants
        const int baseHealth = 120;
        const string soundName = "burst";
        const string patternFileName = "threeshotpattern";

        //Constructor
        public ThreeShotMob(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            // No Radius or Height is set here, so the body keeps what CreateBody gives it.
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 2000;
            ExplodingHealth = 200;

            Explosion = new MultiTargetExplosion(
                50,
                60);

            Alignment = Alignment.Hostile;

            // Four-argument SpeedData; the last value is 3 where the rocket ships use 5.
            MovementSpeed = new SpeedData(200, 400, 1000, 3f);

            // Mounted high at y = 10 and z = 29, with Separation 10 and ThrustScatter 150.
            thrusters.Add(new 
                TwinThruster
                {
                    EngineParticleInterval = 0.002f,
                    MountPosition = new Vector3(0f, 10f, 29f),
                    Separation = 10f,
                    ParticleSpeed = 800f,
                    ThrustScatter = 150f
                });

            // Reads Difficulty.mainGun.Sound, so Difficulty and its mainGun must be set before
            // this line or it throws.
            Sounds.Add(
                new SoundConnector(
                    SoundOccurence.Attack,
                    Difficulty.mainGun.Sound,
                    false,
                    gunVolume));

            // Ambient gas_stove_01 with true as the third argument, as on SideShip.
            Sounds.Add(new
                SoundConnector(
                SoundOccurence.Ambient,
                "gas_stove_01",
                true));

            // Scales the supplied model to 0.8 as the last step of construction.
            model.Scale(0.8f);
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // A sphere of radius 28 at z = 10 and one of radius 15 at z = -15. The centres are 25
            // apart, less than the 43 sum of radii, so they overlap, with the smaller one toward
            // Forward.
            CollisionSkin cs = new CollisionSkin(new Sphere(
                new Vector3(0, 0, 10),
                28));

            cs.AddSkinPart(new Sphere(
                new Vector3(0, 0, -15),
                15));

            return cs;
        }
 
        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Level 1 of threeshotpattern with the burst sound and no explicit mount position.
            return new DifficultyProperty(baseHealth, 
                new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
                    CreateBulletData()));
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, 
                new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
                    CreateBulletData()));
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, 
                new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
                    CreateBulletData()));
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            // Level 4 pattern, same sound and bullets.
            return new DifficultyProperty(baseHealth, 
                new PatternWeapon(
                    content,
                    soundName,
                    this,
                    BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                    CreateBulletData()));
        }

        /// <summary>
        /// Always one preset, ThreeShotBullet.
        /// </summary>
        protected static List<BulletData> CreateBulletData()
        {
            return new List<BulletData>(new BulletData[]
            {
                BulletFactory.CreateData(BulletTypeEnum.ThreeShotBullet)
            });
        }
    }
}
