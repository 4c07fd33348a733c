/*
 * Defines an elongated rocket enemy with a box-shaped hit shape and a wide twin thruster. Each
 * difficulty hook builds a RocketPatternWeapon from level 1 to 4 of siderocketshippattern. The
 * rocket list is identical on every level because CreateRocketData takes no level. Health stays
 * 400 throughout.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using DordeRel.Common;
using DordeRel.Graphics;

using NFysics;
using NFysics.Collisions;
using NFysics.Common;

using Raldevel.AI;
using Raldevel.Physics;
using Raldevel.Common;
using Raldevel.Weapons;
using Raldevel.Graphics;

namespace Raldevel.Units.EnemyShips
{
    public class SideRocketShip : EnemyShip 
    {
        const string patternFileName = "siderocketshippattern";

        const int baseHealth = 400;

        public SideRocketShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            // Longer on z (0.9) than on x and y (0.5), unlike the round rocket ships, which set no
            // shipShape.
            shipShape = new Vector3(0.5f, 0.5f, 0.9f);

            // Body creation here takes a third argument, 0.1.
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0.1f);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 50;
            CollisionBody.Height = 10;
            CollisionBody.Mass = 3500;
            ExplodingHealth = 300;

            Explosion = new MultiTargetExplosion(55, 75);

            // Set explicitly to Hostile.
            Alignment = Alignment.Hostile;

            MovementSpeed = new SpeedData(200, 400, 1000, 5f);

            // The thruster sits at y = -3 and z = 27 with a Separation of 20, nearly twice that of
            // the rocket loader, and a ThrustScatter of 150.
            thrusters.Add(new
                TwinThruster
                {
                    EngineParticleInterval = 0.002f,
                    MountPosition = new Vector3(0f, -3f, 27f),
                    Separation = 20f,
                    ParticleSpeed = 800f,
                    ThrustScatter = 150f
                });
        }


        public override CollisionSkin CreateCollisionSkin()
        {
            // Vector3.Forward is (0,0,-1) in XNA, so the two end points lie at z = -50 and z =
            // +30, 80 units apart. The remaining size arguments are 30 and 45.
            return new CollisionSkin(new YawAlignedCuboid(
                   Vector3.Forward * 50,
                   Vector3.Backward * 30,
                   30,
                   45
                   ));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Only the pattern level, 1 here, varies across the four hooks.
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(
                    content,
                    "rocketlaunch",
                    this,
                    BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
                    CreateRocketData()));
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(
                    content,
                    "rocketlaunch",
                    this,
                    BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
                    CreateRocketData()));
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(
                    content,
                    "rocketlaunch",
                    this,
                    BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
                    CreateRocketData()));
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            // Level 4 pattern with the same unchanged rocket list.
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(
                    content,
                    "rocketlaunch",
                    this,
                    BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                    CreateRocketData()));
        }

        /// <summary>
        /// Uses the plain SmallRocket preset with no difficulty argument, so every level fires the
        /// same rocket.
        /// </summary>
        protected static List<RocketData> CreateRocketData()
        {
            return new List<RocketData>(new RocketData[]
            {
                BulletFactory.CreateRocketData(RocketTypeEnum.SmallRocket)
            });
        }
    }
}
