/*
 * One hand of the final boss, attached to an owner ship until Release. A negative starting X marks
 * it as the left hand, which sets the weapon sequence to 1 and mirrors its collision box and draw
 * offset to the left. While Attached, Update mirrors the owner's flash, death, smoking, expiry,
 * visibility and shooting state and follows the owner's frame, and damage goes to the owner.
 * Release swaps in an advanced body shifted 100 units outward, sends it to a point chosen by
 * index, gives it its own identity and bullet alignment, and drops the owner reference.
 * SwapPattern steps the weapon sequence by two.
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
    public class FinalBossHand : EnemyShip
    {
        private const string soundName = "weakshot";
        private const string patternFileName = "finalbosshandpatterns";
        /// <summary>
        /// Weapon mount 50 units behind the body in local coordinates; Release moves it 100 units
        /// sideways to match the shifted body.
        /// </summary>
        private Vector3 mountPosition = new Vector3(0, 0, -50);
        /// <summary>
        /// Health used after Release; while attached, damage goes to the owner.
        /// </summary>
        private int baseHealth = 9000;

        /// <summary>
        /// Set only in the constructor from the sign of position.X; zero counts as right.
        /// </summary>
        private bool left;
        /// <summary>
        /// Cleared by Release; Update, Draw and InflictDamage use it to choose between following
        /// the owner and acting alone.
        /// </summary>
        public bool Attached = true;
        public bool Separate;

        public FinalBossHand(ZModel model, int difficulty, ContentManager content,
            EnemyShip owner, Vector3 position, float angle)
            : base(model, difficulty, content)
        {
            // A left hand starts on sequence 1; a right hand keeps the weapon's initial sequence.
            if (position.X < 0)
            {
                left = true;
                (mainGun as PatternWeapon).Sequence = 1;
            }
            ownerShip = owner;
            if (mainGun != null)
            {
                // While attached, bullets are credited to the boss and take its alignment; Release
                // points them back at this hand.
                mainGun.Owner = owner.Id;
                mainGun.SetAlignment(owner);
            }
            // Turret-style body with a 30-degree range around the given angle; Release later
            // replaces it with an advanced body.
            CollisionBody = BodyFactory.CreateTurretBodyWithTargetAngle(angle, MathHelper.ToRadians(30));
            CollisionBody.Lock = BodyLocks.None;
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 100000000;

            ExplodingHealth = 1000;

            CollisionBody.SetSpeeds(new SpeedData(0, 0, 0, 5));

            Alignment = DordeRel.Common.Alignment.Hostile;

            Visible = false;

            Sounds.Clear();
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, 0.32175002f));

            mainGun.BlasterLast = -1;

            CollisionBody.Position = position;
            CollisionBody.TurningSpeed = 0;
            CollisionBody.Mass = 100000000;
            // Near-zero speeds and huge mass pin the attached hand; this second SetSpeeds replaces
            // the one above.
            CollisionBody.SetSpeeds(new SpeedData(0.000000001f, 0, 99999999, 0, 2, 2));

            // The angle is brought into the standard range before it is turned into a facing
            // direction.
            NMath.NormalizeRotation(ref angle);

            CollisionBody.Direction = NMath.NormalVectorFromYawAngle(angle);
            CollisionBody.InstantTurn();
            Explosion = new MultiTargetExplosion(125, 125);

            Shooting = false;

            // Damn, player never sees me...
            outsideTimeAliveAfterBoxed = 3000000;
            outsideTimeAlive = 30000000;

            CollisionBody.Owner = owner.Id;
            mainGun.Owner = owner.Id;
            // While attached, the hand's bullets hit only the player.
            mainGun.BulletAlignment = DordeRel.Common.Alignment.HitPlayerOnly;

        }

        /// <summary>
        /// A 100 by 100 box reaching 250 units out to the hand's side from the centre, e.g. a left
        /// hand covers from 250 left to 0.
        /// </summary>
        public override CollisionSkin CreateCollisionSkin()
        {
            if (left)
            {
                return new CollisionSkin(
                    new YawAlignedCuboid(
                        Vector3.Left * 250, Vector3.Zero,
                        100, 100)
                    );
            }
            else
                return new CollisionSkin(
                    new YawAlignedCuboid(
                        Vector3.Right * 250, Vector3.Zero,
                        100, 100)
                    );


        }

        /// <summary>
        /// Required for "instant kill" detect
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
        /// Unlike the canister there is no released branch: after Release only base.Update runs,
        /// which keeps the null ownerShip out of use.
        /// </summary>
        public override bool Update(ZGameTime zTime)
        {
            if (Attached)
            {
                flash = ownerShip.flash;
                // The hitPoints >= 0 check applies the owner's death only once.
                if (ownerShip.Killed && hitPoints >= 0)
                {
                    HitPoints = -1;
                }
                if (ownerShip.State == ShipState.Smoking)
                {
                    State = ShipState.Smoking;
                }

                if (ownerShip.HasExpired)
                {
                    HasExpired = true;
                }

                Visible = ownerShip.Visible;

                // Non-BossShip owners drive the shooting flag; BossShip owners leave it alone.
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

            return base.Update(zTime);
        }

        /// <summary>
        /// Adds 2 modulo 4, which keeps the sequence's parity: 1 becomes 3 and 3 becomes 1, while 0
        /// and 2 swap, so each hand stays on its own pair.
        /// </summary>
        public void SwapPattern()
        {
            (mainGun as PatternWeapon).Sequence = ((mainGun as PatternWeapon).Sequence + 2) % 4;
        }

        /// <summary>
        /// After Release the model is drawn 100 units back toward the inside, undoing the outward
        /// shift Release gave the body so the model stays where it was drawn while attached.
        /// </summary>
        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime, Camera cam)
        {
            if (Attached)
            {
                model.UpdatePosition(CollisionBody.Position, CollisionBody.Orientation);

            }
            else if (left)
            {
                model.UpdatePosition(CollisionBody.Position + Vector3.Transform(Vector3.Right * 100, CollisionBody.Orientation), CollisionBody.Orientation);
            }
            else
            {
                model.UpdatePosition(CollisionBody.Position + Vector3.Transform(Vector3.Left* 100, CollisionBody.Orientation), CollisionBody.Orientation);
            }

            model.Draw(gameTime, cam);
        }

        /// <summary>
        /// Copies the owner's position and orientation into the hand's frame; only valid while
        /// ownerShip is set, i.e. before Release.
        /// </summary>
        protected virtual void SetCoordinates()
        {
            CollisionBody.Coordinates.Update(ownerShip.CollisionBody.Position, ownerShip.CollisionBody.Orientation);
            CollisionBody.UpdatePosition();
        }

        /// <summary>
        /// Detaches the hand: the body is moved 100 units outward and the gun mount 100 units
        /// inward, so the firing point stays put. The hand then heads for (200 * index - 100, 0,
        /// 700), so index 0 goes to x = -100 and index 1 to x = 100.
        /// </summary>
        public void Release(int index)
        {
            Attached = false;
            if (left)
            {
                CollisionBody.Position = CollisionBody.Position + Vector3.Transform(Vector3.Left * 100, CollisionBody.OrientationYaw);
                mainGun.MountPosition += Vector3.Right * 100;

            }
            else
            {
                CollisionBody.Position = CollisionBody.Position + Vector3.Transform(Vector3.Right * 100, CollisionBody.OrientationYaw);
                mainGun.MountPosition += Vector3.Left * 100;
            }

     
            // Reads the owner's yaw, so this must come before ownerShip is set to null below.
            CollisionBody = BodyFactory.SwapToAdvancedBody(CollisionBody, ownerShip.CollisionBody.YawAngle);

            CollisionBody.SetSpeeds(new SpeedData(50, 0, 0, 20, 0, 0));
            CollisionBody.Mass = 40000;

            (CollisionBody as CollisionBodyAdvanced).MoveTo(new Vector3(200 * index - 100, 0, 700));
            CollisionBody.InstantAccel();
            

            // After this the hand owns its body and bullets, and its bullets use the
            // InvulnerableEnemy alignment instead of HitPlayerOnly.
            CollisionBody.AddToIgnore(ownerShip.Id);
            CollisionBody.Owner = Id;
            mainGun.Owner = Id;
            mainGun.BulletAlignment = DordeRel.Common.Alignment.InvulnerableEnemy;
            // Cleared last; later code that touched ownerShip would throw, which the Attached
            // checks avoid.
            ownerShip = null;

            // The new box spans 150 outward to 100 inward from the shifted centre, e.g. from 150
            // left to 100 right for the left hand.
            if (left)
            {
                CollisionBody.CollisionSkin = new CollisionSkin(
                     new YawAlignedCuboid(
                         Vector3.Left*150, Vector3.Right*100,
                         100, 100)
                     );
            }
            else
                CollisionBody.CollisionSkin = new CollisionSkin(
                     new YawAlignedCuboid(
                         Vector3.Right * 150,Vector3.Left*100,
                         100, 100)
                     );



        }


        /// <summary>
        /// Attached hands pass damage to the owner; released ones lose their own hit points.
        /// </summary>
        public override void InflictDamage(float damageValue, Vector3 contactPosition)
        {
            if (Attached)
            {
                ownerShip.InflictDamage(damageValue, contactPosition);
            }
            else
                base.InflictDamage(damageValue, contactPosition);
        }

        /// <summary>
        /// Difficulties differ only in the pattern set number, 1 to 4, read from the same asset.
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
        /// Returns a new single-entry list with the PinkTriangle bullet on every call.
        /// </summary>
        protected static List<BulletData> CreateBulletData()
        {
            return new List<BulletData>() { BulletFactory.CreateData(BulletTypeEnum.PinkTriangle)    };
        }
    }
}
