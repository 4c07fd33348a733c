using Microsoft.Xna.Framework;
using DordeRel.Common;
using DordeRel.Graphics;
using NFysics.Collisions;
using NFysics.Common;
using Raldevel.Physics;
using Raldevel.Units;
using Raldevel.Weapons;

namespace Raldevel.Player
{
    /// <summary>
    /// Life pod of a fallen co-op player: it carries the player's weapon to the partner ship,
    /// which mounts it as a turret.
    /// </summary>
    public class PlayerLifePod : Ship
    {
        /// <summary>
        /// The weapon of the fallen ship.
        /// </summary>
        public WeaponSystem HeldWeapon { get; set; }

        public PlayerLifePod(ZModel model)
            : base(model)
        {
            Sounds.Clear();

            CollisionBody = NFysics.BodyFactory.CreateBody(BodyType.SpaceShipOnAPlane, true);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.SetSpeeds(new SpeedData(400, 1000000, 500 * 1000, 3));
            CollisionBody.Radius = 15;
            CollisionBody.Height = 10;
            CollisionBody.Mass = 500;
            CollisionBody.Owner = Id;

            outsideTimeAliveAfterBoxed = 1000;
            MaxHitPoints = 100;
            Explosion = new MultiTargetExplosion(100, 0);
            Alignment = Alignment.Player;
            Visible = false;

            CollisionBody.CollisionSkin = CreateCollisionSkin();
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(Vector3.Zero, 15));
        }
    }
}
