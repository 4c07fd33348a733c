/*
 * A hostile ship that rides on an owner ship until Release is called, then flies off alone and
 * fires bullet patterns. While attached, Update copies the owner's flash, death, smoking, expiry,
 * visibility and shooting state every frame and snaps the body to the owner's frame, and
 * InflictDamage forwards every hit to the owner. Release switches the body to free movement, picks
 * the weapon's pattern by index and starts a timer that turns shooting on once it passes 1. The
 * constructor reads the owner as a FinalBossCoreArmor with at least two hand turrets, so any other
 * owner type fails there.
 */
using System;
using System.Collections.Generic;
using DordeRel.Graphics;
using Microsoft.Xna.Framework.Content;
using Raldevel.Units.EnemyShips;
using NFysics;
using NFysics.Common;
using DordeRel.Audio;
using Raldevel.Weapons;
using NFysics.Collisions;
using Raldevel.Physics;
using DordeRel.Common;
using Microsoft.Xna.Framework;

namespace Raldevel.Units.Others
{
    public class FinalBossCanister : EnemyShip
    {
        /// <summary>
        /// Sound name handed to each difficulty's PatternWeapon; the constructor then replaces the
        /// ship's sound list with a single attack sound taken from that gun.
        /// </summary>
        private const string soundName = "weakshot";
        /// <summary>
        /// Pattern asset read through BulletPatternFactory.ReadPatterns, with set 1 for Easy up to
        /// 4 for Insane.
        /// </summary>
        private const string patternFileName = "finalbosscanisterpatterns";

        private Vector3 mountPosition = new Vector3(0, 0, 0);

        /// <summary>
        /// Same health at every difficulty; it only matters after Release, because attached hits
        /// are passed to the owner instead.
        /// </summary>
        private int baseHealth = 7000;

        /// <summary>
        /// Sum of zTime.F taken only after Release; it is never reset, so shooting stays on once it
        /// exceeds 1.
        /// </summary>
        private float releaseTime;

        protected EnemyShip owner;
        public EnemyShip Owner { get { return owner; } }

        /// <summary>
        /// True from construction until Release; it decides in Update and InflictDamage whether the
        /// canister follows the owner or acts on its own.
        /// </summary>
        private bool attached = true;

        public FinalBossCanister(ZModel model, int difficulty,
            ContentManager content, EnemyShip owner, Vector3 position)
            : base(model, difficulty, content)
        {
            // An advanced body is required because Release casts CollisionBody to
            // CollisionBodyAdvanced to call MoveTo, RotateToAngle and the roll methods.
            CollisionBody = BodyFactory.CreateBody(BodyType.AdvancedBody, false, 0.4f);
            Alignment = DordeRel.Common.Alignment.Hostile;
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;

            Sounds.Clear();
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, 0.32175002f));

            CollisionBody.Position = position;
            CollisionBody.TurningSpeed = 0;
            // Huge mass and almost zero speeds keep the attached canister from being pushed or
            // steered; Release replaces these speeds.
            CollisionBody.Mass = 19999;
            CollisionBody.SetSpeeds(new SpeedData(0.000000001f, 0, 99999999, 0, 2, 2));
            Explosion = new MultiTargetExplosion(75, 75);

            CollisionBody.Direction = Vector3.Forward;
            CollisionBody.InstantTurn();

            this.owner = owner;
            Shooting = false;

            // Bullets and contacts are credited to the boss, and the boss plus its first two hand
            // turrets are ignored so the canister does not collide with its own carrier; the
            // as-cast yields null and throws if the owner is not a FinalBossCoreArmor.
            CollisionBody.Owner = owner.Id;
            CollisionBody.AddToIgnore(owner.Id);
            CollisionBody.AddToIgnore((owner as FinalBossCoreArmor).HandTurrets[0].Ship.Id);
            CollisionBody.AddToIgnore((owner as FinalBossCoreArmor).HandTurrets[1].Ship.Id);
            Alignment = DordeRel.Common.Alignment.Hostile;

            // Damn, player never sees me...
            outsideTimeAliveAfterBoxed = 3000000;
            outsideTimeAlive = 30000000;

            // Stays hidden until the first attached Update copies the owner's Visible flag.
            Visible = false;


            (mainGun as PatternWeapon).ImprovedSpawn = true;

            flashMultiplier = 20;
        }

        /// <summary>
        /// Detaches the canister and sends it toward the point 1000 units from the origin in the
        /// direction opposite the owner's yaw. The index picks the weapon pattern and the roll
        /// side: even indices roll right, odd ones left, so index 2 rolls right and 3 rolls left.
        /// The owner's yaw is read here, so the owner must still have a body when this runs.
        /// </summary>
        public void Release(int index)
        {
            attached = false;

            Vector3 position = CollisionBody.Position;
            // A fresh frame at the current position replaces the one SetCoordinates kept in step
            // with the owner.
            CollisionBody.Coordinates = new CoordinateSystem(position, Vector3.Forward, Vector3.Up);
            // Real travel speeds replace the near-zero ones set while attached.
            CollisionBody.SetSpeeds(new SpeedData(200, 300, 150, 5.25f, 0.25f, 0.25f));
            (CollisionBody as CollisionBodyAdvanced).MoveTo(NMath.NormalVectorFromYawAngle(owner.CollisionBody.YawAngle + (float)Math.PI) * 1000);
            CollisionBody.InstantAccel();

            (CollisionBody as CollisionBodyAdvanced).RotateToAngle(owner.CollisionBody.YawAngle);
            CollisionBody.InstantTurn();

            (mainGun as PatternWeapon).PatternIndex = index;

            // From here on the body is its own owner, no longer credited to the boss.
            CollisionBody.Owner = Id;

            // Clears the offset relative to the old frame and recomputes the world position from
            // the new frame.
            CollisionBody.TangentPosition = Vector3.Zero;
            CollisionBody.UpdatePosition();

            (CollisionBody as CollisionBodyAdvanced).RotateToAngle(0);
            // Rotate back toward yaw 0, then roll to one side chosen by the parity of index.
            if (index % 2 == 0)
                (CollisionBody as CollisionBodyAdvanced).RollRight();
            else (CollisionBody as CollisionBodyAdvanced).RollLeft();


        }

        /// <summary>
        /// While attached, the canister takes its state from the owner before the base update;
        /// after Release it only waits out the timer, and base.Update runs in both cases.
        /// </summary>
        public override bool Update(ZGameTime zTime)
        {
            if (attached)
            {
                flash = owner.flash;
                // The hitPoints >= 0 check makes the owner's death set -1 only once, not on every
                // frame.
                if (owner.Killed && hitPoints >= 0)
                {
                    HitPoints = -1;
                }
                if (owner.State == ShipState.Smoking)
                {
                    State = ShipState.Smoking;
                }

                if (owner.HasExpired)
                {
                    HasExpired = true;
                }

                Visible = owner.Visible;

                // For owners that are not BossShip the shooting flag follows the owner's; for
                // BossShip owners it is left as it is.
                if (Shooting && !Owner.Shooting && !(Owner is BossShip))
                {
                    Shooting = false;
                }
                else if (Owner.Shooting && !(Owner is BossShip))
                {
                    Shooting = true;
                }

                // Note that must be not for bosses
                SetCoordinates();
            }
            else
            {
                // Firing is held back until the accumulated time passes 1, e.g. 0.6 then 0.5
                // reaches 1.1 and shooting starts on that frame.
                releaseTime += zTime.F;
                if (releaseTime > 1)
                {
                    Shooting = true;
                }


            }

            return base.Update(zTime);
        }

        /// <summary>
        /// Places the body at the owner's position and orientation and recomputes its world
        /// position; virtual so a subclass can attach differently.
        /// </summary>
        protected virtual void SetCoordinates()
        {
            CollisionBody.Coordinates.Update(owner.CollisionBody.Position, owner.CollisionBody.Orientation);
            CollisionBody.UpdatePosition();
        }

        /// <summary>
        /// A 30 by 30 box reaching 30 units forward and 30 back from the centre, aligned with the
        /// body's yaw.
        /// </summary>
        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(
                new YawAlignedCuboid(
                    Vector3.Forward * 30,
                    Vector3.Backward * 30,
                    30, 30));
        }

        /// <summary>
        /// Required for "instant kill" detect
        /// </summary>
        public override bool InsideBox
        {
            // Always reports true whatever was set; the setter still stores the value in the base.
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
        /// Attached canisters pass damage to the owner, so they share its health; after Release
        /// they take damage on their own hit points.
        /// </summary>
        public override void InflictDamage(float damageValue, Vector3 contactPosition)
        {
            if (attached)
            {
                owner.InflictDamage(damageValue, contactPosition);
            }
            else base.InflictDamage(damageValue, contactPosition);
        }

        /// <summary>
        /// All four difficulties use the same health, mount and bullet; only the pattern set number
        /// differs, 1 to 4.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
               new PatternWeapon(content, soundName, this, BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
               CreateBulletData())
               {
                   MountPosition = mountPosition
               });
        }
        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new PatternWeapon(content, soundName, this, BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
                CreateBulletData())
                {
                    MountPosition = mountPosition
                });
        }
        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new PatternWeapon(content, soundName, this, BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
                CreateBulletData())
                {
                    MountPosition = mountPosition
                });
        }
        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new PatternWeapon(content, soundName, this, BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                CreateBulletData())
                {
                    MountPosition = mountPosition
                });
        }

        /// <summary>
        /// Returns a new single-entry list with the PinkTrail bullet on every call.
        /// </summary>
        protected static List<BulletData> CreateBulletData()
        {
            return new List<BulletData>() { BulletFactory.CreateData(BulletTypeEnum.PinkTrail) };
        }

    }
}
