/*
 * Enemy weapon that releases glowing rockets as dropped bombs. Each Shoot call takes bulletCount
 * rockets from StupidItemHolder and restarts them at the shooter's position with an offset
 * collision sphere of the given Radius and 1000 hit points. It places them in the level's
 * coordinates and turns them toward the shooter's velocity. It then points them downward in the
 * plane and hands them to the unit service as neutral bullets.
 */
using NFysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Common;
using Raldevel.Level;
using Raldevel.Physics;

namespace Raldevel.Weapons.EnemyWeapons
{
    public class BombDropper : WeaponSystem
    {
        public float Radius = 9f;
        protected SecondaryTypes rocketType = SecondaryTypes.GlowingRocket;
        public SpeedData NormalSpeed = new SpeedData(800f, 2000f, 1000f, 1f);
        private ZModel rocketModel;

        public BombDropper(float burstShotInterval, int burstShots, float burstInterval, float damage, IDamageable owner, ContentManager content, string textureName, string soundName) :
            base(burstShotInterval, burstShots, burstInterval, damage, "", soundName, owner)
        {
            rocketModel = new StaticModel(textureName,content);
            rocketModel.Scale(0.5f);
        }

        public override void LoadContent(string textureName)
        {

        }

        protected override bool Shoot(CollisionBodyOnCoordinates body)
        {
            for (int i = 0; i < bulletCount; i++)
            {
                var rocket = StupidItemHolder.GetRocket();
                rocket.Restart(rocketType, rocketModel, body.Position,
                    Damage, owner, NormalSpeed, 30f, -1);
                // Restart does not rebuild the collision skin, so the sphere's centre and Radius
                // are set again on every shot. The -8 offset also moves where Missile places its
                // glow particles.
                rocket.CollisionBody.CollisionSkin.SkinParts[0].Center = new Vector3(0,0,-8f);
                (rocket.CollisionBody.CollisionSkin.SkinParts[0] as Sphere).Radius = Radius;
                // Through Missile.MaxHitPoints this also scales the body mass, which Restart reset
                // to 500, by 1000/30, giving about 16,667.
                rocket.MaxHitPoints = 1000f;
                rocket.CollisionBody.Coordinates.Update(StupidLinker.LevelService.Coordinates);
                rocket.CollisionBody.UpdatedCoordinates();
                rocket.CollisionBody.Direction =
                    rocket.CollisionBody.Coordinates.RotateToPlane(body.SpeedVector);
                // MaxSpeed is lowered to 200 only around InstantTurn, which runs while Direction
                // is the shooter's velocity. The downward Direction set afterwards gets no instant
                // turn.
                rocket.CollisionBody.MaxSpeed = 200f;
                rocket.CollisionBody.InstantTurn();
                rocket.CollisionBody.MaxSpeed = NormalSpeed.MaxSpeed;
                rocket.FadeToColor = RocketData.DefaultFade;
                rocket.CollisionBody.Direction =
                    rocket.CollisionBody.Coordinates.RotateToPlane(new Vector3(0,-1f,0));
                // Neutral takes SetAlignment's non-friendly branch: a blue thruster and the on-top
                // transparent draw order.
                rocket.SetAlignment(Alignment.Neutral);
                StupidLinker.UnitService.AddBullet(rocket);
            }
            return true;
        }
    }
}
