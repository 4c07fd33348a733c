/*
 * Builds a mini-boss hull that has no weapon of its own. All of its firing comes from a single
 * turret chosen by the index argument. The hull is a heavy, slow rigid body with four
 * fire-particle thrusters. The constructor sets up the turret and its AI. AddChildrenToSystems
 * registers the turret with the unit engine. Update then keeps the turret firing and updates it
 * before the hull's own update. Expiry and death are passed to the turret or to the level's life
 * reward.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using Raldevel.Common;
using Raldevel.Level;
using DordeRel.Audio;
using Raldevel.Units.Others;
using Raldevel.Graphics;
using Raldevel.Weapons;
using Raldevel.Physics;
using Raldevel.AI;
using NFysics.Collisions;
using System.IO;
using DordeRel.Graphics;

namespace Raldevel.Units.EnemyShips
{
    public class MiniBossCannon : BossShip
    {
        const int baseHealth = 27500;
        /// <summary>
        /// The one turret this hull carries. Its AI is set in the constructor, so it is ready
        /// before AddChildrenToSystems registers it.
        /// </summary>
        Enemy turret;
        public MiniBossCannon(ZModel model, int difficulty, int index, ContentManager content, LightSettings settings)
            : base(model, difficulty, content)
        {
            CollisionBody = BodyFactory.CreateBody(BodyType.AdvancedBody, false, 0.1f);
            CollisionBody.Lock = BodyLocks.None;
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 100000000;
            ExplodingHealth = 555f;
            MovementSpeed = new NFysics.Common.SpeedData(35, 5, 2f, 0.000000001f);
            Alignment = Alignment.Solid;
            Explosion = new MultiTargetExplosion(100, 200);
            outsideTimeAliveAfterBoxed = 3f;


            turret = new Enemy();
            // An index of exactly 1 selects the first turret type; any other value, including 0 or
            // 3, selects the second.
            if (index == 1)
            {
                turret.Ship = new MiniBossCannonTurret1(new CombinationModel(@"enemyships"+Path.DirectorySeparatorChar+"rlcannonboss", content, settings), difficulty, content, this, settings);
            }
            else
            {
                turret.Ship = new MiniBossCannonTurret2(new CombinationModel(@"enemyships" + Path.DirectorySeparatorChar + "kolmipiipputykki", content, settings), difficulty, content, this);
            }

            turret.AI = new EnemyAI(new HomingPattern(turret.Ship) { HomingType = HomingType.PredictTurretAngle });
            // The turret's sounds are registered here, at construction, and not when it is added
            // to the unit systems.
            StupidLinker.SoundService.RegisterSounds(ref turret.Ship.Sounds);

            percentRewardInterval = 10f;

            // The four thrusters sit at the corners (±50, -90, ±50) under the hull. Each is tilted
            // 75° about X and then yawed by 45°, 135°, 225° or -45° to match its corner.
            thrusters.Add(new FreeThruster(Matrix.CreateRotationX(MathHelper.ToRadians(75)) * Matrix.CreateRotationY(MathHelper.ToRadians(45))) 
                { MountPosition = new Vector3(50f, -90f, 50) });
            thrusters.Add(new FreeThruster(Matrix.CreateRotationX(MathHelper.ToRadians(75)) * Matrix.CreateRotationY(MathHelper.ToRadians(135))) 
                { MountPosition = new Vector3(50, -90f, -50) });
            thrusters.Add(new FreeThruster(Matrix.CreateRotationX(MathHelper.ToRadians(75)) * Matrix.CreateRotationY(MathHelper.ToRadians(225))) 
                { MountPosition = new Vector3(-50, -90f, -50f) });
            thrusters.Add(new FreeThruster(Matrix.CreateRotationX(MathHelper.ToRadians(75)) * Matrix.CreateRotationY(MathHelper.ToRadians(-45))) 
                { MountPosition = new Vector3(-50, -90f, 50) });

            // This runs after the thrusters are added, so the shared particle settings override
            // the defaults on all of them.
            foreach (BasicThruster thruster in thrusters)
            {
                thruster.EngineParticleInterval = 1f / 300f;
                thruster.ParticleSpeed = 400;
                thruster.ThrustScatter = 10;
                thruster.ParticleType=SpecialParticleType.BigFire;
            }
            
        }

        public override void AddChildrenToSystems(IUnitEngineService unitService)
        {
            unitService.RegisterShip(turret.Ship);
            // The turret is registered first and then asked to register its own children, so
            // nested child ships also reach the unit service.
            turret.Ship.AddChildrenToSystems(unitService);
        }

        public override bool Update(ZGameTime zTime)
        {
            // The turret is forced to shoot every frame and is updated before the hull's base
            // update.
            turret.Ship.Shooting=true;
            turret.Update(zTime);
            return base.Update(zTime);
        }

        public override bool HasExpired
        {
            get
            {
                return base.HasExpired;
            }
            set
            {
                // Expiring the hull also expires the turret.
                turret.Ship.HasExpired = value;
                base.HasExpired = value;
            }
        }
        public override bool Killed
        {
            get
            {
                return base.Killed;
            }
            set
            {
                if (Killed == false)
                {
                    if (value == true)
                    {
                        // A life is only granted on the change from alive to dead, and only while
                        // the level's phase is below 2.
                        if (((ILevelService)Z.Services.GetService(typeof(ILevelService))).Phase < 2)
                            CreateLife();
                        // The body's roll multiplier is set to flashDuration at the moment of
                        // death.
                        CollisionBody.Rollmultiplier = flashDuration;
                    }
                }
                base.Killed = value;
            }
        }

        public override NFysics.Collisions.CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new NFysics.Collisions.Sphere(Vector3.Zero, 70f));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Every difficulty gets the same health and a null weapon; the hull has no gun and
            // does all its shooting through the turret.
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
