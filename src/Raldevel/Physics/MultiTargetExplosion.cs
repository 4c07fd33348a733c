using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Raldevel.Common;
using Raldevel.Graphics;
using Raldevel.Sounds;
using Raldevel.Weapons;

namespace Raldevel.Physics
{
    /// <summary>
    /// An explosion that grows around its owner's body and damages each target it touches once.
    /// </summary>
    public class MultiTargetExplosion
    {
        private const float growTime = 0.3f;
        private const float hideTime = 0.1f;
        private const float lifeTime = 0.5f;
        private const float bossRadius = 250f;

        private readonly List<IDamageable> damagedTargets = new List<IDamageable>();
        private float radius;
        private float timeUsed;
        private bool started;

        public ExplosionType ExplosionType { get; set; }

        /// <summary>
        /// Damage dealt to each target.
        /// </summary>
        public float ExplosionMaxDamage { get; set; }

        /// <summary>
        /// False once the explosion has run its course.
        /// </summary>
        public bool IsAlive
        {
            get { return timeUsed < lifeTime; }
        }

        public MultiTargetExplosion(float radius, float maxDamage)
        {
            Restart(radius, maxDamage);
        }

        public void Restart(float radius, float maxDamage)
        {
            this.radius = radius;
            ExplosionMaxDamage = maxDamage;
            ExplosionType = ExplosionType.Normal;
            timeUsed = 0;
            started = false;
            damagedTargets.Clear();
        }

        /// <summary>
        /// Grows the explosion on the owner's body. Returns false once the owner should be hidden.
        /// </summary>
        public bool UpdateExplosion(ZGameTime zTime, object owner, out bool hasExpired)
        {
            CollisionBodyOnCoordinates body = (owner as ICollBody).CollisionBody;
            if (!started)
            {
                started = true;
                body.CollisionType = CollisionTypes.Virtual;
                if (body.CollisionSkin == null || body.CollisionSkin.SkinParts.Count != 1 || !(body.CollisionSkin.SkinParts[0] is Sphere))
                    body.CollisionSkin = new CollisionSkin(new Sphere(Vector3.Zero, 1));
                CreateParticles(body.Position);
                PlaySound(owner);
            }

            timeUsed += zTime.F;
            Sphere sphere = (Sphere)body.CollisionSkin.SkinParts[0];
            sphere.Center = Vector3.Zero;
            sphere.Radius = Math.Max(radius * Math.Min(timeUsed / growTime, 1), 1);

            hasExpired = !IsAlive;
            return timeUsed < hideTime;
        }

        /// <summary>
        /// Damages the target, once per explosion. Returns the damage dealt.
        /// </summary>
        public float DamagingThis(IDamageable target, IExplodable source)
        {
            if (damagedTargets.Contains(target))
                return 0;

            damagedTargets.Add(target);
            target.InflictDamage(ExplosionMaxDamage, source.CollisionBody.Position);
            return ExplosionMaxDamage;
        }

        private void CreateParticles(Vector3 position)
        {
            int count = (int)Math.Min(radius / 5 + 3, 60);
            for (int i = 0; i < count; i++)
            {
                Vector3 direction = ZRnd.G.NextNormalVector();
                StupidLinker.ParticleService.AddSpecialParticle(SpecialParticleType.Explosion,
                    position + direction * radius * ZRnd.G.NextFloat() / 2, direction * radius);
                if (ExplosionType != ExplosionType.NoSmoke && i % 3 == 0)
                    StupidLinker.ParticleService.AddSpecialParticle(SpecialParticleType.BigSmoke, position, direction * radius / 2);
                if (ExplosionType == ExplosionType.Boss)
                    StupidLinker.ParticleService.AddSpecialParticle(SpecialParticleType.BigFire, position, direction * radius * 2);
            }
        }

        private void PlaySound(object owner)
        {
            if (ExplosionType == ExplosionType.NoSmoke)
                return;

            var explosionSounds = (IExplosionSoundService)Z.Services.GetService(typeof(IExplosionSoundService));
            float intensity = radius / bossRadius;
            float volume;
            int sound;
            if (owner is Raldevel.Player.PlayerShip)
                sound = explosionSounds.GetSoundPlayer(intensity, out volume);
            else if (ExplosionType == ExplosionType.Boss)
                sound = explosionSounds.GetSoundBoss(intensity, out volume);
            else
                sound = explosionSounds.GetSound(intensity, 1f, out volume);
            StupidLinker.SoundService.PlaySound(sound, volume);
        }
    }
}
