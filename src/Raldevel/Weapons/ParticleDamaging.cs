using Microsoft.Xna.Framework;
using NFysics;
using DordeRel.Common;
using DordeRel.Graphics;

namespace Raldevel.Weapons
{
    /// <summary>
    /// A particle with a collision body that damages what it hits: the base of energy bullets.
    /// It expires after a while outside the game area.
    /// </summary>
    public abstract class ParticleDamaging : ParticleBase, IDamaging
    {
        private static int lastId = -1;

        protected float outsideTime;
        protected float outsideTimeAliveAfterBoxed;
        private bool beenInsideBox;

        protected ParticleDamaging(Vector3 position, Vector2 scale, float damageValue, int textureIndex, float lifeSpan, Vector2 offset)
            : base(position, ParticleType.Normal, scale, textureIndex, lifeSpan, offset)
        {
            Id = --lastId;
            DamageValue = damageValue;
        }

        /// <summary>
        /// Unique id; particles count down from -2 so they never meet the ids of units and owners.
        /// </summary>
        public int Id { get; private set; }

        public CollisionBodyOnCoordinates CollisionBody { get; set; }

        public Alignment Alignment { get; set; }

        public bool InsideBox { get; set; }

        public int Owner { get; set; }

        public float PushbackMultiplier { get; set; }

        public float DamageValue { get; set; }

        /// <summary>
        /// Time the particle may stay outside the game area before it has been inside.
        /// </summary>
        public float OutsideTimeAlive { get; set; }

        public override Vector3 Position
        {
            get { return CollisionBody != null ? CollisionBody.Position : position; }
            set
            {
                position = value;
                if (CollisionBody != null)
                    CollisionBody.Position = value;
            }
        }

        public Vector3 Direction
        {
            get { return CollisionBody.Direction; }
            set { CollisionBody.Direction = value; }
        }

        public virtual float DamagingThis(IDamageable damageable)
        {
            HasExpired = true;
            return DamageValue;
        }

        public override bool Update(ZGameTime zTime)
        {
            if (timeUsed <= 0)
                beenInsideBox = false;

            if (InsideBox)
            {
                beenInsideBox = true;
                outsideTime = 0;
            }
            else
            {
                outsideTime += zTime.F;
                if (outsideTime > (beenInsideBox ? outsideTimeAliveAfterBoxed : OutsideTimeAlive))
                    HasExpired = true;
            }

            position = CollisionBody.Position;
            return base.Update(zTime);
        }
    }
}
