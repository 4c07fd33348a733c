/*
 * Fires scripted rocket volleys. Shoot(zTime, body) works through the BulletPattern steps of the
 * active Sequence while BlasterLast stays non-negative, and each step launches BulletCount pooled
 * Missile objects. Rocket types are RocketData entries indexed by BulletPattern.BulletType. The
 * constructor loads one scaled StaticModel per type in the same order, so one index picks both.
 * Createrocket and GetSpawnPosition aim and place each rocket, and Adjustrocket sets it up before
 * it goes to the unit service with a flare.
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
    /// Normally the MountPosition only change the location of the rockets. It doesn't change the Core.
    /// </summary>
    public class RocketPatternWeapon : WeaponSystem
    {
        private int sequence;
        private int patternIndex;
        private readonly List<List<BulletPattern>> patterns;
        private readonly List<RocketData> rocketTypes;

        public override float ProjectileSpeed
        {
            get { return maxSpeed; }
        }

        /// <summary>
        /// A real change restarts the step index at 0; unlike the speed, nothing else is
        /// recomputed.
        /// </summary>
        public int Sequence
        {
            get { return sequence; }
            set
            {
                if (value != sequence)
                    patternIndex = 0;
                sequence = value;
            }
        }

        private float maxSpeed = 500f;
        /// <summary>
        /// Filled in constructor order, so rocketModel[i] belongs to rocketTypes[i].
        /// </summary>
        private List<ZModel> rocketModel = new List<ZModel>();

        public RocketPatternWeapon(ContentManager content, string soundName, IDamageable owner, List<List<BulletPattern>> patterns,
            List<RocketData> rocketTypes)
            : base(0, 0, 0, 0f, null, soundName, owner)
        {
            this.patterns = patterns;
            this.rocketTypes = rocketTypes;
            foreach (RocketData rocketData in rocketTypes)
            {
                rocketModel.Add(new StaticModel(rocketData.ModelName, content));
                rocketModel[rocketModel.Count - 1].Scale(rocketData.Scale);
            }
            Sequence = 0;
        }

        public override void LoadContent(string textureName)
        {
        }

        /// <summary>
        /// A null or Ownerless owner gives InvulnerableFriendly rockets, and Hostile or Solid gives
        /// Neutral. Any other alignment passes through unchanged.
        /// </summary>
        public override void SetAlignment(IDamageable damageable)
        {
            if (damageable == null || damageable.Alignment == Alignment.Ownerless)
                this.BulletAlignment = Alignment.InvulnerableFriendly;
            else
                if (damageable.Alignment == Alignment.Hostile || damageable.Alignment == Alignment.Solid)
                    this.BulletAlignment = Alignment.Neutral;
                else
                    this.BulletAlignment = damageable.Alignment;
        }

        /// <summary>
        /// Fires volleys while BlasterLast is non-negative, subtracting each step's TimeInterval
        /// and wrapping patternIndex; returns whether any volley fired.
        /// </summary>
        public override bool Shoot(ZGameTime zTime, CollisionBodyOnCoordinates body)
        {
            bool b = false;
            while (BlasterLast >= 0f)
            {
                b = true;
                Shoot(body);
                BlasterLast -= patterns[Sequence][patternIndex].TimeInterval;
                patternIndex++;
                if (patternIndex >= patterns[Sequence].Count)
                    patternIndex = 0;
            }
            return b;
        }

        protected override bool Shoot(CollisionBodyOnCoordinates body)
        {
            BulletPattern pattern = patterns[Sequence][patternIndex];
            RocketData rocketData = rocketTypes[pattern.BulletType];

            for (int i = 0; i < pattern.BulletCount; i++)
            {
                Missile rocket = Createrocket(i, pattern.BulletCount, pattern.TargetAngle - pattern.AngleSpread / 2, pattern.TargetAngle + pattern.AngleSpread / 2, body, rocketData, pattern, pattern.BulletType);
                Adjustrocket(rocket, rocketData, pattern, body);
                StupidLinker.UnitService.AddBullet(rocket);
                // maxSpeed follows the last rocket's MaxSpeed, with no owner speed added.
                maxSpeed = rocket.CollisionBody.MaxSpeed;
                CreateMuzzleFlash(rocket);
            }
            return true;
        }

        /// <summary>
        /// dataIndex is the pattern's BulletType and picks the model matching rocketData from
        /// rocketTypes.
        /// </summary>
        private Missile Createrocket(int index, int segmentCount, float minAngle, float maxAngle,
            CollisionBodyOnCoordinates body, RocketData rocketData, BulletPattern pattern, int dataIndex)
        {
            Vector3 spawnPosition = GetSpawnPosition(index, segmentCount, body, pattern);

            Missile puta = StupidItemHolder.GetRocket();
            puta.Restart(rocketData.RocketType, rocketModel[dataIndex], spawnPosition, rocketData.Damage, owner, NormalSpeed, rocketData.ExplosionRadius, -1);

            float targetyaw;

            // A single rocket takes the middle of the range; more are spread evenly, e.g. -0.5, 0
            // and 0.5 for three over -0.5 to 0.5.
            if (index == 0 && segmentCount == 1)
            {
                targetyaw = minAngle + (maxAngle - minAngle) / 2f;
            }
            else
            {
                targetyaw = minAngle + (maxAngle - minAngle) * index / (segmentCount - 1);
            }

            if (pattern.RandomizedAngle > 0.0f)
            {
                targetyaw += ZRnd.I.NextFloatBetween(-pattern.RandomizedAngle, pattern.RandomizedAngle);
            }

            if (targetyaw == 0.0f)
                puta.Direction = Vector3.Forward;
            else
                puta.Direction =
                    NMath.NormalVectorFromYawAngle(targetyaw);
            return puta;
        }

        /// <summary>
        /// The lateral offset (index - (segmentCount - 1) / 2) * Separation plus OffsetX and a
        /// jitter within RandomizedX is turned by the owner's yaw. The row always lies on the
        /// owner's local X axis.
        /// </summary>
        protected virtual Vector3 GetSpawnPosition(int index, int segmentCount,
            CollisionBodyOnCoordinates body, BulletPattern pattern)
        {
            Vector3 spawnPosition = body.Position
                 + Vector3.Transform(MountPosition + new Vector3(
                 ((segmentCount - 1) / 2f - (segmentCount - 1 - index)) * pattern.Separation +
                 pattern.OffsetX + ZRnd.I.NextFloatBetween(-pattern.RandomizedX, pattern.RandomizedX), 0, pattern.OffsetZ),
                     body.OrientationYaw);
            return spawnPosition;
        }

        /// <summary>
        /// Places the flare at the rocket's front edge with fixed alpha 0.4 and a size between 0.08
        /// and 0.14.
        /// </summary>
        protected static void CreateMuzzleFlash(Missile rocket)
        {
            Vector3 position = rocket.Position + rocket.CollisionBody.Coordinates.RotateToWorld(rocket.Direction) *
                rocket.CollisionBody.Radius;
            ParticleStruct flare = new ParticleStruct(position, Vector3.Zero,
                new Color(1f, 1f, 1f, 0.4f), new Color(1f, 1f, 1f, 0f),
                new Vector2(ZRnd.G.NextFloatBetween(0.2f, 0.35f) * 0.4f),
                ZRnd.G.NextAngle(), ZRnd.G.NextFloatBetween(0.65f, 1.0f), 1f, ExplosionEngine.FlareIndex);
            StupidLinker.ParticleService.AddSpecialParticle(ref flare);
        }

        /// <summary>
        /// Turns the direction by the owner's yaw, sets the hitbox and copies the owner's frame. It
        /// then sets speeds, colours and scale and turns the rocket instantly, with no instant
        /// acceleration.
        /// </summary>
        protected virtual void Adjustrocket(Missile rocket, RocketData rocketData, BulletPattern pattern, CollisionBodyOnCoordinates body)
        {
            rocket.CollisionBody.Direction = Vector3.Transform(rocket.CollisionBody.Direction, body.OriginalOrientationYaw);
            // The first skin part must be a Sphere; the cast below throws for any other shape.
            rocket.CollisionBody.CollisionSkin.SkinParts[0].Center = rocketData.HitboxPos;
            ((Sphere)rocket.CollisionBody.CollisionSkin.SkinParts[0]).Radius = rocketData.RocketRadius;
            rocket.CollisionBody.Coordinates.Update(body.Coordinates);
            rocket.CollisionBody.UpdatedCoordinates();

            rocket.CollisionBody.SetSpeeds(rocketData.NormalSpeed);
            // Max speed is BulletSpeed plus or minus half of RandomizedSpeed.
            rocket.CollisionBody.MaxSpeed = pattern.BulletSpeed + ZRnd.I.NextFloatBetween(-pattern.RandomizedSpeed / 2, pattern.RandomizedSpeed / 2);
            rocket.Color = rocketData.GlowColor;
            rocket.FadeToColor = rocketData.FadeToColor;
            rocket.Scale = rocketData.Scale;
            rocket.CollisionBody.InstantTurn();

            // AddLevelZ and AddOwnerSpeed exclude each other, and AddLevelZ wins when both are
            // set.
            if ((rocketData.RocketProperties & SecondaryTypes.AddLevelZ) == SecondaryTypes.AddLevelZ)
            {
                ILevelService levelService = (ILevelService)DordeRel.Common.Z.Services.GetService(typeof(ILevelService));
                // Velocity starts as the level's progress speed in the rocket's plane, then is
                // rebuilt from TangentSpeed with Y zeroed.
                rocket.CollisionBody.SpeedVector =
                    rocket.CollisionBody.Coordinates.RotateToPlane(levelService.CurrentProgressSpeed);
                rocket.CollisionBody.SpeedVector = new Vector3(rocket.CollisionBody.TangentSpeed.X,
                    0, rocket.CollisionBody.TangentSpeed.Z);
            }
            else
                if ((rocketData.RocketProperties & SecondaryTypes.AddOwnerSpeed) == SecondaryTypes.AddOwnerSpeed)
                    rocket.CollisionBody.SpeedVector = rocket.CollisionBody.Coordinates.RotateToPlane(body.SpeedVector);

            rocket.SetAlignment(this.BulletAlignment);
            // Each rocket can itself be damaged, starting at its type's HitPoints.
            rocket.MaxHitPoints = rocketData.HitPoints;
        }
    }
}
