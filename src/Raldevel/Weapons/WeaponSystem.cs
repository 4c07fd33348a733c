using System.IO;
using Microsoft.Xna.Framework;
using NFysics;
using NFysics.Common;
using DordeRel.Common;

namespace Raldevel.Weapons
{
    /// <summary>
    /// Base of every weapon: fires bursts of shots while BlasterLast is not negative.
    /// BlasterLast grows by the frame time times ReloadHaste.
    /// </summary>
    public abstract class WeaponSystem
    {
        protected int texture;
        protected Vector2 offset;
        protected int owner;
        protected int bulletCount = 1;
        protected int burstIndex;
        protected float burstShotInterval;
        protected int burstShots;
        protected float burstInterval;
        protected string ammoFolder = "ammo" + Path.DirectorySeparatorChar;

        /// <summary>
        /// Time gathered towards the next shot; a shot is due while it is not negative.
        /// </summary>
        public float BlasterLast;

        /// <summary>
        /// Firing speed multiplier.
        /// </summary>
        public float ReloadHaste = 1f;

        public Alignment BulletAlignment;
        public FiringMode FiringMode;
        public SpeedData NormalSpeed = new SpeedData(1850, 3000, 1500, 1f);
        public Vector3 MountPosition;
        public string Sound;
        public float SoundVolume = 1f;
        public bool LoopSound;
        public float Damage;
        public Color Color = Color.White;

        /// <summary>
        /// True while the owner holds the trigger this frame.
        /// </summary>
        public bool CurrentlyShooting;

        /// <summary>
        /// Set when the weapon should fire on its own (the retribution gun).
        /// </summary>
        public bool Firing;

        /// <param name="burstShotInterval">Time between the shots of a burst</param>
        /// <param name="burstShots">Shots in a burst</param>
        /// <param name="burstInterval">Time between bursts</param>
        /// <param name="damage">Damage of a shot</param>
        /// <param name="textureName">Bullet texture</param>
        /// <param name="soundName">Firing sound</param>
        /// <param name="owner">Owner of the bullets, may be null</param>
        protected WeaponSystem(float burstShotInterval, int burstShots, float burstInterval, float damage,
            string textureName, string soundName, IDamageable owner)
        {
            this.burstShotInterval = burstShotInterval;
            this.burstShots = burstShots;
            this.burstInterval = burstInterval;
            Damage = damage;
            Sound = soundName;
            this.owner = owner != null ? owner.Id : -1;
            SetAlignment(owner);
            LoadContent(textureName);
        }

        public int Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        /// <summary>
        /// Shots in a burst.
        /// </summary>
        public int BurstShots
        {
            get { return burstShots; }
            set { burstShots = value; }
        }

        public int BulletCount
        {
            get { return bulletCount; }
            set { bulletCount = value; }
        }

        /// <summary>
        /// Speed of the projectiles, used for predictive aiming.
        /// </summary>
        public virtual float ProjectileSpeed
        {
            get { return NormalSpeed.MaxSpeed; }
        }

        /// <summary>
        /// True while the weapon waits for its next shot.
        /// </summary>
        public virtual bool Reloading
        {
            get { return BlasterLast < 0; }
        }

        /// <summary>
        /// Fires every shot that is due. Returns true when a shot was fired.
        /// </summary>
        public virtual bool Shoot(ZGameTime zTime, CollisionBodyOnCoordinates body)
        {
            CurrentlyShooting = true;
            bool shot = false;
            while (BlasterLast >= 0)
            {
                if (!Shoot(body))
                    break;
                shot = true;
                burstIndex++;
                if (burstIndex >= burstShots)
                {
                    burstIndex = 0;
                    BlasterLast -= burstInterval;
                }
                else
                    BlasterLast -= burstShotInterval;
            }
            return shot;
        }

        protected abstract bool Shoot(CollisionBodyOnCoordinates body);

        public abstract void LoadContent(string textureName);

        /// <summary>
        /// Gathers time towards the next shot until one is due; a weapon that is not fired waits ready
        /// without saving shots.
        /// </summary>
        public virtual void Update(ZGameTime zTime)
        {
            if (BlasterLast < 0)
                BlasterLast += zTime.F * ReloadHaste;
            CurrentlyShooting = false;
        }

        /// <summary>
        /// Called when the owner is gone.
        /// </summary>
        public virtual void Expired()
        {
        }

        /// <summary>
        /// Bullets of enemies are neutral, the others take the owner's side.
        /// </summary>
        public virtual void SetAlignment(IDamageable damageable)
        {
            if (damageable == null)
                BulletAlignment = Alignment.InvulnerableFriendly;
            else if (damageable.Alignment == Alignment.Hostile || damageable.Alignment == Alignment.Solid)
                BulletAlignment = Alignment.Neutral;
            else
                BulletAlignment = damageable.Alignment;
        }
    }
}
