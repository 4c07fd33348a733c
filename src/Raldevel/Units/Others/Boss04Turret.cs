/*
 * Drives a hidden railgun hardpoint that follows its owner's position and orientation each frame.
 * Its fire is held back until the owner enables it and a wait time passes. The constructor moves
 * the normal railgun into tempGun and clears mainGun, so nothing fires at first. Update counts
 * enabled time and puts tempGun back once WaitTime is reached. AngryMode swaps in angryGun, which
 * each difficulty builds with a third of FireInterval. Killing the turret, or switching to angry
 * mode, expires the beam of a railgun that is currently mounted.
 */
namespace Raldevel.Units.Others
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using NFysics.Common;
    using DordeRel.Common;
    using DordeRel.Graphics;
    using System;
    using Raldevel;
    using Raldevel.Common;
    using Raldevel.Graphics;
    using Raldevel.Physics;
    using Raldevel.Units.EnemyShips;
    using Raldevel.Weapons;
    using Raldevel.Weapons.EnemyWeapons; 

    /// <summary>
    /// Derives from BossShip rather than BaseTurret, so it manages its own owner reference and
    /// placement.
    /// </summary>
    public class Boss04Turret : BossShip
    {
        int baseHealth = 45000;
        Vector3 mountPosition = new Vector3(0,-5,-50);

        /// <summary>
        /// Set by each difficulty method before its two railguns are built. Later changes do not
        /// reach weapons that already exist.
        /// </summary>
        public float FireInterval { get; set; }

        /// <summary>
        /// Compared against the enabled time gathered in timePassed; set by the owner.
        /// </summary>
        public float WaitTime { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Holds the normal railgun while mainGun is null. It becomes null after AngryMode, which
        /// stops both the Update restore and any second AngryMode call.
        /// </summary>
        private WeaponSystem tempGun;
        private WeaponSystem angryGun;

        private float timePassed = 0;

        string rocketModel = "beamwarning";
        string gunSound = "pulse";

        protected EnemyShip owner;

        public EnemyShip Owner { get { return this.owner; } }

        public Boss04Turret(
            ZModel model, 
            int difficulty, 
            int index, 
            ContentManager content,
            EnemyShip owner)
            : base(model, difficulty, content)
        {
            this.owner = owner;
            DontDropOnDead = true;
            this.showHp = false;
            // The target angle range spans a full circle (0 to 2π).
            this.CollisionBody = NFysics.BodyFactory.CreateTurretBodyWithTargetAngle(0, (float)Math.PI * 2);
            this.CollisionBody.Lock = NFysics.Common.BodyLocks.None;
            this.CollisionBody.CollisionType = NFysics.Common.CollisionTypes.YAlignedRigid;
            // A mass of 100,000,000.
            this.CollisionBody.Mass = 100f * 1000 * 1000;
            this.ExplodingHealth = 1000;
            
            this.CollisionBody.SetSpeeds(new SpeedData(0, 0, 0, 5));

            this.flashMultiplier = 100;
            this.Explosion = new MultiTargetExplosion(200, 200);
            this.outsideTimeAliveAfterBoxed = 500;

            this.ExplodingHealth = 0;

            // Hidden only until the first Update, which sets Visible back to true every frame.
            this.Visible = false;
            // Mirrors the hardpoint across x: index 0 gets +31.9, and every other index gets
            // -31.9.
            if (index == 0)
                this.CollisionBody.Position = new Vector3(31.9f, -15, 17);
            else
                this.CollisionBody.Position = new Vector3(-31.9f, -15, 17);

            this.mainGun.BulletAlignment = Alignment.HitPlayerOnly;

            // Moves the built weapon aside and, after the sound is hooked up, leaves mainGun null
            // so the turret cannot fire before Update restores it.
            this.tempGun = this.mainGun;
            if (this.mainGun.Sound != null)
            {
                this.Sounds.Add(new DordeRel.Audio.SoundConnector(DordeRel.Audio.SoundOccurence.Attack, this.mainGun.Sound, false, gunVolume));
            }

            this.mainGun = null;
            this.percentRewardInterval = 10;

            // Keeps the turret from colliding with the ship it is mounted on.
            this.CollisionBody.AddToIgnore(owner.Id);

            this.tempGun.BulletAlignment = Alignment.HitPlayerOnly;
            // angryGun is assigned only in the difficulty methods, so one of them must have run
            // before this line.
            this.angryGun.BulletAlignment = Alignment.HitPlayerOnly;
        }

        public override bool Update(ZGameTime zTime)
        {
            Visible = true;

            if (Enabled)
            {
                // Time adds up only while Enabled. With WaitTime 2, the gun comes back once 2
                // units of enabled time have passed, however long it was disabled.
                timePassed += zTime.F;

                // The mainGun null check makes this restore happen once. It also keeps the restore
                // from replacing angryGun when AngryMode ran first, because mainGun is no longer
                // null then.
                if (timePassed >= WaitTime && this.mainGun == null)
                {
                    mainGun = tempGun;
                    mainGun.BlasterLast = -1 ;
                }
            }

            // Placement is refreshed before the base update so that this frame works from the
            // owner's current pose.
            SetCoordinates();

            return base.Update(zTime);
        }

        protected virtual void SetCoordinates()
        {
            // Copies the owner's position and orientation as they are; no mount offset is added
            // here.
            CollisionBody.Coordinates.Update(
                owner.CollisionBody.Position,
                owner.CollisionBody.Orientation);
            this.CollisionBody.UpdatePosition();
        }

        public override NFysics.Collisions.CollisionSkin CreateCollisionSkin()
        {
            // A skin with no parts.
            return new NFysics.Collisions.CollisionSkin();
        }

        public override bool Killed
        {
            get
            {
                return base.Killed;
            }
            set
            {
                // Acts only on the change from alive to killed, so setting true twice expires the
                // beam once.
                if (value == true && this.Killed == false)
                {
                    Boss04Railgun railgun = this.mainGun as Boss04Railgun;
                    if (railgun != null)
                        railgun.beam.HasExpired = true;
                }
                base.Killed = value;
            }
        }

        /// <summary>
        /// Works before or after the normal gun is restored: if mainGun is still null, the railgun
        /// cast fails, the beam step is skipped and angryGun is mounted straight away.
        /// </summary>
        public void AngryMode()
        {
            if (this.tempGun == null)
                return;
            Boss04Railgun railgun = this.mainGun as Boss04Railgun;
            if (railgun != null)
                railgun.beam.HasExpired = true;
            tempGun = null;
            mainGun = angryGun;
            mainGun.BlasterLast = -1;
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // The angry railgun fires at a third of the interval: 4 becomes about 1.33 here,
            // Normal 3 becomes 1, Hard 2 becomes about 0.67 and Insane 1.5 becomes 0.5.
            FireInterval = 4;
            angryGun = new Boss04Railgun(0.8f, 1, FireInterval / 3, 30f, this, content, rocketModel, gunSound)
            {
                BulletCount = 1,
                NormalSpeed = new SpeedData(1500, 100800, 41000, 1),
                MountPosition = mountPosition,
                Types = SecondaryTypes.Railgun
            };

            // The normal railgun mirrors angryGun apart from using the full FireInterval; speed
            // rises 1500, 2000, 2500, 3000 across difficulties.
            return new Raldevel.Units.EnemyShips.DifficultyProperty(this.baseHealth,
               new Boss04Railgun(0.8f, 1, FireInterval, 30f, this, content, rocketModel, gunSound)
               {
                   BulletCount = 1,
                   NormalSpeed = new SpeedData(1500, 100800, 41000, 1),
                   MountPosition = mountPosition,
                   Types = SecondaryTypes.Railgun
               });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            FireInterval = 3;
            angryGun = new Boss04Railgun(0.6f, 1, FireInterval/3, 30f, this, content, rocketModel, gunSound)
            {
                BulletCount = 1,
                NormalSpeed = new SpeedData(2000, 100800, 41000, 1),
                MountPosition = mountPosition,
                Types = SecondaryTypes.Railgun
            };
            return new Raldevel.Units.EnemyShips.DifficultyProperty(this.baseHealth,
               new Boss04Railgun(0.6f, 1, FireInterval, 30f, this, content, rocketModel, gunSound)
               {
                   BulletCount = 1,
                   NormalSpeed = new SpeedData(2000, 100800, 41000, 1),
                   MountPosition = mountPosition,
                   Types = SecondaryTypes.Railgun
               });
        }
        protected override DifficultyProperty Hard(ContentManager content)
        {
            FireInterval = 2;
            angryGun = new Boss04Railgun(0.5f, 1, FireInterval / 3, 30f, this, content, rocketModel, gunSound)
            {
                BulletCount = 1,
                NormalSpeed = new SpeedData(2500, 100800, 41000, 1),
                MountPosition = mountPosition,
                Types = SecondaryTypes.Railgun
            };
            return new Raldevel.Units.EnemyShips.DifficultyProperty(this.baseHealth,
               new Boss04Railgun(0.5f, 1, FireInterval, 30f, this, content, rocketModel, gunSound)
               {
                   BulletCount = 1,
                   NormalSpeed = new SpeedData(2500, 100800,41000, 1),
                   MountPosition = mountPosition,
                   Types = SecondaryTypes.Railgun
               });
        }
        protected override DifficultyProperty Insane(ContentManager content)
        {
            FireInterval = 1.5f;
            angryGun = new Boss04Railgun(0.5f, 1, FireInterval/3, 30f, this, content, rocketModel, gunSound)
            {
                BulletCount = 1,
                NormalSpeed = new SpeedData(3000, 100800, 41000, 1),
                MountPosition = mountPosition,
                Types = SecondaryTypes.Railgun
            };
            return new Raldevel.Units.EnemyShips.DifficultyProperty(this.baseHealth,                 
               new Boss04Railgun(0.5f, 1, FireInterval, 30f, this, content, rocketModel, gunSound)
               {
                   BulletCount = 1,
                   NormalSpeed = new SpeedData(3000, 100800,41000, 1),
                   MountPosition = mountPosition,
                   Types = SecondaryTypes.Railgun
               });
        }
        
        /// <summary>
        /// Returns fresh BigRedBullet data on each call.
        /// </summary>
        protected static BulletData BulletData()
        {
            BulletData data = global::Raldevel.Weapons.BulletFactory.CreateData(BulletTypeEnum.BigRedBullet);

            return data;
        }
    }
}
