/*
 * A turret that rides on an owner ship and mirrors its state every frame. Update copies the
 * owner's flash, kill, smoking, expiry and visibility state. It then places the collision body at
 * the owner's position and yaw and moves the separate platform model with the owner before running
 * the base ship update. AddOwner must be called before Update, because Update reads the owner with
 * no null check. AddOwner also builds the attack sound from mainGun, so the gun has to exist by
 * then. Death produces no explosion, and kill registration is ignored.
 */
using DordeRel.Graphics;
using DordeRel.Common;
using Raldevel.Common;
using Raldevel.Weapons;
using Raldevel.Units;
using DordeRel.Audio;

namespace Raldevel.Player
{
    /// <summary>
    /// Represents a Player controlled Turret.
    /// </summary>
    public class PlayerTurret : Ship
    {
        #region Fields
        /// <summary>
        /// The ship this turret follows, assigned only in AddOwner and read on every Update.
        /// </summary>
        protected Ship owner;

        /// <summary>
        /// Colour variants that SetIndex swaps into the base model field; platformmodel is never
        /// swapped but is positioned and drawn separately.
        /// </summary>
        private readonly ZModel bluemodel;
        private readonly ZModel redmodel;
        private readonly ZModel platformmodel;
        #endregion

        #region Public
        public PlayerTurret(ZModel bluemodel, ZModel redmodel, ZModel platformmodel)
            : base(bluemodel)
        {
            this.bluemodel = bluemodel;
            this.redmodel = redmodel;
            this.platformmodel = platformmodel;


            // Clears any sounds set up during base construction; AddOwner fills the list again
            // with the attack sound.
            Sounds.Clear();

            //create body for collisions
			CollisionBody = NFysics.BodyFactory.CreateTurretBodyWithTargetAngle(0.0f, 0.0f);
            CollisionBody.SetSpeeds(new NFysics.Common.SpeedData(0.00000000001f, 0.0f, 1000000, 10, 300, 600));

            //setup remaining time alive when player dies
            outsideTimeAliveAfterBoxed = 3000000;
            outsideTimeAlive = 30000000;

            //setup default health
            MaxHitPoints = 100;

            //create collision body
            CollisionBody.CollisionSkin = CreateCollisionSkin();
        }

        /// <summary>
        /// Returns a skin with nothing added to it; the constructor assigns it to the collision
        /// body.
        /// </summary>
        public override NFysics.Collisions.CollisionSkin CreateCollisionSkin()
        {
            NFysics.Collisions.CollisionSkin collisionSkin = new NFysics.Collisions.CollisionSkin();
            return collisionSkin;
        }

        public void SetIndex(int index)
        {
            // Index 0 selects the blue model; every other value, including negatives, selects the
            // red one.
            switch (index)
            {
                case 0:
                    {
                        this.model = bluemodel;
                        break;
                    }
                default:
                    {
                        this.model = redmodel;
                        break;
                    }
            }
        }


        public void AddOwner(Ship ownerShip)
        {
            Sounds.Clear();

            // A looping gun sound is registered with the loop flag and a volume argument of 0,
            // while a one-shot sound uses the gun's own SoundVolume.
            if (mainGun.LoopSound)
                Sounds.Add(new SoundConnector(SoundOccurence.Attack, mainGun.Sound, true, 0));
            else
                Sounds.Add(new SoundConnector(SoundOccurence.Attack, mainGun.Sound, false, mainGun.SoundVolume));

            this.owner = ownerShip;

            // Passed by ref, so the sound service may replace the list that the Sounds field
            // refers to.
            StupidLinker.SoundService.RegisterSounds(ref Sounds);
        }
        #endregion
        #region Command Handling
        public override bool Update(ZGameTime zTime)
        {
            // Owner state is copied before base.Update, so the base logic sees it in the same
            // frame.
            flash = owner.flash;

            // Tests the hitPoints field but writes through the HitPoints property; the >= 0 guard
            // keeps this from firing again once the value is already -1.
            if (owner.Killed && this.hitPoints >= 0)
                HitPoints = -1;

            // Smoking is only ever switched on here, never cleared.
            if (owner.State == ShipState.Smoking)
            {
                State = ShipState.Smoking;
            }

            if (owner.HasExpired)
                HasExpired = true;

            Visible = owner.Visible;

            var levelserv = ((Level.ILevelService)Z.Services.GetService(typeof(Level.ILevelService)));

            // The offset given to RotateToWorld is the zero vector; only the owner's yaw is
            // copied, not its full orientation.
            CollisionBody.Coordinates.Update(owner.CollisionBody.Position + levelserv.Coordinates.RotateToWorld(new Microsoft.Xna.Framework.Vector3(0, 0, 0)), owner.CollisionBody.OrientationYaw);

            CollisionBody.UpdatePosition();
            // Unlike the turret body, the platform takes the owner's full orientation.
            platformmodel.UpdatePosition(owner.Position, owner.CollisionBody.Orientation);
            return base.Update(zTime);
        }

        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime, Camera cam)
        {
            base.Draw(gameTime, cam);
            // The platform is drawn after the turret body.
            platformmodel.Draw(gameTime, cam);
        }

        /// <summary>
        /// Left empty, so a dying turret produces no explosion.
        /// </summary>
        protected override void Explode(ZGameTime zTime)
        {
        }

        public override void OnRegisterKill(StoryEventArgs e)
        {
            //no killspreads
        }

        public override void Shoot(ZGameTime zTime)
        {
            // A killed turret neither fires nor plays its sound.
            if (Killed)
                return;

            // The attack sound plays only on frames where mainGun.Shoot reports a shot.
            if (mainGun != null && Shooting &&
                mainGun.Shoot(zTime, CollisionBody))
                Play2DSound(SoundOccurence.Attack);
        }
        #endregion
    }
}
