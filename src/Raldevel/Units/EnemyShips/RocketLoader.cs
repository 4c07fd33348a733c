/*
 * Defines a heavy rocket enemy: the constructor sets up its physics body, explosion, speed and one
 * twin thruster, and four difficulty hooks each build a RocketPatternWeapon. Each hook reads
 * pattern level 1 to 4 from the same pattern file and pairs it with the rocket list from
 * CreateRocketData. Health is baseHealth on every level, so only the pattern level differs between
 * hooks. The rocket is described in full here through an object initializer rather than taken from
 * a BulletFactory preset.
 */
#region Using Directives

using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using DordeRel.Common;
using DordeRel.Graphics;

using Raldevel.Graphics;
using Raldevel.Physics;
using Raldevel.Common;
using Raldevel.Weapons;

using NFysics.Collisions;
using NFysics.Common;
using NFysics;

#endregion

namespace Raldevel.Units.EnemyShips
{
    public class RocketLoader:EnemyShip
    {
        //Constants
        const int baseHealth = 1750;
        /// <summary>
        /// Damage given to the one rocket that CreateRocketData builds.
        /// </summary>
        const float damage = 20f;
        const float rocketRadius = 5f;

        const string patternFileName = "rocketloaderpattern";
        const string textureName = "alienrocket";

        /// <summary>
        /// A plain instance field, not a constant; it becomes the Scale of every rocket
        /// CreateRocketData builds, 0.75 here.
        /// </summary>
        float bulletScale = 0.75f;


        //Constructor
        public RocketLoader(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            // The physics body is sized apart from the hit shape: radius 50 and height 10 here,
            // against the 35-unit sphere that CreateCollisionSkin returns.
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 50;
            CollisionBody.Height = 10;
            CollisionBody.Mass = 4000;
            ExplodingHealth = 150;

            Explosion = new MultiTargetExplosion(50, 60);

            MovementSpeed = new SpeedData(200, 400, 1000, 5f);

            // Mounted at z = 26, toward positive z, which is XNA's Backward direction, with a
            // Separation of 11.5.
            thrusters.Add(new
                TwinThruster
                {
                    EngineParticleInterval = 0.002f,
                    MountPosition = new Vector3(0f, 0.4f, 26f),
                    ParticleSpeed = 800f,
                    Separation = 11.5f
                });
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // One sphere of radius 35 centred on the ship's origin.
            return new CollisionSkin(new Sphere(Vector3.Zero, 35f));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Level 1 of rocketloaderpattern; CreateRocketData is called anew, so each weapon gets
            // its own RocketData instance.
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(
                    content,
                    "rocketlaunch",
                    this,
                    BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
                    CreateRocketData(1)));
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(
                    content,
                    "rocketlaunch",
                    this,
                    BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
                    CreateRocketData(2)));
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(
                    content,
                    "rocketlaunch",
                    this,
                    BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
                    CreateRocketData(3)));
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            // Level 4 is the highest pattern level read by these hooks.
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(
                    content,
                    "rocketlaunch",
                    this,
                    BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                    CreateRocketData(4)));
        }

        /// <summary>
        /// Always returns a one-element list holding a rocket with damage 20, texture alienrocket,
        /// scale bulletScale and 400 hit points.
        /// </summary>
        protected List<RocketData> CreateRocketData(float difficulty)
        {
            return new List<RocketData>(new RocketData[]
            {
                new RocketData
                (
                    damage,
                    textureName,
                    1f,
                    4f,
                    new SpeedData(500,1800,900,1f)
                )
                {
                    // The two flags are OR-ed, so both AddOwnerSpeed and GlowingRocket are set on
                    // the rocket.
                    Types = SecondaryTypes.AddOwnerSpeed | SecondaryTypes.GlowingRocket,
                    GlowColor = new Color(255, 50, 200),
                    ExplosionRadius = 15f,
                    Scale = bulletScale,
                    HitPoints = 400f
                },
            });
        }
    }
}
