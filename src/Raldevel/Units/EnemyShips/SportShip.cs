/*
 * Defines a small, unarmed enemy: every difficulty hook returns 50 health and a null weapon.
 * Difficulty changes only its speed, chosen in the constructor. A dual smoke thruster gives it a
 * different engine trail from the twin-thruster ships.
 */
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
    public class SportShip : EnemyShip 
    {
        //Constants
        const int baseHealth = 50;

        public SportShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 20;
            CollisionBody.Height = 5;
            CollisionBody.Mass = 800;
            ExplodingHealth = 55;

            Explosion = new MultiTargetExplosion(
                25,
                25);

            Alignment = Alignment.Hostile;

            // Difficulty values above 3, such as 4, get 350/2500/2500 and 16, 16. Lower values get
            // 200/1000/1000 and 8, 8. That is 2.5 times the second and third values and double the
            // last two.
            if (difficulty > 3)
            {
                MovementSpeed = new SpeedData(350, 2500, 2500, 5f, 16, 16);
            }
            else
            {
                MovementSpeed = new SpeedData(200, 1000, 1000, 5f, 8, 8);
            }

            // Particle interval 0.01, five times the 0.002 of the twin thrusters elsewhere.
            thrusters.Add(new
                DualSmokeThruster
                {
                    EngineParticleInterval = 0.01f,
                    MountPosition = new Vector3(0f, 3.4f, 16f),
                    ParticleSpeed = 80f,
                    Separation = 12.5f
                });
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // The hit sphere's radius of 20 equals the body Radius set above.
            return new CollisionSkin(new Sphere(
                new Vector3(0, 0, 0),
                20));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // No weapon on any level.
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }
    }
}
