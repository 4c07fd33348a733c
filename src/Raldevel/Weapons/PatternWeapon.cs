/*
 * Fires scripted bullet volleys. The owner picks a Sequence, which is a list of BulletPattern
 * steps, and Shoot(zTime, body) works through those steps while the inherited BlasterLast stays
 * non-negative, firing one step's volley on each pass. Each bullet in a volley passes through
 * CreateBullet (pooled bullet, spawn point, yaw) and then AdjustBullet (frame, hitbox, speed,
 * property flags). It is then handed to the unit service and gets a muzzle flare. BulletTypes
 * holds per-type data indexed by BulletPattern.BulletType, and ForceReload loads its textures.
 * maxSpeed is shared state exposed as ProjectileSpeed; UpdatePredictionSpeed refreshes it, and so
 * does every bullet fired.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Level;
using DordeRel.Graphics.Particles;
using Raldevel.Graphics;
using Raldevel.Common;
using Raldevel.Physics;
using Raldevel.Data;

#endregion

namespace Raldevel.Weapons
{
    /// <summary>
    /// Normally the MountPosition only change the location of the bullets.
    /// It doesn't change the Core.
    /// </summary>
    public class PatternWeapon : WeaponSystem
    {
        /// <summary>
        /// Selects the active list of steps in patterns; changed through the Sequence setter so the
        /// step index restarts.
        /// </summary>
        private int sequence;
        /// <summary>
        /// Position within patterns[Sequence]; it advances after every volley and wraps to 0 past
        /// the end.
        /// </summary>
        private int patternIndex;
        /// <summary>
        /// The outer list is indexed by Sequence and the inner by PatternIndex;
        /// UpdatePredictionSpeed reads element 0, so each inner list it reaches needs at least one
        /// step.
        /// </summary>
        private List<List<BulletPattern>> patterns;
        public List<BulletData> BulletTypes;
        public bool ImprovedSpawn;
        /// <summary>
        /// Scales the flare's alpha and size; zero or less turns the flare off.
        /// </summary>
        public float FlareStrength = 1f;

        /// <summary>
        /// Comes from maxSpeed, which UpdatePredictionSpeed sets from the sequence's first step and
        /// each fired bullet later overwrites.
        /// </summary>
        public override float ProjectileSpeed
        {
            get { return maxSpeed; }
        }

        public int Sequence
        {
            get { return sequence; }
            // Only a real change restarts the step index and recomputes the prediction speed with
            // the last owner speed stored; assigning the current value does neither.
            set
            {
                if (value != sequence)
                {
                    PatternIndex = 0;
                    UpdatePredictionSpeed(oldOwnerSpeed);
                }
                sequence = value;
            }
        }

        public int PatternIndex
        {
            get { return patternIndex; }
            set
            {
                patternIndex = value;
            }
        }

        private float maxSpeed = 500f;
        /// <summary>
        /// -1 means no particle system; only the constructor given particle settings replaces it,
        /// and only ExplodingShot and RearBullet bullets receive it.
        /// </summary>
        private int particleSystemIndex = -1;

        public PatternWeapon(ContentManager content, string soundName, IDamageable owner, List<List<BulletPattern>> patterns,
            List<BulletData> bulletTypes)
            : base(0, 0, 0, 0f, null, soundName, owner)
        {
            // patterns and BulletTypes must be assigned before ForceReload and
            // UpdatePredictionSpeed, which both read them.
            this.patterns = patterns;
            this.BulletTypes = bulletTypes;
            ForceReload();
            // sequence already holds its default 0, so this does not reach the change branch; the
            // explicit UpdatePredictionSpeed call sets maxSpeed.
            Sequence = 0;
            UpdatePredictionSpeed(0f);
        }

        public PatternWeapon(ContentManager content, string soundName, IDamageable owner, List<List<BulletPattern>> patterns,
            List<BulletData> bulletTypes, ParticleSettings2 particleSettings)
            : base(0, 0, 0, 0f, null, soundName, owner)
        {
            this.patterns = patterns;
            this.BulletTypes = bulletTypes;
            ForceReload();
            Sequence = 0;

            if (particleSettings != null)
            {
                var particleService = (IParticle2DService)DordeRel.Common.Z.Services.GetService(typeof(IParticle2DService));
                // Registers a new particle system with the global IParticle2DService and keeps the
                // returned index for later bullets.
                particleSystemIndex = particleService.AddParticleSystem(new ParticleSystem2(content, particleSettings));
            }
            UpdatePredictionSpeed(0f);
        }

        /// <summary>
        /// Resolves each bullet type's TextureName into a loaded texture and its Offset, then
        /// clears the name.
        /// </summary>
        public void ForceReload()
        {
            for (int i = 0; i < BulletTypes.Count; i++)
            {
                var bullet = BulletTypes[i];
                bullet.Texture = StupidTextureLinker.LoadTexture(bullet.TextureName, TextureType.Bullet, out bullet.Offset);
                bullet.TextureName = null;
                // The changed element is stored back so the list itself holds the loaded texture
                // and offset.
                BulletTypes[i] = bullet;
            }
        }

        private float oldOwnerSpeed;
        /// <summary>
        /// Remembers the owner speed for later Sequence changes. It sets maxSpeed to the
        /// BulletSpeed of the sequence's first step, adding the owner speed when that step's type
        /// has AddOwnerSpeed; e.g. 400 with owner speed 120 gives 520, or 400 without the flag.
        /// </summary>
        public void UpdatePredictionSpeed(float speed)
        {
            oldOwnerSpeed = speed;
            maxSpeed = patterns[Sequence][0].BulletSpeed;
            if ((BulletTypes[patterns[Sequence][0].BulletType].BulletProperties & Raldevel.Weapons.BulletTypes.AddOwnerSpeed) == Raldevel.Weapons.BulletTypes.AddOwnerSpeed)
                maxSpeed += speed;
        }

        public override void LoadContent(string textureName)
        {
        }

        /// <summary>
        /// Fires volleys until BlasterLast drops below zero, subtracting each step's TimeInterval
        /// after its volley. E.g. BlasterLast 0.05 with 0.02 steps fires at 0.05, 0.03 and 0.01,
        /// then stops at -0.01 and returns true. It returns false if BlasterLast was already
        /// negative.
        /// </summary>
        public override bool Shoot(ZGameTime zTime, CollisionBodyOnCoordinates body)
        {
            bool shot = false;
            while (BlasterLast >= 0f)
            {
                shot = true;
                Shoot(body);
                BlasterLast -= patterns[Sequence][PatternIndex].TimeInterval;
                PatternIndex++;
                if (PatternIndex >= patterns[Sequence].Count)
                    PatternIndex = 0;
            }
            return shot;
        }

        /// <summary>
        /// Fires the step's BulletCount bullets spread evenly over AngleSpread, centred on
        /// TargetAngle.
        /// </summary>
        protected override bool Shoot(CollisionBodyOnCoordinates body)
        {
            var pattern = patterns[Sequence][PatternIndex];
            var bulletData = BulletTypes[pattern.BulletType];
            for (int i = 0; i < pattern.BulletCount; i++)
            {
                var bala = CreateBullet(i, pattern.BulletCount, pattern.TargetAngle - pattern.AngleSpread / 2, pattern.TargetAngle + pattern.AngleSpread / 2, body, bulletData, pattern);

                AdjustBullet(bala, bulletData, pattern, body);

                StupidLinker.UnitService.AddBullet(bala);

                // After the loop maxSpeed is the last bullet's speed, plus the owner's MaxSpeed
                // for AddOwnerSpeed types.
                maxSpeed = bala.CollisionBody.MaxSpeed;
                if ((bulletData.BulletProperties & Raldevel.Weapons.BulletTypes.AddOwnerSpeed) == Raldevel.Weapons.BulletTypes.AddOwnerSpeed)
                    maxSpeed += body.MaxSpeed;

                CreateMuzzleFlash(bala);
            }
            return true;
        }

        private EnergyBullet CreateBullet(int index, int segmentCount, float minAngle, float maxAngle,
            CollisionBodyOnCoordinates body, BulletData bulletData, BulletPattern pattern)
        {
            EnergyBullet bullet = null;
            // The range midpoint equals the step's TargetAngle; the improved spawn layout uses it
            // to turn the row of bullets.
            Vector3 spawnPosition = GetSpawnPosition(index, segmentCount, body, pattern, (minAngle + maxAngle) / 2f);

            // bulletData.BulletType must match one of these cases; otherwise bullet stays null and
            // the lines after the switch throw.
            switch (bulletData.BulletType)
            {
                case Raldevel.Weapons.BulletTypes.Basic:
                case Raldevel.Weapons.BulletTypes.PlasmaFlame:
                case Raldevel.Weapons.BulletTypes.PlasmaFlame2:
                    bullet = StupidItemHolder.GetBullet();
                    // -1 leaves these types without a particle system, unlike ExplodingShot and
                    // RearBullet.
                    bullet.Restart(spawnPosition, new Vector2(bulletData.Scale), bulletData.Damage, bulletData.Texture,
                        owner, bulletData.Offset, bulletData.BulletType, bulletData.Color, -1);
                    break;
                case Raldevel.Weapons.BulletTypes.ExplodingShot:
                    bullet = StupidItemHolder.GetBullet();
                    bullet.Restart(spawnPosition, new Vector2(bulletData.Scale), bulletData.Damage, bulletData.Texture,
                        owner, bulletData.Offset, bulletData.BulletType, bulletData.Color, this.particleSystemIndex);
                    bullet.TrailStartColor = bulletData.Color;
                    bullet.TrailEndColor = bulletData.FadeToColor;
                    // Zero alpha makes the trail fade out completely.
                    bullet.TrailEndColor.A = 0;
                    bullet.FadeToColor = bulletData.FadeToColor;
                    break;
                case Raldevel.Weapons.BulletTypes.GlowingBullet:
                case Raldevel.Weapons.BulletTypes.RotatingBullet:
                case Raldevel.Weapons.BulletTypes.RotatingBullet2:
                    bullet = StupidItemHolder.GetBullet();
                    bullet.Restart(spawnPosition, new Vector2(bulletData.Scale), bulletData.Damage, bulletData.Texture,
                        owner, bulletData.Offset, bulletData.BulletType, bulletData.Color, -1);
                    bullet.FadeToColor = bulletData.FadeToColor;
                    if (bulletData.Types == Raldevel.Weapons.BulletTypes.RotatingBullet2)
                        bullet.RotationSpeed = -5;
                    break;
                case Raldevel.Weapons.BulletTypes.RearBullet:
                    bullet = StupidItemHolder.GetBullet();
                    bullet.Restart(spawnPosition, new Vector2(bulletData.Scale), bulletData.Damage, bulletData.Texture,
                        owner, bulletData.Offset, bulletData.Types, bulletData.Color, this.particleSystemIndex);
                    bullet.TrailStartColor = bulletData.FadeToColor;
                    break;
            }
            bullet.OutsideTimeAlive = bulletData.OutsideTimeAlive;
            bullet.ParticleType = ParticleType.Important;

            // A single bullet flies at the middle of the range, which also avoids dividing by
            // segmentCount - 1 = 0.
            if (index == 0 && segmentCount == 1)
            {
                bullet.TargetYaw = minAngle + (maxAngle - minAngle) / 2f;
            }
            else
            {
                // Spreads yaw evenly from minAngle to maxAngle inclusive; e.g. TargetAngle 0 and
                // AngleSpread 1 give -0.5 to 0.5, so three bullets get -0.5, 0 and 0.5.
                bullet.TargetYaw = minAngle + (maxAngle - minAngle) * index / (segmentCount - 1);
            }

            if (pattern.RandomizedAngle > 0.0f)
            {
                // Each bullet gets its own random yaw offset within plus or minus RandomizedAngle.
                bullet.TargetYaw += ZRnd.I.NextFloatBetween(-pattern.RandomizedAngle, pattern.RandomizedAngle);
            }

            if (bullet.TargetYaw == 0.0f)
                bullet.Direction = Vector3.Forward;
            else
                bullet.Direction = 
                    NMath.NormalVectorFromYawAngle(bullet.TargetYaw);
            return bullet;
        }

        /// <summary>
        /// Lays bullets in a row centred on the mount, with lateral offset (index - (segmentCount -
        /// 1) / 2) * Separation; three bullets with Separation 10 sit at -10, 0 and 10. Step
        /// offsets and an X jitter within RandomizedX are added, and the sum is turned by the
        /// owner's yaw and added to body.Position.
        /// </summary>
        protected virtual Vector3 GetSpawnPosition(int index, int segmentCount,
            CollisionBodyOnCoordinates body, BulletPattern pattern, float angleDirection)
        {
            Vector3 spawnPosition;
            if (ImprovedSpawn)
            {
                Vector3 spread = new Vector3(((segmentCount - 1) / 2f - (segmentCount - 1 - index)) * pattern.Separation, 0, 0);
                // With ImprovedSpawn the row turns by the volley's middle angle, so a volley aimed
                // sideways is laid out across its flight line.
                Matrix rotation = Matrix.CreateRotationY(-angleDirection);
                spread = Vector3.Transform(spread, rotation);
                spawnPosition = body.Position
                    + Vector3.Transform(MountPosition + spread
                    + new Vector3(pattern.OffsetX + ZRnd.I.NextFloatBetween(-pattern.RandomizedX, pattern.RandomizedX), 0,
                    pattern.OffsetZ), body.OrientationYaw);
            }
            else
            {
                // Without ImprovedSpawn the row always lies along the owner's local X axis,
                // whatever the aim.
                spawnPosition = body.Position
                    + Vector3.Transform(MountPosition + new Vector3(pattern.OffsetX +
                    ((segmentCount - 1) / 2f - (segmentCount - 1 - index)) * pattern.Separation +
                        ZRnd.I.NextFloatBetween(-pattern.RandomizedX, pattern.RandomizedX), 0, pattern.OffsetZ),
                        body.OrientationYaw);
            }
            return spawnPosition;
        }

        /// <summary>
        /// Adds one short flare particle at the bullet's front edge, with alpha and size scaled by
        /// FlareStrength.
        /// </summary>
        protected void CreateMuzzleFlash(EnergyBullet bullet)
        {
            if (FlareStrength <= 0)
                return;
            // The bullet position pushed out by its collision radius along its direction in world
            // space.
            Vector3 position = bullet.Position + bullet.CollisionBody.Coordinates.RotateToWorld(bullet.Direction) *
                bullet.CollisionBody.Radius;
            ParticleStruct flare = new ParticleStruct(position, Vector3.Zero,
                new Color(1f, 1f, 1f, FlareStrength), new Color(1f, 1f, 1f, 0f),
                new Vector2(ZRnd.G.NextFloatBetween(0.2f, 0.35f) * FlareStrength),
                ZRnd.G.NextAngle(), ZRnd.G.NextFloatBetween(0.65f, 1.0f), 1f, ExplosionEngine.FlareIndex);
            StupidLinker.ParticleService.AddSpecialParticle(ref flare);
        }

        /// <summary>
        /// Finishes a bullet from CreateBullet. It copies the owner's frame, turns the direction by
        /// the owner's yaw, builds the hitbox and sets speed, icon rotation and the
        /// BulletProperties effects. Finally it advances the bullet by the leftover fire time.
        /// </summary>
        protected virtual void AdjustBullet(EnergyBullet bullet, BulletData bulletData, BulletPattern pattern, CollisionBodyOnCoordinates body)
        {
            // The owner's frame must be in place before direction and speed are set relative to
            // it.
            bullet.CollisionBody.Coordinates.Update(body.Coordinates);
            bullet.CollisionBody.UpdatedCoordinates();

            // Rear bullets are turned and accelerated instantly along the rotated direction, then
            // given the Z-mirrored direction to turn toward afterwards.
            if (bulletData.BulletType == Raldevel.Weapons.BulletTypes.RearBullet)
            {
                bullet.CollisionBody.MaxSpeed = pattern.BulletSpeed;
                bullet.CollisionBody.SetSpeeds(new SpeedData(pattern.BulletSpeed,
                    pattern.BulletSpeed * 5f, pattern.BulletSpeed * 5f / 2f, 20f, 100f, 100f));
                var direction = bullet.CollisionBody.Direction;
                bullet.CollisionBody.Direction = Vector3.Transform(bullet.CollisionBody.Direction, body.OriginalOrientationYaw);
                bullet.CollisionBody.InstantTurn();
                bullet.CollisionBody.InstantAccel();
                bullet.CollisionBody.Direction = Vector3.Transform(new Vector3(direction.X, direction.Y, -direction.Z), body.OriginalOrientationYaw);
            }
            else
            {
                bullet.CollisionBody.Direction = Vector3.Transform(bullet.CollisionBody.Direction, body.OriginalOrientationYaw);
            }

            // A length of zero or less gives a sphere of BulletRadius at HitboxPos. A positive
            // length gives a yaw-aligned cuboid along Z around HitboxPos; length 8 spans z = 4 to
            // z = -4.
            if (bulletData.BulletLenght <= 0f)
            {
                // An existing BulletCollisionSkin is reshaped in place; any other skin is replaced
                // with a new one.
                if (bullet.CollisionBody.CollisionSkin is BulletCollisionSkin)
                {
                    (bullet.CollisionBody.CollisionSkin as BulletCollisionSkin).ToSphere();
                    bullet.CollisionBody.CollisionSkin.SkinParts[0].Center = bulletData.HitboxPos;
                    ((Sphere)bullet.CollisionBody.CollisionSkin.SkinParts[0]).Radius = bulletData.BulletRadius;
                }
                else
                    bullet.CollisionBody.CollisionSkin = new CollisionSkin(new Sphere(bulletData.HitboxPos, bulletData.BulletRadius));
            }
            else
            {
                if (bullet.CollisionBody.CollisionSkin is BulletCollisionSkin)
                {
                    (bullet.CollisionBody.CollisionSkin as BulletCollisionSkin).ToCuboid();
                    bullet.CollisionBody.CollisionSkin.SkinParts[0].Center = bulletData.HitboxPos;
                    ((YawAlignedCuboid)bullet.CollisionBody.CollisionSkin.SkinParts[0]).Remake(
                        new Vector3(0, 0, bulletData.BulletLenght / 2) + bulletData.HitboxPos,
                        new Vector3(0, 0, -bulletData.BulletLenght / 2) + bulletData.HitboxPos,
                        bulletData.BulletRadius, bulletData.BulletRadius);
                }
                else
                    bullet.CollisionBody.CollisionSkin = new CollisionSkin(new YawAlignedCuboid(
                        new Vector3(0, 0, bulletData.BulletLenght / 2) + bulletData.HitboxPos,
                        new Vector3(0, 0, -bulletData.BulletLenght / 2) + bulletData.HitboxPos,
                        bulletData.BulletRadius, bulletData.BulletRadius));
            }
            bullet.CollisionBody.SetSpeeds(bulletData.NormalSpeed);
            // The speed varies by up to half of RandomizedSpeed either way; BulletSpeed 300 with
            // RandomizedSpeed 40 gives 280 to 320.
            bullet.CollisionBody.MaxSpeed = pattern.BulletSpeed + ZRnd.I.NextFloatBetween(-pattern.RandomizedSpeed / 2, pattern.RandomizedSpeed / 2);
            bullet.Color = bulletData.Color;

            // Rear bullets already had their instant turn and acceleration above.
            if (bulletData.BulletType != Raldevel.Weapons.BulletTypes.RearBullet)
            {
                bullet.CollisionBody.InstantTurn();
                bullet.CollisionBody.InstantAccel();
            }

            // The icon either gets a random spin or points along the flight direction projected
            // into the level plane.
            if ((bulletData.BulletProperties & Raldevel.Weapons.BulletTypes.RandomRotateIcon) == Raldevel.Weapons.BulletTypes.RandomRotateIcon)
                bullet.Rotation = ZRnd.G.NextFloat() * MathHelper.TwoPi;
            else
            {
                var levelService = (ILevelService)DordeRel.Common.Z.Services.GetService(typeof(ILevelService));
                Vector3 pos2D = levelService.Coordinates.RotateToPlane(bullet.CollisionBody.Coordinates.RotateToWorld(bullet.Direction));
                bullet.Rotation = NMath.AngleFromVector(pos2D);
            }

            // Adds the level's progress speed to the bullet's velocity and uses the sum as both
            // direction and MaxSpeed. E.g. direction (1,0,0) at 300 plus progress (0,0,40) gives
            // (300,0,40) and MaxSpeed about 302.7.
            if ((bulletData.BulletProperties & Raldevel.Weapons.BulletTypes.AddWorldSpeed) == Raldevel.Weapons.BulletTypes.AddWorldSpeed)
            {
                var levelService = (ILevelService)DordeRel.Common.Z.Services.GetService(typeof(ILevelService));
                //This approach will maintain direction proper. Using just TangentSpeed will not.
                var finalDirection = bullet.CollisionBody.Direction * bullet.CollisionBody.MaxSpeed + 
                    bullet.CollisionBody.Coordinates.RotateToPlane(levelService.CurrentProgressSpeed);

                bullet.Direction = finalDirection;
                bullet.CollisionBody.MaxSpeed = finalDirection.Length();
            }

            // Adds the owner's tangent speed to the bullet's own; bodies not using
            // WalkingSpaceAccelModel are accelerated instantly first.
            if ((bulletData.BulletProperties & Raldevel.Weapons.BulletTypes.AddOwnerSpeed) == Raldevel.Weapons.BulletTypes.AddOwnerSpeed)
            {
                if (!(bullet.CollisionBody.AccelModel is WalkingSpaceAccelModel))
                    bullet.CollisionBody.InstantAccel();
                bullet.CollisionBody.SpeedVector = bullet.CollisionBody.TangentSpeed + body.TangentSpeed;
            }

            // Runs only when the property set is exactly Spiraling with no other flag, sending
            // bullets perpendicular to their direction.
            if (bulletData.BulletProperties == Raldevel.Weapons.BulletTypes.Spiraling)
            {
                var newDirection = NMath.FlatPerpendiculate(bullet.Direction);
                helperIndex++;
                // helperIndex flips between 1 and 0 for each spiraling bullet and persists across
                // volleys, so successive bullets alternate sides.
                helperIndex %= 2;
                if (helperIndex == 1)
                    bullet.Direction = newDirection;
                else
                {
                    bullet.Direction = -newDirection;
                }
                bullet.CollisionBody.InstantTurn();
            }

            // Moves the bullet along its speed for BlasterLast / ReloadHaste, so volleys fired
            // earlier in one Shoot call, when BlasterLast was larger, start further out.
            bullet.CollisionBody.TangentPosition += bullet.CollisionBody.TangentSpeed * (BlasterLast / ReloadHaste);
            bullet.Alignment = this.BulletAlignment;
            bullet.AdjustBullet();

            // OnlyOnTop overrides the Important layer that CreateBullet set.
            if (bulletData.OnlyOnTop)
                bullet.ParticleType = ParticleType.OnTop;
        }

        private int helperIndex;
    }
}
