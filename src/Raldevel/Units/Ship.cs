using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using NFysics;
using NFysics.Collisions;
using Raldevel.Common;
using Raldevel.Graphics;
using Raldevel.Level;
using Raldevel.Physics;
using Raldevel.Weapons;

namespace Raldevel.Units
{
    /// <summary>
    /// Base of every ship: a drawable, damageable and explodable unit with a weapon and a life cycle
    /// NotLoaded, Normal, Smoking, Exploding, Expired.
    /// </summary>
    public abstract class Ship : DrawableAudioObject, IDamageable, IExplodable
    {
        /// <summary>
        /// The weapon the ship fires with Shoot.
        /// </summary>
        public WeaponSystem mainGun;

        protected float hitPoints;
        protected ShipState state = ShipState.NotLoaded;
        protected List<BasicThruster> thrusters = new List<BasicThruster>();
        protected Vector3 shipShape = new Vector3(0.5f);

        protected internal float flash;
        protected float flashDuration = 0.2f;
        protected float flashMultiplier = 100f;
        protected float smokedFor;
        protected float smokingTime = 1.5f;
        protected float smokeParticleInterval = 0.02f;
        protected bool hideAfterExplosion = true;
        protected bool killRegistered;

        private float maxHitPoints;
        private float smokeLast;
        private Vector3 breakPosition;

        /// <summary>
        /// Raised with KillStoryEvent when the ship is killed, and with ExpiredStoryEvent when it expires.
        /// </summary>
        public event StoryEventHandler ShipKilled;

        protected Ship(ZModel model)
            : base(model)
        {
        }

        #region Properties

        /// <summary>
        /// The collision body, also seen as the ship's body.
        /// </summary>
        public CollisionBodyOnCoordinates Body
        {
            get { return CollisionBody; }
        }

        public ZModel Model
        {
            get { return model; }
            set { model = value; }
        }

        public virtual bool BeenInsideBox { get; set; }

        public bool Shooting { get; set; }

        public bool Crashed { get; set; }

        /// <summary>
        /// A killed ship that does not drop stays in place and stops its children.
        /// </summary>
        public bool DontDropOnDead { get; set; }

        /// <summary>
        /// Damage the wreck takes after death before it explodes.
        /// </summary>
        public float ExplodingHealth { get; set; }

        public MultiTargetExplosion Explosion { get; set; }

        public StoryElement KillStoryEvent { get; set; }

        public StoryElement ExpiredStoryEvent { get; set; }

        public virtual string MovePattern { get; set; }

        public float MovementAngle { get; set; }

        public Vector3 MoveDirection
        {
            get { return CollisionBody.Direction; }
            set { CollisionBody.Direction = value; }
        }

        /// <summary>
        /// Projectile speed of the main gun, used for predictive aiming.
        /// </summary>
        public float HomingSpeed
        {
            get { return mainGun != null ? mainGun.ProjectileSpeed : 0; }
        }

        /// <summary>
        /// Sum of the hit offsets weighted by damage.
        /// </summary>
        public Vector3 BreakPosition
        {
            get { return breakPosition; }
        }

        /// <summary>
        /// A ship has expired in the Expired state; clearing it makes the ship load again.
        /// </summary>
        public override bool HasExpired
        {
            get { return state == ShipState.Expired; }
            set
            {
                if (value)
                    state = ShipState.Expired;
                else if (state == ShipState.Expired)
                    state = ShipState.NotLoaded;
            }
        }

        public ShipState State
        {
            get { return state; }
            set { state = value; }
        }

        public float MaxHitPoints
        {
            get { return maxHitPoints; }
            set
            {
                if (hitPoints <= 0 || hitPoints >= maxHitPoints)
                    hitPoints = value;
                maxHitPoints = value;
            }
        }

        public virtual float HitPoints
        {
            get { return hitPoints; }
            set
            {
                hitPoints = value;
                if (value <= 0 && !Killed)
                    Killed = true;
            }
        }

        public virtual bool Killed
        {
            get { return state >= ShipState.Smoking; }
            set
            {
                if (!value || Killed)
                    return;

                if (!killRegistered)
                {
                    killRegistered = true;
                    if (KillStoryEvent != null)
                        OnRegisterKill(new StoryEventArgs(KillStoryEvent));
                }
                Play2DSound(SoundOccurence.Died);
                smokedFor = 0;
                state = ShipState.Smoking;
                ExplodingHealth += System.Math.Min(hitPoints, 0);
                if (ExplodingHealth <= 0 || smokingTime <= 0)
                    StartExplosion();
            }
        }

        #endregion

        #region Methods

        public virtual CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(Vector3.Zero, CollisionBody.Radius));
        }

        /// <summary>
        /// Registers the ship's children (turrets) to the unit engine. Ships without children have nothing to add.
        /// </summary>
        public virtual void AddChildrenToSystems(IUnitEngineService unitService)
        {
        }

        public virtual void Shoot(ZGameTime zTime)
        {
            if (!Killed && Shooting && mainGun != null && mainGun.Shoot(zTime, CollisionBody))
                Play2DSound(SoundOccurence.Attack);
        }

        public virtual void InflictDamage(float damageValue, Vector3 contactPosition)
        {
            if (state >= ShipState.Exploding)
                return;

            breakPosition += (contactPosition - CollisionBody.Position) * damageValue;
            if (damageValue > 0)
                flash = flashDuration;

            if (Killed)
            {
                ExplodingHealth -= damageValue;
                if (ExplodingHealth <= 0)
                    StartExplosion();
            }
            else
                HitPoints -= damageValue;
        }

        public virtual void OnRegisterKill(StoryEventArgs e)
        {
            if (ShipKilled != null)
                ShipKilled(this, e);
        }

        public override bool Update(ZGameTime zTime)
        {
            switch (state)
            {
                case ShipState.NotLoaded:
                    state = ShipState.Normal;
                    break;
                case ShipState.Normal:
                    HealthEffects(zTime);
                    foreach (BasicThruster thruster in thrusters)
                        thruster.GenerateEngineParticles(zTime, CollisionBody);
                    break;
                case ShipState.Smoking:
                case ShipState.Flaming:
                    smokedFor += zTime.F;
                    CreateBigSmoke(zTime);
                    CreateFlames(zTime);
                    if (smokedFor >= smokingTime)
                        StartExplosion();
                    break;
                case ShipState.Exploding:
                    Explode(zTime);
                    break;
            }

            if (mainGun != null)
                mainGun.Update(zTime);
            SetFlash(zTime);

            if (InsideBox)
            {
                BeenInsideBox = true;
                outsideTime = 0;
            }
            else if (state != ShipState.Expired)
            {
                outsideTime += zTime.F;
                if (outsideTime > (BeenInsideBox ? outsideTimeAliveAfterBoxed : outsideTimeAlive))
                    Expired();
            }
            return !HasExpired;
        }

        /// <summary>
        /// Starts the explosion: the ship stops, its body becomes a growing virtual sphere.
        /// </summary>
        protected virtual void StartExplosion()
        {
            if (state >= ShipState.Exploding)
                return;

            state = ShipState.Exploding;
            Play2DSound(SoundOccurence.Explode);
            CollisionBody.SpeedVector = Vector3.Zero;
            CollisionBody.CollisionType = NFysics.Common.CollisionTypes.Virtual;
        }

        protected virtual void Explode(ZGameTime zTime)
        {
            if (Explosion == null)
            {
                Expired();
                return;
            }

            bool hasExpired;
            if (!Explosion.UpdateExplosion(zTime, this, out hasExpired) && hideAfterExplosion)
                Visible = false;
            if (hasExpired)
                Expired();
        }

        /// <summary>
        /// Ends the ship: stops its weapon and raises the expiry story event.
        /// </summary>
        protected virtual void Expired()
        {
            if (state == ShipState.Expired)
                return;

            HasExpired = true;
            if (mainGun != null)
                mainGun.Expired();
            if (ExpiredStoryEvent != null && ShipKilled != null)
                ShipKilled(this, new StoryEventArgs(ExpiredStoryEvent));
        }

        protected virtual void SetFlash(ZGameTime zTime)
        {
            flash = System.Math.Max(flash - zTime.F, 0);
            if (model != null)
                model.FlashStrength = flash / flashDuration;
        }

        /// <summary>
        /// Smoke from a damaged ship.
        /// </summary>
        protected virtual void HealthEffects(ZGameTime zTime)
        {
            if (hitPoints / maxHitPoints < 0.5f)
                CreateSmoke(zTime);
        }

        protected void CreateSmoke(ZGameTime zTime)
        {
            CreateParticles(zTime, SpecialParticleType.Smoke);
        }

        protected void CreateBigSmoke(ZGameTime zTime)
        {
            CreateParticles(zTime, SpecialParticleType.BigSmoke);
        }

        protected void CreateFlames(ZGameTime zTime)
        {
            CreateParticles(zTime, SpecialParticleType.BigFire);
        }

        private void CreateParticles(ZGameTime zTime, SpecialParticleType type)
        {
            smokeLast += zTime.F;
            float radius = CollisionBody.CollisionSkin != null ? CollisionBody.CollisionSkin.Radius : 0;
            while (smokeLast >= smokeParticleInterval)
            {
                Vector3 offset = ZRnd.G.NextNormalVector() * shipShape * radius;
                StupidLinker.ParticleService.AddSpecialParticle(type, CollisionBody.Position + offset,
                    StupidLinker.LevelService.CurrentProgressSpeed + offset);
                smokeLast -= smokeParticleInterval;
            }
        }

        #endregion
    }
}
