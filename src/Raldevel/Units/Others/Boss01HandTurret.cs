/*
 * Defines a chaingun turret on a boss that forwards all damage to its owner and recoils along its
 * axis when it fires. The constructor fixes its position and facing, turns firing off, makes its
 * bullets hit only the player and ignores the owner in collisions. Update detects a new shot when
 * the gun's BlasterLast falls below last frame's value and computes a short recoil curve.
 * SetCoordinates applies that curve as an offset from the owner's position until the owner is
 * killed.
 */
namespace Raldevel.Units.Others
{
    using System;
    using System.Collections.Generic;
    using DordeRel.Audio;
    using DordeRel.Common;
    using DordeRel.Graphics;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using NFysics;
    using NFysics.Collisions;
    using NFysics.Common;
    using Raldevel.Physics;
    using Raldevel.Weapons;
    using Raldevel.Units.EnemyShips;

    ///////////////////////////////////////////////////////////////////////////////////////////
    // Boss01HandTurret
    ///////////////////////////////////////////////////////////////////////////////////////////
    public class Boss01HandTurret : BaseTurret
    {
        //////////////////////////////////////
        // Constructor
        //////////////////////////////////////
        public Boss01HandTurret(ZModel model, int difficulty, ContentManager content, EnemyShip owner, Vector3 position, float angle) :
            base(model, difficulty, content, owner, angle, MathHelper.ToRadians(70))
        {
            this.DontDropOnDead = true;
            this.CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            this.Alignment = Alignment.Hostile;
            this.Sounds.Clear();
            this.Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, 0.32175f));
            this.CollisionBody.Position = position;
            this.CollisionBody.TurningSpeed = 0;
            this.CollisionBody.Mass = 100000000;
            this.CollisionBody.SetSpeeds(new SpeedData(0.000000001f, 0, 100000000f, 0, 2, 2));
            // The angle is normalized, converted to a yaw direction and applied at once. Together
            // with TurningSpeed 0, this keeps the facing fixed.
            NMath.NormalizeRotation(ref angle);
            this.CollisionBody.Direction = NMath.NormalVectorFromYawAngle(angle);
            this.CollisionBody.InstantTurn();
            this.Shooting = false;
            this.mainGun.BulletAlignment = Alignment.HitPlayerOnly;
            this.CollisionBody.Owner = owner.Id;
            this.CollisionBody.AddToIgnore(owner.Id);
        }


        public override CollisionSkin CreateCollisionSkin()
        {
            // The box runs from z = 50 to z = -110, so its front end matches the -110 gun mount.
            return new CollisionSkin(new YawAlignedCuboid(Vector3.Backward * 50, Vector3.Forward * 110, 90, 90));
        }


        /// <summary>
        /// This property always reads true, whatever was stored, while the setter still passes the
        /// value to the base.
        /// </summary>
        public override bool InsideBox
        {
            get
            {
                return true;
            }

            set
            {
                base.InsideBox = value;
            }
        }


        /// <summary>
        /// Damage goes to the owner instead of this turret, so hits on the hand wear down the boss.
        /// </summary>
        public override void InflictDamage(float damageValue, Vector3 contactPosition)
        {
            this.ownerShip.InflictDamage(damageValue, contactPosition);
        }


        public override bool Update(ZGameTime zTime)
        {
            // A shot counts when BlasterLast is negative, the turret is shooting and the value
            // dropped since last frame. The current total time then becomes the start of the
            // recoil.
            if (this.mainGun.BlasterLast < 0 && this.Shooting && this.lastBlasterLast > this.mainGun.BlasterLast)
            {
                this.BlasterLastTime = zTime.TotalF;
            }
            this.lastBlasterLast = this.mainGun.BlasterLast;
            // Recoil curve: in the first 0.05 the push goes from 0 to -1, in the next 0.1 it
            // returns to 0, and afterwards it stays 0. For example, 0.1 after a shot gives
            // SinLerp(-1, 0, 0.5).
            if (zTime.TotalF - BlasterLastTime < 0.05f)
            {
                BlasterPushValue = ZMath.SinLerp(0, -1, (zTime.TotalF - BlasterLastTime) / 0.05f);
            }
            else if (zTime.TotalF - BlasterLastTime < 0.15f)
            {
                BlasterPushValue = ZMath.SinLerp(-1, 0, (zTime.TotalF - BlasterLastTime - 0.05f) / 0.1f);
            }
            else
                BlasterPushValue = 0;

            return base.Update(zTime);
        }

        protected override void SetCoordinates()
        {
            // Once the owner is killed, the plain base sync is used and the recoil offset no
            // longer applies.
            if (this.Owner.Killed == true)
            {
                base.SetCoordinates();
            }
            else
            {
                Vector3 position = this.ownerShip.CollisionBody.Position;
                // A push of -1 gives a local offset of (0, 0, 10), toward +Z and away from the
                // -110 gun mount.
                position += Vector3.Transform(new Vector3(0, 0, -BlasterPushValue * 10), CollisionBody.Orientation);
                this.CollisionBody.Coordinates.Update(position, this.ownerShip.CollisionBody.Orientation);
                this.CollisionBody.UpdatePosition();
            }
        }

        /// <summary>
        /// The difficulties differ only in the pattern level read from the file, from 1 to 4. Each
        /// builds a chaingun weapon at the -110 mount.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(this.baseHealth,
                new PatternWeapon(content, gunSound, this, BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
                CreateBulletData()) { MountPosition = this.mountPosition });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(this.baseHealth,
                new PatternWeapon(content, gunSound, this, BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
                CreateBulletData()) { MountPosition = this.mountPosition });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(this.baseHealth,
                new PatternWeapon(content, gunSound, this, BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
                CreateBulletData()) { MountPosition = this.mountPosition });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(this.baseHealth,
                new PatternWeapon(content, gunSound, this, BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                CreateBulletData()) { MountPosition = this.mountPosition });
        }

        /// <summary>
        /// A new list is built on each call, holding the one chaingun bullet type.
        /// </summary>
        protected static List<BulletData> CreateBulletData()
        {
            List<BulletData> bullet = new List<BulletData>();
            bullet.Add(BulletFactory.CreateData(BulletTypeEnum.ChaingunBullet));
            return bullet;
        }

        private const string patternFileName = "boss01handpattern";
        /// <summary>
        /// BlasterLast from the previous frame, compared in Update to detect a new shot.
        /// </summary>
        private float lastBlasterLast;

        /// <summary>
        /// BlasterLastTime is the total time of the last detected shot, and BlasterPushValue is the
        /// recoil amount in the range -1 to 0 that SetCoordinates reads.
        /// </summary>
        private float BlasterLastTime;
        private float BlasterPushValue;

        private Vector3 mountPosition = new Vector3(0, 0, -110);
        private string gunSound = "chain";
        /// <summary>
        /// Instance fields that the difficulty methods read when building the weapon and health.
        /// </summary>
        private int baseHealth = 100000;
    }
}
