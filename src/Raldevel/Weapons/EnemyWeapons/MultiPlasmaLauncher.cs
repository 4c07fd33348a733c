/*
 * Fires a fan of plasma bullets, aimed by leading the best player body against the level's
 * progress speed. Shoot first runs GetTarget, which solves for an intercept time and stores the
 * resulting travel distance in a field. The Create*Plasma helpers then read that distance to set
 * each bullet's speed data, so GetTarget has to run before them. Bullets come from a pool and are
 * restarted on the owner's coordinates. Each is given a sphere collider and the shared target,
 * then handed to the unit service.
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
using Raldevel.Physics;
using Raldevel.Player;

namespace Raldevel.Weapons.EnemyWeapons
{
    public class MultiPlasmaLauncher : WeaponSystem
    {
        /// <summary>
        /// When set, only the first shot of a burst (burstIndex 0) uses the easy speed factors.
        /// </summary>
        public bool EasyMode = true;
        public float MaxSpeed = 500;
        /// <summary>
        /// Set by GetTarget to at least 10; the plasma helpers divide MaxSpeed by it.
        /// </summary>
        float distance = 0;
        Vector3 target = Vector3.Zero;

        /// <summary>
        /// Index of the particle system registered in the constructor; it is passed to every
        /// bullet.
        /// </summary>
        private int particleSystemIndex = -1;

        public MultiPlasmaLauncher(float burstShotInterval, int burstShots, float burstInterval, float damage,
            ContentManager content, string textureName, string soundName, IDamageable owner,
            ParticleSettings2 particleSettings) : base(burstShotInterval, burstShots, burstInterval, damage, textureName, soundName, owner)
        {
            var particleService = (IParticle2DService) Z.Services.GetService(typeof(IParticle2DService));
            this.particleSystemIndex =
                particleService.AddParticleSystem(new ParticleSystem2(content,
                    particleSettings));
        }

        public override void LoadContent(string textureName)
        {
            texture = StupidTextureLinker.LoadTexture(ammoFolder + textureName, TextureType.Bullet, out offset);
        }

        protected override bool Shoot(CollisionBodyOnCoordinates body)
        {
            target = GetTarget(body);

            int start = 0;
            int end = 5;

            // A count of three uses indices 1–3 (the two diagonals and the straight shot); any
            // other count fires all five, indices 0–4.
            if (bulletCount == 3)
            {
                start = 1;
                end = 4;
            }

            for (int i = start; i < end; i++)
            {
                EnergyBullet bullet = StupidItemHolder.GetBullet();
                bullet.Restart(body.Position, new Vector2(0.3f), Damage, texture, owner, offset,
                    BulletTypes.Plasma, Color, this.particleSystemIndex);
                bullet.TrailStartColor = Color;
                bullet.CollisionBody.Coordinates.Update(body.Coordinates);
                bullet.CollisionBody.UpdatedCoordinates();

                if (EasyMode && burstIndex < 1)
                {
                    CreateEasyPlasma(body, bullet, i);
                }
                else
                {
                    CreateHardPlasma(body, bullet, i);
                }

                // The target point is shared by the whole volley. The pooled bullet's skin is then
                // turned into a sphere of radius 8 centred on the body.
                bullet.Target = target;
                (bullet.CollisionBody.CollisionSkin as BulletCollisionSkin).ToSphere();
                (bullet.CollisionBody.CollisionSkin.SkinParts[0] as NFysics.Collisions.Sphere).Center = Vector3.Zero;
                (bullet.CollisionBody.CollisionSkin.SkinParts[0] as NFysics.Collisions.Sphere).Radius = 8;
                bullet.Alignment = BulletAlignment;

                StupidLinker.UnitService.AddBullet(bullet);
            }

            return true;
        }

        private Vector3 GetTarget(CollisionBodyOnCoordinates body)
        {
            var a = body.Position;

            var playerService = (IRaldevelPlayerService) Z.Services.GetService(typeof(IRaldevelPlayerService));
            // The player position b is where the intercept calculation starts from.
            Vector3 b = playerService.GetBestPlayerBody(a, body.Direction).Position;

            var levelService = (ILevelService) Z.Services.GetService(typeof(ILevelService));
            // v is the squared progress speed, hence the Math.Sqrt in B.
            float v = levelService.CurrentProgressSpeed.LengthSquared();
            Vector3 c = a - b;
            double s = c.Length();
            // beta is the angle between the progress speed and c (the vector from player to
            // shooter), both rotated into the body's plane.
            double beta = NMath.VectorAngle(body.Coordinates.RotateToPlane(levelService.CurrentProgressSpeed),
                body.Coordinates.RotateToPlane(c));

            // Law of cosines for a shot at MaxSpeed meeting a point that moves from b at the
            // progress speed: (MaxSpeed·t)² = s² + v·t² − 2·s·√v·t·cos beta, rearranged to A·t² +
            // B·t + C = 0.
            double A = v - MaxSpeed * MaxSpeed;
            double B = -2 * Math.Sqrt(v) * s * Math.Cos(beta);
            double C = s * s;


            float t;
            // Equal speeds leave a linear equation.
            if (A == 0)
            {
                t = (float) (-C / B);
            }
            else
            {
                double D = B * B - 4 * A * C;
                if (D < 0)
                {
                    // With no real intercept, the time falls back to t = 1.
                    t = 1;
                }
                else
                {
                    D = Math.Sqrt(D);
                    double X = (-B + D) / (2 * A);
                    double Y = (-B - D) / (2 * A);

                    // Takes the smaller non-negative root, or 0 when both roots are negative.
                    if (X < 0)
                    {
                        if (Y < 0)
                        {
                            t = 0;
                        }
                        else
                        {
                            t = (float) Y;
                        }
                    }
                    else if (Y < 0)
                    {
                        if (X < 0)
                        {
                            t = 0;
                        }
                        else
                        {
                            t = (float) X;
                        }
                    }
                    else
                        t = (float) (X < Y ? X : Y);
                }
            }

            // Example: a still level (v = 0) gives roots ±s/MaxSpeed, so t = s/MaxSpeed and
            // distance = s. With the player 300 away and MaxSpeed 500, t = 0.6 and distance = 300.
            // The floor of 10 keeps MaxSpeed / distance finite.
            distance = t * MaxSpeed;
            if (distance < 10) distance = 10;

            // The returned point lies straight ahead on the body's yaw at that distance, not at
            // the computed meeting point.
            return body.Position + Vector3.Transform(Vector3.Forward * distance, body.OrientationYaw);
        }

        private void CreateHardPlasma(CollisionBodyOnCoordinates body, EnergyBullet bullet, int i)
        {
            // i = 0..4 gives angles π/2, π/4, 0, −π/4, −π/2. With (sin, 0, −cos) these point along
            // +X, the two diagonals, −Z and −X, a 180° fan turned by the owner's original yaw.
            float angle = (2 - i) * MathHelper.Pi / 4;
            bullet.Direction =
                Vector3.Transform(
                    new Vector3((float) Math.Sin(angle), 0, -(float) Math.Cos(angle)),
                    body.OriginalOrientationYaw);
            bullet.ParticleType = ParticleType.Important;
            // Diagonal bullets get a factor of √2 on MaxSpeed / distance and the others get 2.
            // With MaxSpeed 500 and distance 250 that is about 2.83 and 4.
            if (i == 1 || i == 3)
            {
                bullet.CollisionBody.SetSpeeds(new SpeedData(MaxSpeed, 3000, 1500, (MaxSpeed / distance) * NMath.Sqrt2,
                    1000, 1000));
            }
            else
            {
                bullet.CollisionBody.SetSpeeds(new SpeedData(MaxSpeed, 3000, 1500, (MaxSpeed / distance) * 2, 1000, 1000));
            }

            // Direction and speed take effect at once instead of ramping.
            bullet.CollisionBody.InstantTurn();
            bullet.CollisionBody.InstantAccel();
        }

        /// <summary>
        /// Same fan as CreateHardPlasma, with factors of 1.57 on the diagonals and 2.5 on the rest.
        /// </summary>
        private void CreateEasyPlasma(CollisionBodyOnCoordinates body, EnergyBullet bullet, int i)
        {
            float angle = (2 - i) * MathHelper.Pi / 4;
            bullet.Direction =
                Vector3.Transform(
                    new Vector3((float) Math.Sin(angle), 0, -(float) Math.Cos(angle)),
                    body.OriginalOrientationYaw);
            bullet.ParticleType = ParticleType.Important;
            if (i == 1 || i == 3)
            {
                bullet.CollisionBody.SetSpeeds(new SpeedData(MaxSpeed, 3000, 1500,
                    (MaxSpeed / distance) * 1.57f, 1000, 1000));
            }
            else
            {
                bullet.CollisionBody.SetSpeeds(new SpeedData(MaxSpeed, 3000, 1500, (MaxSpeed / distance) * 2.5f, 1000,
                    1000));
            }

            bullet.CollisionBody.InstantTurn();
            bullet.CollisionBody.InstantAccel();
        }
    }
}
