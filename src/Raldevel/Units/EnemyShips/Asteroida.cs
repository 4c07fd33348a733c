/*
 * Defines a hostile asteroid with a randomly spinning physics body, a mass of 18000 and no weapon.
 * The constructor sets up the body and picks a movement speed from the difficulty number. The
 * collision skin is a single sphere. All four difficulty overrides return the same 1250 health
 * with a null weapon.
 */
namespace Raldevel.Units.EnemyShips
{
    internal class Asteroida : EnemyShip
    {
        private const int baseHealth = 1250;

        public Asteroida(DordeRel.Graphics.ZModel model, int difficulty, Microsoft.Xna.Framework.Content.ContentManager content)
            : base(model, difficulty, content)
        {
            CollisionBody = NFysics.BodyFactory.CreateBody(NFysics.Common.BodyType.RandomSpin, false);
            CollisionBody.CollisionType = NFysics.Common.CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 20f;
            CollisionBody.Height = 5f;
            CollisionBody.Mass = 18000;
            ExplodingHealth = 55;
            Explosion = new Physics.MultiTargetExplosion(50, 50);
            Alignment = DordeRel.Common.Alignment.Hostile;
            outsideTimeAliveAfterBoxed = 0.01f;
            // Only difficulties above 3 get the faster first speed value: a difficulty of 4 gives
            // 350, while 3 or lower gives 200. The other five speed arguments are the same in both
            // branches.
            if (difficulty > 3)
            {
                MovementSpeed = new NFysics.Common.SpeedData(350, 1, 0, 1, 1, 1);
            }
            else
            {
                MovementSpeed = new NFysics.Common.SpeedData(200, 1, 0, 1, 1, 1);
            }
        }
        public override NFysics.Collisions.CollisionSkin CreateCollisionSkin()
        {
            // One sphere of radius 45 centred on the origin, larger than the body radius of 20 set
            // in the constructor.
            return new NFysics.Collisions.CollisionSkin(new NFysics.Collisions.Sphere(Microsoft.Xna.Framework.Vector3.Zero, 45));
        }

        protected override DifficultyProperty Easy(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Normal(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Hard(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Insane(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }
    }
}
