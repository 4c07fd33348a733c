using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Graphics;

namespace Raldevel.Weapons
{
    /// <summary>
    /// A continuous beam: while fired it boots up over BootTime and damages what it hits every frame.
    /// </summary>
    public class BeamWeapon : WeaponSystem
    {
        protected Beam beam;
        protected CollisionBodyOnCoordinates cachebody;
        protected float beamScale = 2;
        protected bool shooting;

        public float BootTime = 0.3f;

        private bool initialized;
        private float startup;

        public float BeamScale
        {
            get { return beamScale; }
            set
            {
                beamScale = value;
                beam.HalfWidth = 8 * beamScale;
            }
        }

        public BeamWeapon(float damagePerSecond, ContentManager content, Alignment alignment, string beamModel,
            string soundName, IDamageable owner)
            : base(0, 0, 0, damagePerSecond, "", soundName, owner)
        {
            SoundVolume = 0;
            LoopSound = true;
            beam = new Beam(new BeamModel(beamModel, content));
            beam.Alignment = alignment;
            beam.DamageValue = Damage;
            beam.Owner = this.owner;
            BeamScale = beamScale;
        }

        public override void LoadContent(string textureName)
        {
        }

        public override void SetAlignment(IDamageable damageable)
        {
            base.SetAlignment(damageable);
            if (beam != null)
                beam.Alignment = BulletAlignment;
        }

        protected virtual float GetDamage()
        {
            return Damage;
        }

        protected virtual Matrix GetOrientation(CollisionBodyOnCoordinates body)
        {
            return body.OrientationYaw;
        }

        protected override bool Shoot(CollisionBodyOnCoordinates body)
        {
            cachebody = body;
            if (!initialized)
            {
                initialized = true;
                var graphicsContainer = (IGraphicsContainerService)Z.Services.GetService(typeof(IGraphicsContainerService));
                graphicsContainer.AddObject(beam);
            }

            beam.Owner = owner;
            beam.DamageValue = startup >= BootTime ? GetDamage() : 0;
            var physicsService = (IPhysicsService)Z.Services.GetService(typeof(IPhysicsService));
            physicsService.BeamCheck(beam);

            shooting = true;
            BlasterLast = -0.0001f;
            return false;
        }

        public override void Update(ZGameTime zTime)
        {
            base.Update(zTime);

            if (shooting)
                startup += zTime.F;
            else
            {
                startup = Math.Max(Math.Min(startup, BootTime) - zTime.F * 2, 0);
                if (startup <= 0)
                    beam.Visible = false;
            }

            if (cachebody != null)
            {
                beam.BeenHittingSomething += zTime.F;
                if (!beam.HittingSomething)
                    beam.BeenHittingSomething = 0;

                beam.Orientation = GetOrientation(cachebody);
                beam.Position = cachebody.Position + Vector3.Transform(MountPosition, beam.Orientation);

                float width;
                float length;
                if (startup > BootTime)
                {
                    float wave = (startup - BootTime) % 0.4f;
                    width = 1 + (wave < 0.2f ? wave : 0.4f - wave);
                    length = 1;
                }
                else
                {
                    width = startup / BootTime;
                    length = width;
                }

                beam.SetScale((width * 0.9f + 0.1f) * beamScale, Vector3.Distance(beam.Position, beam.EndPoint) / 1000 / 2.54f, length);
                beam.EndPoint = beam.Position + Vector3.Transform(new Vector3(0, 0, -1000), beam.Orientation);
                beam.Update(zTime);

                if (startup > 0)
                    beam.Visible = true;
            }

            SoundVolume = ZMath.KeepInsideBounds((float)Math.Pow(startup / BootTime, 3), 0f, 1f);
            shooting = false;
        }

        public override void Expired()
        {
            beam.HasExpired = true;
        }
    }
}
