/*
 * Defines an unarmed cargo ship. Every difficulty returns the same health with no weapon, the
 * sound list is reduced to a single explosion sound, and collision uses two boxes laid along its
 * length.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Weapons;
using Raldevel.Graphics;
using Raldevel.Physics;
using NFysics;

namespace Raldevel.Units.EnemyShips
{
    public class CargoShip : EnemyShip
    {
        private const int baseHealth = 1000;
        public CargoShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            // Clearing first drops any sounds added before this point, leaving only this explosion
            // sound at volume 0.9.
            Sounds.Clear();
            Sounds.Add(new SoundConnector(SoundOccurence.Explode, "CarExploding", false,0.9f));

            this.CollisionBody = NFysics.BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0.1f);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            shipShape = new Vector3(0.4f, 0.4f, 0.6f);
            this.CollisionBody.Mass = 15000;
            ExplodingHealth = 600;
            Explosion = new MultiTargetExplosion(70, 50.0f);
            outsideTimeAlive = 5;

            MovementSpeed = new SpeedData(150, 1000, 500, 1f);
        }

        public override NFysics.Collisions.CollisionSkin CreateCollisionSkin()
        {
            // In XNA, Forward is -Z and Backward is +Z. The first box therefore runs from z = -50
            // to z = 20 at 70 by 70, and the second continues from z = 20 to z = 100 at 70 by 35,
            // 150 units long in all.
            CollisionSkin skin = new CollisionSkin(new YawAlignedCuboid(Vector3.Forward * 50, Vector3.Backward * 20, 70, 70));
            skin.AddSkinPart(new YawAlignedCuboid(Vector3.Backward * 20, Vector3.Backward * 100, 70, 35));
            return skin;
        }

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
    }
}
