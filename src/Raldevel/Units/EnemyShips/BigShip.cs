/*
 * Defines a large hostile ship with no weapon: every difficulty override returns 500 health and a
 * null weapon. The constructor sets the ship shape, a heavy rigid body, the explosion and two twin
 * thrusters. The collision skin is two spheres placed along the z axis.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics.Collisions;
using NFysics.Common;
using Raldevel.Graphics;
using Raldevel.Physics;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;

namespace Raldevel.Units.EnemyShips
{
    public class BigShip : EnemyShip
    {
        private const int baseHealth = 500;

        public BigShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            shipShape = new Vector3(0.5f, 0.5f, 0.9f);
            CollisionBody = NFysics.BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0.5f);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 75;
            CollisionBody.Height = 50;
            CollisionBody.Mass = 5000;
            ExplodingHealth = 250;
            Explosion = new MultiTargetExplosion(60, 70);
            Alignment = DordeRel.Common.Alignment.Hostile;
            outsideTimeAlive = 5;
            MovementSpeed = new SpeedData(120, 400, 200, 5, 5, 5);
            // Both thrusters use the same interval, particle speed and scatter. They sit at y -8
            // and y 8, with the upper pair spread wider (50.5 against 36.5).
            thrusters.Add(new TwinThruster()
            {
                EngineParticleInterval = 0.00125f,
                MountPosition = new Vector3(0, -8, 68),
                ParticleSpeed = 1000,
                ThrustScatter = 250,
                Separation = 36.5f,
            });
            thrusters.Add(new TwinThruster()
            {
                EngineParticleInterval = 0.00125f,
                MountPosition = new Vector3(0, 8, 67),
                ParticleSpeed = 1000,
                ThrustScatter = 250,
                Separation = 50.5f,
            });
        }

        /// <summary>
        /// Every difficulty returns the same 500 health with a null weapon, so difficulty does not
        /// change this ship.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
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

        public override CollisionSkin CreateCollisionSkin()
        {
            // The two spheres of radius 42 sit at z -35 and z 30, 65 units apart. Since their
            // radii sum to 84, they overlap by 19 units and leave no gap along z.
            var cs = new CollisionSkin(new Sphere(new Vector3(0, 0, -35), 42));
            cs.AddSkinPart(new Sphere(new Vector3(0, 0, 30), 42));
            return cs;
        }
    }
}
