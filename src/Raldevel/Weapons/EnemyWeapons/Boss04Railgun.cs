/*
 * Adds a visual beam to a secondary weapon used by a boss. The beam is registered with the
 * graphics container on the first Shoot, and the firing itself goes through the inherited Shoot.
 * Update places the beam at the mount on the cached body's yaw and sizes it from WaveMath over the
 * negated BlasterLast. The beam is shown only while that size is positive. Passing "railgun" as
 * the texture name makes the SecondaryWeapon constructor build its particle system instead of
 * loading a rocket model.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Graphics;

namespace Raldevel.Weapons.EnemyWeapons
{
    public class Boss04Railgun : SecondaryWeapon
    {
        CollisionBodyOnCoordinates cachebody;
        protected bool shooting;
        protected bool initialized;
        public Beam beam;
        float beamScale = 1.25f;

        public Boss04Railgun(float burstShotInterval, int burstShots, float burstInterval, float damage,
            IDamageable owner, ContentManager content, string textureName, string soundName) : base(burstShotInterval,
            burstShots, burstInterval, damage, owner, content, "railgun", soundName,1)
        {
            beam = new Beam(new BeamModel(textureName, content));
            this.beam.HalfWidth = 8f;
            this.beam.Alignment = Alignment.HitPlayerOnly;
            this.beam.DamageValue = this.Damage;
            this.beam.Owner = owner.Id;
            this.beam.DrawOrder = DrawOrdering.TransparentWorld;
        }

        public override bool Shoot(ZGameTime zTime, CollisionBodyOnCoordinates body)
        {
            this.cachebody = body;
            if (!initialized)
            {
                initialized = true;
                var grahicsContainer =
                    (IGraphicsContainerService) Z.Services.GetService(typeof(IGraphicsContainerService));
                grahicsContainer.AddObject(this.beam);
            }

            return base.Shoot(zTime, body);
        }

        public override void Expired()
        {
            this.beam.HasExpired = true;
            base.Expired();
        }


        public override void Update(ZGameTime zTime)
        {
            base.Update(zTime);

            if (this.cachebody != null)
            {
                this.beam.Orientation = this.cachebody.OrientationYaw;
                beam.Position = cachebody.Position + Vector3.Transform(MountPosition, this.beam.Orientation);

                // Beam width and length follow one bump over the first half of burstShotInterval;
                // outside that window the size is 0 and the beam is hidden.
                var  beamSize = WaveMath((-BlasterLast), burstShotInterval);
                float val = beamSize;
                    // The middle factor uses last frame's EndPoint, because EndPoint is only moved
                    // on the next line.
                    beam.SetScale(beamSize*beamScale, Vector3.Distance(beam.Position, this.beam.EndPoint) / 1000 / 2.54f, val);
                    beam.EndPoint = beam.Position +
                                    Vector3.Transform(new Vector3(0, 0, -1000), this.beam.Orientation);
                this.beam.Update(zTime);

                if (beamSize > 0f)
                    beam.Visible = true;
                else
                    beam.Visible = false;
            }
        }

        /// <summary>
        /// Returns zero at untilFire 0, at interval/2 and outside that window. With p = 1 −
        /// untilFire/(interval/2) it returns 6.7·p(1−p)², which peaks at p = 1/3 with 6.7 × 4/27 ≈
        /// 0.99. Example: interval 0.6 and untilFire 0.2 give pos 2/3 and p 1/3, so the result is
        /// ≈0.99.
        /// </summary>
        static float WaveMath(float untilFire, float interval)
        {
            var pos = (untilFire / (interval/2));
            if (pos > 1 || pos < 0) return 0;
            pos = 1 - pos;
            return pos * (pos - 1) * (pos - 1) * 6.7f;
        }
    }
}
