using Microsoft.Xna.Framework;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Physics;
using Raldevel.Units;

namespace Raldevel.Weapons
{
    /// <summary>
    /// A stand-alone explosion, such as an exploding shot or a boss part blowing up.
    /// </summary>
    public class ExplosionObject : DrawableAudioObject, IExplodable, IZUpdateableExpiring
    {
        public MultiTargetExplosion Explosion { get; private set; }

        public ShipState State
        {
            get { return HasExpired ? ShipState.Expired : ShipState.Exploding; }
        }

        public ExplosionObject(Vector3 position, float radius)
            : base(null)
        {
            CollisionBody = BodyFactory.CreateBody(BodyType.Simple, false, new CollisionSkin(new Sphere(Vector3.Zero, 1)));
            CollisionBody.CollisionType = CollisionTypes.Virtual;
            CollisionBody.SetSpeeds(0, 0, 0);
            CollisionBody.Position = position;
            Explosion = new MultiTargetExplosion(radius, radius);
            Alignment = Alignment.Explosion;
            Visible = false;
        }

        public override bool Update(ZGameTime zTime)
        {
            bool hasExpired;
            Explosion.UpdateExplosion(zTime, this, out hasExpired);
            if (hasExpired)
                HasExpired = true;
            return !HasExpired;
        }
    }
}
