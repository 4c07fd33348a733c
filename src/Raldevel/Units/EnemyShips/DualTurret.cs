/*
 * Builds a hostile ship whose only weapon is a second ship, a DualTurretTurret, mounted as its
 * turret. The constructor creates that turret with its own model and a homing AI.
 * AddChildrenToSystems hands the turret to the unit engine, and Update runs the turret's AI before
 * the hull's own update. Expiry works one way: the hull never reports itself expired, but setting
 * HasExpired passes the value to the turret as well.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.AI;
using Raldevel.Common;
using Raldevel.Physics;
using Raldevel.Units;
using Raldevel.Units.Others;
using Raldevel.Weapons;
using Raldevel.Level;

namespace Raldevel.Units.EnemyShips
{
    public class DualTurret : EnemyShip
    {
        private const int baseHealth = 3500;

        /// <summary>
        /// Pairs the turret ship with its AI. This hull owns the pair and drives its updates; the
        /// engine only registers the turret ship.
        /// </summary>
        private Enemy turret;

        public DualTurret(ZModel model, int difficulty, ContentManager content, LightSettings settings)
            : base(model, difficulty, content)
        {
            hideAfterExplosion = false;
            DontDropOnDead = true;

            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0);
            CollisionBody.Lock = BodyLocks.None;
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 100000000.0f;

            ExplodingHealth = 555.0f;
            MovementSpeed = new SpeedData(0.000000001f, 0.0f, 100000000.0f, 0.000000001f);
            Alignment = Alignment.Solid;
            Explosion = new MultiTargetExplosion(75.0f, 100.0f);
            outsideTimeAliveAfterBoxed = 3.0f;

            turret = new Enemy();
            turret.Ship = new DualTurretTurret(new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "ufontykki", content, settings), difficulty, content, this);
            turret.AI = new EnemyAI(new HomingPattern(turret.Ship) { HomingType = HomingType.PredictWorld });

            // Sounds is passed by ref, so the sound service may replace the turret's sound list.
            StupidLinker.SoundService.RegisterSounds(ref turret.Ship.Sounds);
        }

        public override void AddChildrenToSystems(IUnitEngineService unitService)
        {
            unitService.RegisterShip(turret.Ship);

            // The cast requires the turret ship to be an EnemyShip, which the DualTurretTurret
            // stored by the constructor is.
            children.Add((EnemyShip)turret.Ship);
        }

        public override bool Update(ZGameTime zTime)
        {
            // Once the turret ship has expired, its AI stops running while the hull keeps
            // updating.
            if (!turret.Ship.HasExpired)
            {
                turret.Update(zTime);
            }

            return base.Update(zTime);
        }

        public override bool HasExpired
        {
            // Always false, so the hull never reports itself expired. Assigning it still reaches
            // both the turret and the base.
            get { return false; }
            set
            {
                turret.Ship.HasExpired = value;

                base.HasExpired = value;
            }
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(Vector3.Zero, 50.0f));
        }

        #region DifficultyManagement

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // There is no weapon here because the firing is done by the turret. Health is 3500 at
            // every difficulty.
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        #endregion
    }
}
