/*
 * Builds a fixed base that carries its own homing turret as a child enemy. The constructor creates
 * the turret with this base as its owner and registers its sounds. AddChildrenToSystems registers
 * the turret ship with the unit engine, and Update runs the turret until it expires before
 * updating the base. Setting HasExpired on the base passes the value on to the turret as well.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.AI;
using Raldevel.Graphics;
using Raldevel.Level;
using Raldevel.Physics;
using Raldevel.Units.Others;
using static Raldevel.Common.StupidLinker;
using Raldevel.Common;

namespace Raldevel.Units.EnemyShips
{
    public class Boss04DualTurret : EnemyShip
    {
        /// <summary>
        /// Same health on every difficulty.
        /// </summary>
        private const int baseHealth = 9500;
        private Enemy turret;
        public Boss04DualTurret(ZModel model, int difficulty, ContentManager content, LightSettings settings)
            : base(model, difficulty, content)
        {
            // After destruction the base stays drawn and drops nothing.
            hideAfterExplosion = false;
            DontDropOnDead = true;

            CollisionBody = NFysics.BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0f);
            CollisionBody.Lock = BodyLocks.None;
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            // The very large mass and the near-zero movement values leave the base effectively
            // immovable.
            CollisionBody.Mass = 100000000;

            ExplodingHealth = 555;

            MovementSpeed = new SpeedData(0.000000001f, 0, 100000000, 0.000000001f);
            
            Alignment = Alignment.Solid;
            Explosion = new MultiTargetExplosion(75, 100);
            
            outsideTimeAliveAfterBoxed = 3;

            turret = new Enemy();
            // The turret receives this base as its owner and the same difficulty value.
            turret.Ship = new Boss04DualTurretTurret(new CombinationModel(string.Format("enemyships{0}ufontykki", Path.DirectorySeparatorChar), content, settings), difficulty, content, this);
            turret.AI = new EnemyAI(new HomingPattern(turret.Ship)
            {
                HomingType = HomingType.PredictWorld
            });
            
            // Only the base model is scaled by 1.5; the turret's model was loaded separately
            // above.
            model.Scale(1.5f);
            StupidLinker.SoundService.RegisterSounds(ref turret.Ship.Sounds);
        }

        public override void AddChildrenToSystems(IUnitEngineService unitService)
        {
            unitService.RegisterShip(turret.Ship);
        }
        
        /// <summary>
        /// The turret is updated only until it expires; after that only the base continues.
        /// </summary>
        public override bool Update(ZGameTime zTime)
        {
            if (!turret.Ship.HasExpired)
            {
                turret.Update(zTime);
            }
            return base.Update(zTime);
        }

        /// <summary>
        /// The getter always returns false, so the base never reports itself expired whatever is
        /// set. The setter still passes the value to the turret and to the base class.
        /// </summary>
        public override bool HasExpired
        {
            get
            {
                return false;
            }
            set
            {
                turret.Ship.HasExpired = value;
                base.HasExpired = value;
            }
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(Vector3.Zero, 50));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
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
    }
}
