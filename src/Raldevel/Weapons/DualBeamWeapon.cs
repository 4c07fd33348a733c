/*
 * Drives a pair of beams fired to either side of a carrier body, one turned −90° and one +90°
 * about Y. Shoot caches the body and registers both beams with the graphics container on its first
 * call. It then sets each beam's damage and runs the physics beam check. Update uses the shared
 * startup timer to grow, pulse or shrink the beams, place them on the body and set the sound
 * volume. Update clears the shooting flag at its end, so Shoot has to be called every frame to
 * keep startup rising. When Shoot stops, startup falls at twice the rate, and the beams hide once
 * it reaches zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Graphics;
using System;

namespace Raldevel.Weapons
{
    public class DualBeamWeapon : WeaponSystem
    {
        /// <summary>
        /// Last body passed to Shoot; Update positions the beams only once this has been set.
        /// </summary>
        CollisionBodyOnCoordinates cachebody;
        protected bool shooting;
        Beam[] beam = new Beam[2];

        /// <summary>
        /// Guards the one-time registration of both beams with the graphics container in Shoot.
        /// </summary>
        bool initialized = false;

        /// <summary>
        /// Charge time in zTime.F units. Below it the beams deal no damage and scale up from zero;
        /// above it they pulse at full size.
        /// </summary>
        public float BootTime = 0.3f;

        /// <summary>
        /// Charge timer, raised by zTime.F while shooting and lowered by twice that while idle,
        /// with a floor of 0.
        /// </summary>
        float startup;
        float beamScale = 2;
        public float BeamScale
        {
            get { return beamScale; }
            // Both beams get HalfWidth = 8 × scale, so 2.5 gives 20.
            set { beamScale = value;
                foreach(var item in beam)
                item.HalfWidth = 8 * beamScale;
            }
        }

        public DualBeamWeapon(float damagePerSecond, ContentManager content, Alignment alignment, string textureName,
            string soundName, IDamageable owner) : base(0, 0, 0, damagePerSecond, "", soundName, owner)
        {
            this.SoundVolume = 0;
            beam[0] = new Beam(new BeamModel(textureName, content));
            this.beam[0].Alignment = alignment;
            this.beam[0].DamageValue = this.Damage;
            this.beam[0].Owner = owner.Id;

            beam[1] = new Beam(new BeamModel(textureName, content));
            this.beam[1].Alignment = alignment;
            this.beam[1].DamageValue = this.Damage;
            this.beam[1].Owner = owner.Id;

            // Writes the field, not BeamScale, so HalfWidth is not set from it here; 2.1 only
            // scales the drawn width in Update.
            beamScale = 2.1f;
        }

        public override void LoadContent(string textureName)
        {
        }

        protected override bool Shoot(CollisionBodyOnCoordinates body)
        {
            this.cachebody = body;
            if (!initialized)
            {
                initialized = true;
                var grahicsContainer =
                    (IGraphicsContainerService) Z.Services.GetService(typeof(IGraphicsContainerService));
                foreach (var b in beam)
                {
                    grahicsContainer.AddObject(b);
                }
            }

                var physicsService = (IPhysicsService) Z.Services.GetService(typeof(IPhysicsService));
                foreach (var b in beam)
                {
                    if (startup >= BootTime)
                    {
                        // The multiplier falls with continuous hit time: 0 s gives 4× Damage, 0.05
                        // s gives 4 − 2 = 2×, and from 0.0875 s on the clamp holds it at 0.5×.
                        b.DamageValue = Damage *
                                        ZMath.KeepInsideBounds(4 - b.BeenHittingSomething * 40, 0.5f, 4);
                    }
                    else
                    {
                        // During charge-up the beams still run the beam check but deal nothing.
                        b.DamageValue = 0;
                    }

                    physicsService.BeamCheck(b);
                }

                shooting = true;
                BlasterLast = -0.0001f;
                return false;
        }

        public override void Update(ZGameTime zTime)
        {
            base.Update(zTime);

            if (!shooting)
            {
                // Caps a timer that ran past BootTime while firing, so the wind-down starts from
                // full charge.
                if (startup >= BootTime)
                {
                    startup = BootTime;
                }

                startup -= zTime.F * 2;

                if (startup < 0)
                {
                    foreach (var b in beam) b.Visible = false;
                    startup = 0;
                }

                var physicsService = (IPhysicsService) Z.Services.GetService(typeof(IPhysicsService));
                // Beam checks keep running while idle, with zero damage.
                foreach (var b in beam)
                {
                    b.DamageValue = 0;

                    physicsService.BeamCheck(b);
                }
            }
            else
            {
                startup += zTime.F;
            }


            {
            
                if (this.cachebody != null)
                {
                    for (var index = 0; index < this.beam.Length; index++)
                    {
                        var b = this.beam[index];
                        // Counts continuous hit time and resets it whenever the beam is not
                        // hitting; Shoot uses it for the damage falloff.
                        b.BeenHittingSomething += zTime.F;
                        if (!b.HittingSomething)
                        {
                            b.BeenHittingSomething = 0;
                        }

                        // Index 0 turns −90° and index 1 turns +90° about Y. The same rotation is
                        // applied to MountPosition, so the mount offset is mirrored for each beam.
                        var mul = Matrix.CreateRotationY((MathHelper.PiOver2) * (index * 2 - 1));
                        b.Position = cachebody.Position + Vector3.Transform(MountPosition, mul * cachebody.Orientation);
                        b.Orientation = mul * this.cachebody.OrientationYaw;
                        float val;
                        float length;
                        if (startup > BootTime)
                        {
                            // Triangle wave on the time past BootTime, with period 0.4. At 0.3
                            // past, 0.3 % 0.4 = 0.3 ≥ 0.2 gives 0.4 − 0.3 = 0.1, so val = 1.1; val
                            // stays within 1–1.2.
                            val = (startup - BootTime) % 0.4f < 0.2f
                                ? (startup - BootTime) % 0.4f
                                : 0.4f - ((startup - BootTime) % 0.4f);
                            val = 1 + val;
                            length = 1;
                        }
                        else
                        {
                            // While charging, width and length both ramp linearly from 0 to 1 with
                            // startup.
                            val = startup / BootTime;
                            length = startup / BootTime;
                        }

                        // Width maps val into 0.1–1.0 of beamScale, and beyond that while pulsing
                        // (1.1 gives 1.09 × beamScale). The middle factor reads EndPoint before it
                        // is moved below, so it uses last frame's end point.
                        b.SetScale((val * 0.9f + 0.1f) * this.beamScale,
                            Vector3.Distance(b.Position, b.EndPoint) / 1000 / 2.54f, length);
                        // The end point sits 1000 units along the beam's local −Z.
                        b.EndPoint = b.Position +
                                     Vector3.Transform(new Vector3(0, 0, -1000), b.Orientation);
                        b.Update(zTime);

                        if (startup > 0)
                        {
                            b.Visible = true;
                        }
                    }
                }

                // Volume follows the cube of charge: half charge gives 0.125, full charge gives 1.
                SoundVolume = ZMath.KeepInsideBounds((float) Math.Pow(startup / BootTime, 3), 0f, 1f);
                
                // Cleared every frame; only a fresh Shoot call sets it again.
                shooting = false;

            }
        }
        public override void Expired()
        {
            foreach (var b in beam)
                b.HasExpired = true;
        }
    }
}
