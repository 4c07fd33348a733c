/*
 * Launches volleys of pooled missiles with a limited or unlimited ammo count, spread sideways by
 * Separation and in yaw by AngleSpread. Shoot asks GetAvailableBullets how many to fire. For each
 * one, CreateRocket picks a spawn point and direction, AdjustRocket moves it onto the owner's
 * coordinates and sets its collider and speed, and the unit service takes it. The Types setter
 * splits one flags value into behaviour flags (PropertyValues) and the rocket type passed to
 * Restart. A texture name of "railgun" swaps the rocket model for a particle system and leaves
 * rocketModel null.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Raldevel.Common;
using Raldevel.Level;
using Raldevel.Player;

namespace Raldevel.Weapons
{
    public class SecondaryWeapon : WeaponSystem
    {
        /// <summary>
        /// These flags are treated as behaviour switches; every other bit of Types counts as the
        /// rocket type.
        /// </summary>
        public const SecondaryTypes PropertyValues =
            SecondaryTypes.RandomDirection | SecondaryTypes.LessSmoke | SecondaryTypes.AddOwnerSpeed;

        protected SecondaryTypes rocketType;
        protected SecondaryTypes rocketProperties;
        protected SecondaryTypes types;

        public float Health = 750;
        public float ExplosionRadius = 10;
        public float RocketRadius = 14;
        public float AngleSpread = 0;
        public float Separation = 20;
        public float Scale = 1f;

        /// <summary>
        /// An empty weapon reports that it is not reloading instead of returning the base value.
        /// </summary>
        public override bool Reloading
        {
            get
            {
                if (this.CurrentAmmo <= 0) return false;
                return base.Reloading;
            }
        }

        public SecondaryTypes Types
        {
            get => types;

            set
            {
                this.types = value;
                this.rocketProperties = value & PropertyValues;
                // XOR with the masked bits clears them, so X | RandomDirection yields the property
                // RandomDirection and the type X.
                this.rocketType = value ^ this.rocketProperties;
            }
        }

        public int MaxAmmo
        {
            get => maxAmmo;
            set
            {
                // Rounds to a whole number of volleys using Math.Round's default round-to-even
                // rule. With BulletCount 4, 10 becomes 8 (2.5 rounds to 2) and 11 becomes 12.
                value = (int) Math.Round((double) value / this.BulletCount) * this.BulletCount;
                // A full weapon is refilled to the new maximum. With maxAmmo starting at −1 and
                // CurrentAmmo at 0, a first assignment fills the weapon.
                if (this.CurrentAmmo >= maxAmmo)
                    this.CurrentAmmo = value;
                maxAmmo = value;
            }
        }

        public int CurrentAmmo;

        protected int maxAmmo = -1;

        /// <summary>
        /// Integer division: 7 ammo with bulletCount 3 gives 2 full volleys.
        /// </summary>
        public int CurrentAmmoPerShots => CurrentAmmo / (int) bulletCount;

        private readonly ZModel rocketModel;

        private int particleSystemIndex = -1;

        public int GetAvailableBullets()
        {
            // A negative MaxAmmo means unlimited, and a maximum below 1 still fires a full volley.
            // Otherwise the volley is cut to what is left, so 3 remaining of a 4-rocket volley
            // gives 3.
            if (MaxAmmo < 0 || CurrentAmmo > 0)
            {
                if (maxAmmo < 1)
                    return (int) bulletCount;
                else
                    return (int) Math.Min(CurrentAmmo, bulletCount);
            }

            return 0;
        }

        public SecondaryWeapon(float burstShotInterval, int burstShots, float burstInterval, float damage,
            IDamageable owner, ContentManager content, string textureName, string soundName, float scale) : base(
            burstShotInterval, burstShots, burstInterval, damage, "", soundName, owner)
        {
            this.Scale = scale;
            // The railgun variant creates an additive particle system with 0.45 s particles and
            // loads no rocket model.
            if (textureName == "railgun")
            {
                var railgunEffect = new DordeRel.Graphics.Particles.ParticleSettings2("ammo" + System.IO.Path.DirectorySeparatorChar + "whiteball2", 6000);
                railgunEffect.BlendState = Microsoft.Xna.Framework.Graphics.BlendState.Additive;
                railgunEffect.Duration = TimeSpan.FromSeconds(0.45f);
                var particleService = (DordeRel.Graphics.Particles.IParticle2DService)Z.Services.GetService(typeof(DordeRel.Graphics.Particles.IParticle2DService));
                this.particleSystemIndex =
                    particleService.AddParticleSystem(new DordeRel.Graphics.Particles.ParticleSystem2(content,
                        railgunEffect));
            }
            else
            {
                rocketModel = new StaticModel(textureName, content);
                rocketModel.Scale(Scale);
            }
        }

        protected override bool Shoot(CollisionBodyOnCoordinates body)
        {
            int bulletCount = GetAvailableBullets();
            if (bulletCount == 0)
                return false;

            for (int i = 0; i < bulletCount; i++)
            {
                // Spacing and angles use the full BulletCount even when fewer rockets remain, so a
                // short volley fills the first slots of the full pattern.
                Missile rocket = CreateRocket(i, (int) BulletCount, -AngleSpread / 2, AngleSpread / 2, body);
                AdjustRocket(rocket, body);

                StupidLinker.UnitService.AddBullet(rocket);
                // Ammo counts of 9999 and above are not spent.
                if (CurrentAmmo < 9999) CurrentAmmo--;
            }


            return true;
        }

        protected virtual Missile CreateRocket(int index, int segmentCount, float minAngle, float maxAngle,
            CollisionBodyOnCoordinates body)
        {
            var position = SpawnPosition(index, segmentCount, body);

            var rocket = StupidItemHolder.GetRocket();

            rocket.Restart(rocketType, rocketModel, position, Damage, owner, NormalSpeed, ExplosionRadius,particleSystemIndex);
            rocket.Scale = Scale;
            rocket.MaxHitPoints = Health;

            float angle;
            if ((rocketProperties & SecondaryTypes.RandomDirection) == SecondaryTypes.RandomDirection)
            {
                // Random mode picks the angle between minAngle and maxAngle from NextFloat.
                angle = minAngle + ZRnd.I.NextFloat() * (maxAngle - minAngle);
                rocket.Direction = NMath.NormalVectorFromYawAngle(angle);
            }
            else
            {
                // Even mode spaces the angles from min to max, and a single rocket takes the
                // middle. Example: AngleSpread 30 with three rockets gives −15, 0 and 15.
                if (index == 0 && segmentCount == 1)
                    angle = minAngle + (maxAngle - minAngle) / 2;
                else
                    angle = minAngle + (maxAngle - minAngle) * index / (segmentCount - 1);

                if (angle == 0)
                    rocket.Direction = Vector3.Forward;
                else
                    rocket.Direction = NMath.NormalVectorFromYawAngle(angle);
            }


            return rocket;
        }

        protected virtual Vector3 SpawnPosition(int index, int segmentCount, CollisionBodyOnCoordinates body)
        {
            // The X offset is (index − (n − 1)/2) × Separation, which centres the row: n = 3 with
            // Separation 20 gives −20, 0 and 20. It is added to MountPosition and turned by the
            // owner's yaw.
            Vector3 position = body.Position +
                               Vector3.Transform(
                                   MountPosition +
                                   new Vector3((segmentCount - 1) / 2f - (segmentCount - 1 - index), 0, 0) * this.Separation,
                                   body.OrientationYaw);
            return position;
        }

        protected void AdjustRocket(Missile rocket, CollisionBodyOnCoordinates body)
        {
            // Rotates the collision body's direction by the owner's original yaw, then copies the
            // owner's coordinates and turns the body at once.
            rocket.CollisionBody.Direction = Vector3.Transform(rocket.CollisionBody.Direction,
                body.OriginalOrientationYaw);
            rocket.CollisionBody.Coordinates.Update(body.Coordinates);
            rocket.CollisionBody.UpdatedCoordinates();
            rocket.CollisionBody.InstantTurn();

            // The first skin part is treated as a sphere; its centre is reset and its radius set
            // to RocketRadius.
            rocket.CollisionBody.CollisionSkin.SkinParts[0].Center = Vector3.Zero;
            ((Sphere) rocket.CollisionBody.CollisionSkin.SkinParts[0]).Radius = RocketRadius;


            if ((rocketProperties & SecondaryTypes.AddLevelZ) == SecondaryTypes.AddLevelZ)
            {
                var levelService = (ILevelService) Z.Services.GetService(typeof(ILevelService));
                rocket.CollisionBody.SpeedVector =
                    rocket.CollisionBody.Coordinates.RotateToPlane(levelService.CurrentProgressSpeed);
                rocket.CollisionBody.SpeedVector = new Vector3(rocket.CollisionBody.TangentSpeed.X, 0,
                    rocket.CollisionBody.TangentSpeed.Z);
            }
            else if ((rocketProperties & SecondaryTypes.AddOwnerSpeed) == SecondaryTypes.AddOwnerSpeed)
            {
                // The owner's speed is rotated into the rocket's plane and becomes the rocket's
                // starting speed.
                rocket.CollisionBody.SpeedVector = rocket.CollisionBody.Coordinates.RotateToPlane(body.SpeedVector);
            }

            rocket.SetAlignment(BulletAlignment);
            // The previous position starts at the spawn point, not where the pooled rocket was
            // before.
            rocket.CollisionBody.LastPosition = rocket.CollisionBody.Position;
        }

        public override void LoadContent(string textureName)
        {
        }

        public override void SetAlignment(IDamageable damageable)
        {
            // Null or friendly owners fire friendly rockets; every other alignment gives neutral
            // ones.
            if (damageable == null || damageable.Alignment == Alignment.Friendly) this.BulletAlignment = Alignment.Friendly;
            else this.BulletAlignment = Alignment.Neutral;
        }
    }
}
