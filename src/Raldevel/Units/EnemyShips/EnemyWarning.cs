/*
 * Holds a marker particle drawn on top of the scene, with its own collision body that carries its
 * position and direction. It starts fully transparent. It stays alive until something sets
 * HasExpired, since Update only reports that flag.
 */
using Microsoft.Xna.Framework;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;

namespace Raldevel.Units.EnemyShips
{
    public class EnemyWarning : ParticleBase
    {
        public float SpawnDistance { get; set; }
        public float OnScreenTime { get; set; }

        /// <summary>
        /// The constructor overwrites this 0.3 with 1.5.
        /// </summary>
        protected float outsideTimeAlive = 0.3f;

        public EnemyWarning(Vector3 position, Vector2 scale, int textureName, float lifeSpan, Vector2 offset)
            : base(position, ParticleType.OnTop, scale, textureName, lifeSpan, offset)
        {
            CollisionBody = BodyFactory.CreateBody(BodyType.SpaceShipOnAPlane, true);
            // With CollisionTypes.None the body is used here for position, direction and speeds
            // rather than for hits.
            CollisionBody.CollisionType = CollisionTypes.None;
            CollisionBody.Coordinates = new CoordinateSystem();
            CollisionBody.SetSpeeds(1850, 3000, 1500);
            CollisionBody.Radius = 16;
            CollisionBody.Height = 30;

            outsideTimeAlive = 1.5f;

            Position = position;
            Alpha = 0.0f;//starts out invisible
        }

        public override Vector3 Position
        {
            get { return CollisionBody.Position; }
            // The setter does nothing while CollisionBody is null, so the constructor assigns
            // Position again once the body exists.
            set { if (CollisionBody != null) CollisionBody.Position = value; }
        }

        public Vector3 Direction
        {
            get { return CollisionBody.Direction; }
            set { CollisionBody.Direction = value; }
        }

        public CollisionBodyOnCoordinates CollisionBody { get; set; }

        public override bool Update(ZGameTime zTime)
        {
            return !HasExpired;
        }

        public Alignment Alignment { get; set; }

        #region FactoryUsables

        public override bool HasExpired { get; set; }

        #endregion
    }
}
