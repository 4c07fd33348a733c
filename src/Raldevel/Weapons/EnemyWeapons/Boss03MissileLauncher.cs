/*
 * Boss weapon that fires one glowing homing rocket per Shoot call. It rotates the launch direction
 * by 45 degrees for each burst step, so eight steps cover a full circle around the boss. Each
 * rocket starts at the rotated mount position in the shooter's coordinates. It is turned instantly
 * to its launch direction and given a small sphere for collisions.
 */
using NFysics;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Common;
using Raldevel.Level;
using Raldevel.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics.Collisions;
using NFysics.Common;

namespace Raldevel.Weapons.EnemyWeapons
{
    public class Boss03MissileLauncher : WeaponSystem
    {
        protected SecondaryTypes rocketType = SecondaryTypes.GlowingHomingRocket;
        private ZModel rocketModel;
        public bool Clockwise;
        public int startIndex;
        public SpeedData NormalSpeed = new SpeedData(1800f, 800f, 400f, 1f);

        public Boss03MissileLauncher(float burstShotInterval, int burstShots, float burstInterval, float damage, IDamageable owner, ContentManager content, string textureName, string soundName)
            : base(burstShotInterval,burstShots,burstInterval, damage,"", soundName, owner)
        {
            rocketModel = new StaticModel(textureName,content);
        }

        public override void LoadContent(string textureName)
        {
            
        }

        protected override bool Shoot(CollisionBodyOnCoordinates body)
        {
            float angle;
            // With burstIndex 3 the angle is 135 degrees when Clockwise is set and -135 degrees
            // otherwise. The sign is the only difference.
            if (Clockwise)
                angle = MathHelper.ToRadians((360/8f)*burstIndex);
            else
                angle = MathHelper.ToRadians((-360 / 8f) * burstIndex);

            var ori = body.OrientationYaw*Matrix.CreateRotationY(angle);
            var rocket = StupidItemHolder.GetRocket();
            rocket.Restart(rocketType, rocketModel, body.Position + Vector3.Transform(MountPosition, ori), Damage,
                                                  owner, NormalSpeed, 20f, -1);
            rocket.MaxHitPoints = 500f;
            // The launch direction is local +Z under the rotated orientation. It is flattened into
            // the plane once the rocket has taken over the shooter's coordinates.
            rocket.CollisionBody.Direction = Vector3.Transform(new Vector3(0,0,4f),ori);
            rocket.CollisionBody.Coordinates.Update(body.Coordinates);
            rocket.CollisionBody.UpdatedCoordinates();
            rocket.CollisionBody.Direction =
                rocket.CollisionBody.Coordinates.RotateToPlane(rocket.CollisionBody.Direction);
            rocket.CollisionBody.InstantTurn();
            // Replaces the skin with a 6-unit sphere at the body centre. Restart does not rebuild
            // the skin, so the reused rocket keeps this sphere until another weapon changes it.
            rocket.CollisionBody.CollisionSkin = new CollisionSkin(new Sphere(Vector3.Down* 0, 6f));
            rocket.SetAlignment(BulletAlignment);
            StupidLinker.UnitService.AddBullet(rocket);
            return true;
        }
    }
}
