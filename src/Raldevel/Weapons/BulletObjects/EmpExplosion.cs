/*
 * Models a short-lived spherical blast that sits still at a given position and expires once its
 * accumulated lifetime passes Duration. While alive and NoEffect is false, each Update sprays
 * additive violet particles across its radius at a fixed rate, handed to the shared particle
 * service. Draw is empty, so the blast is seen only through those particles. It reports a flat
 * damage value to every target and ignores incoming damage.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Raldevel.Common;
using Raldevel.Units;

namespace Raldevel.Weapons.BulletObjects
{
    public class EmpExplosion : DrawableAudioObject, IDamageable, IDamaging, IZUpdateableExpiring
    {
        /// <summary>
        /// Seconds between flame particles, giving 750 particles per second of game time.
        /// </summary>
        private const float flameParticleInterval = 1 / 750f;
        private float timeSpent;
        private float flameLast;
        private readonly float radius;
        private readonly int texture;
        private readonly Vector2 offset;
        public bool NoEffect;
        public float Duration = 0.25f;
        
        private bool hasExpired = false;
        /// <summary>
        /// The setter discards every assignment, so the constructor's write has no effect and only
        /// Update can flag expiry.
        /// </summary>
        public override bool HasExpired
        {
            get { return hasExpired; }
            set { }
        }

        public EmpExplosion(ZModel model, Vector3 position, float radius, int texture, Vector2 offset)
            : base(model)
        {
            this.radius = radius;
            this.texture = texture;
            this.offset = offset;
            // The collision sphere is centred on the body origin and uses the same radius as the
            // particle spread.
            CollisionBody = BodyFactory.CreateBody(BodyType.Simple, false, new CollisionSkin(new Sphere(Vector3.Zero, this.radius)));
            CollisionBody.CollisionType = CollisionTypes.Virtual;
            CollisionBody.Mass = 1.0f;
            CollisionBody.SetSpeeds(0, 0, 0);
            CollisionBody.Position = position;
            MaxHitPoints = 1f;
            HitPoints = 1f;
            Killed = false;
            Alignment = Alignment.Player;
            HasExpired = false;
            DamageValue = 20f;
            timeSpent = 0f;
            DrawOrder = DrawOrdering.TransparentEffect;
        }

        public override bool Update(ZGameTime zTime)
        {
            timeSpent += zTime.F;
            // The check is strictly greater, so with the default 0.25 the blast lasts until
            // accumulated time exceeds 0.25 seconds.
            if (timeSpent > Duration) hasExpired = true;

            if (!NoEffect)
            {
                flameLast += zTime.F;
                // Leftover time carries between frames: a 1/60 s frame runs the loop 13 times and
                // leaves about -0.00067 s owed to the next frame.
                while (flameLast > 0f)
                {
                    // Particles are placed at the centre plus a random vector scaled by radius
                    // minus 30; a radius below 30 flips that scale negative.
                    ParticleDownScaling ps = new ParticleDownScaling(.2f, this.CollisionBody.Position + ZRnd.G.NextNormalVector() * (radius - 30), Vector3.Zero, texture, .23f, 0f, new Vector2(.4f), Color.White, Color.DarkViolet, offset)
                    {
                        ParticleType = ParticleType.Additive,
                        Rotation = ZRnd.G.NextAngle()
                    };
                    StupidLinker.ParticleService.AddParticle(ps);
                    flameLast -= flameParticleInterval;
                }
            }

            return base.Update(zTime);
        }

        public override void Draw(GameTime gameTime, Camera cam)
        {
        }

        /// <summary>
        /// Incoming damage is ignored, so HitPoints stay at 1.
        /// </summary>
        public void InflictDamage(float damageValue, Vector3 contactPosition)
        {
        }

        public override DrawOrdering DrawOrder { get; set; }
        public bool Crashed { get; set; }
        public float MaxHitPoints { get; set; }
        public float HitPoints { get; set; }
        public bool Killed { get; set; }
        public float PushbackMultiplier { get; set; }
        public int Owner { get; set; }
        public float DamageValue { get; set; }
        /// <summary>
        /// Every target gets the same DamageValue, 20 unless changed after construction.
        /// </summary>
        public float DamagingThis(IDamageable damageable)
        {
            return DamageValue;
        }
    }
}
