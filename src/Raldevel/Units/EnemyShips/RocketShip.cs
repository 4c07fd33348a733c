/*
 * Defines a lighter rocket enemy with the same body, explosion and speed setup as the heavier
 * rocket ship, but a smaller mass and no added thrusters. Each difficulty hook builds a
 * RocketPatternWeapon from level 1 to 4 of rocketshippattern. The same level is also passed to
 * BulletFactory for the rocket, so pattern and rocket preset are chosen from one number. Health
 * stays 450 on every level.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;


using NFysics;
using NFysics.Collisions;
using NFysics.Common;

using DordeRel.Graphics;

using Raldevel.AI;
using Raldevel.Physics;
using Raldevel.Weapons;

namespace Raldevel.Units.EnemyShips
{
    public class RocketShip : EnemyShip
    {
        //Constants
        const int baseHealth = 450;

        const string patternFileName = "rocketshippattern";

        ///Constructor
        public RocketShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            // Same body shape as the heavier rocket ship, with a mass of 3500 instead of 4000.
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 50;
            CollisionBody.Height = 10;
            CollisionBody.Mass = 3500;
            ExplodingHealth = 150;

            Explosion = new MultiTargetExplosion(50, 60);

            // Same SpeedData values as the heavier rocket ship.
            MovementSpeed = new SpeedData(200, 400, 1000, 5f);
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // A 35-radius sphere at the origin, against a physics body of radius 50.
            return new CollisionSkin(new Sphere(Vector3.Zero, 35f));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Level 1: both the pattern file and the rocket preset get 1 here.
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
            // Level 4 for both pattern and rocket preset.
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(
                    content,
                    "rocketlaunch",
                    this,
                    BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                    CreateRocketData(4)));
        }

        /// <summary>
        /// Passes difficulty straight to BulletFactory. Easy gets the HomingSmallRocket data for
        /// level 1 and Insane for level 4. The list always holds exactly one entry.
        /// </summary>
        protected static List<RocketData> CreateRocketData(int difficulty)
        {
            return new List<RocketData>(new RocketData[]
            {
                BulletFactory.CreateRocketData(RocketTypeEnum.HomingSmallRocket, difficulty)
            });
        }
    }
}
