/*
 * Supplies the shared behaviour for turrets that ride on another enemy ship. The constructor ties
 * the turret's gun and body to the owner's Id, creates a turret body with a target angle and
 * rotation limit, and hides the turret. Each Update copies the owner's flash, death, smoking
 * state, expiry, visibility and, for non-boss owners, shooting flag. It then moves the turret onto
 * the owner through the overridable SetCoordinates. Score, kill events and explosions happen only
 * when CanRegisterKill is set.
 */
namespace Raldevel.Units.Others
{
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
    // BaseTurret
    ///////////////////////////////////////////////////////////////////////////////////////////
    public abstract class BaseTurret : EnemyShip
    {
        /// <summary>
        /// When false, the turret acts as part of its owner: it copies the owner's flash and gives
        /// no score, kill event or explosion of its own.
        /// </summary>
        public bool CanRegisterKill;

        //////////////////////////////////////
        // Constructor
        //////////////////////////////////////
        protected BaseTurret(ZModel model, int difficulty, ContentManager content, EnemyShip owner, float angleTarget, float angleMaxRotate) :
            base(model, difficulty, content)
        {
            this.ownerShip = owner;
            // The null check allows turrets without a gun. When a gun is present, its Owner and
            // alignment are taken from the owner ship.
            if (this.mainGun != null)
            {
                this.mainGun.Owner = owner.Id;
                this.mainGun.SetAlignment(owner);
            }
            this.CollisionBody = BodyFactory.CreateTurretBodyWithTargetAngle(angleTarget, angleMaxRotate);
            this.CollisionBody.Lock = BodyLocks.None;
            this.CollisionBody.CollisionType = CollisionTypes.None;
            this.CollisionBody.Mass = 100000000;
            this.CollisionBody.Owner = owner.Id;
            this.ExplodingHealth = 1000;

            this.CollisionBody.SetSpeeds(new SpeedData(0, 0, 0, 5));

            this.Alignment = Alignment.Hostile;
            // Outside-time limits are set very large, and expiry is instead copied from the owner
            // in Update.
            this.outsideTimeAliveAfterBoxed = 3E6f;
            this.outsideTimeAlive = 3E7f;
            // The turret starts hidden, and Update copies the owner's Visible every frame.
            this.Visible = false;
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin();
        }

        public override bool Update(ZGameTime zTime)
        {
            if (!this.CanRegisterKill)
                flash = ownerShip.flash;

            // Once the owner is killed, hit points are forced to -1. The >= 0 check means this
            // happens only once.
            if (ownerShip.Killed && this.hitPoints >= 0)
            {
                HitPoints = -1;
            }
            if (ownerShip.State == ShipState.Smoking)
                State = ShipState.Smoking;

            if (ownerShip.HasExpired)
                this.HasExpired = true;
            Visible = ownerShip.Visible;

            // Boss owners are skipped here, so boss scripts can set turret Shooting directly. For
            // other owners the turret's flag follows the owner's.
            if (this.Shooting && !this.Owner.Shooting && !(this.Owner is BossShip))
                this.Shooting = false;
            else if (this.Owner.Shooting && !(this.Owner is BossShip))
                this.Shooting = true;

            // Position is synced after all state copies and before the base update runs.
            this.SetCoordinates();

            return base.Update(zTime);
        }

        protected virtual void SetCoordinates()
        {
            this.CollisionBody.Coordinates.Update(this.ownerShip.CollisionBody.Position, this.ownerShip.CollisionBody.Orientation);
            this.CollisionBody.UpdatePosition();
        }

        /// <summary>
        /// Score, kill events and explosions below pass to the base only when CanRegisterKill is
        /// set, so otherwise the owner alone accounts for the kill.
        /// </summary>
        protected override void GiveExplosionScore(float extraMultiplier, Raldevel.Story.IRaldevelStoryManagerService storyService)
        {
            if (this.CanRegisterKill)
                base.GiveExplosionScore(extraMultiplier, storyService);
        }

        public override void OnRegisterKill(StoryEventArgs e)
        {
            if (this.CanRegisterKill)
                base.OnRegisterKill(e);
        }

        protected override void Explode(ZGameTime zTime)
        {
            if (CanRegisterKill)
                base.Explode(zTime);
        }
    }
}
