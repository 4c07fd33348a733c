/*
 * Defines a large carrier enemy with no gun of its own that builds two SideShipTurret units, then
 * owns and drives them. Both constructors funnel into Construct. Construct sets up the body,
 * speed, thruster and ambient sound, then creates each turret with its own model, AI and
 * registered sounds. After construction the hull manages the turrets' lifecycle:
 * AddChildrenToSystems hands them to the unit service, Update ticks them before the hull, and
 * setting HasExpired passes the value down to both.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using DordeRel.Common;
using DordeRel.Audio;
using DordeRel.Graphics;

using NFysics;
using NFysics.Collisions;
using NFysics.Common;

using Raldevel.AI;
using Raldevel.Level;
using Raldevel.Units;
using Raldevel.Units.Others;
using Raldevel.Physics;
using Raldevel.Common;
using Raldevel.Weapons;
using Raldevel.Graphics;

namespace Raldevel.Units.EnemyShips
{
    public class SideShip : EnemyShip 
    {
        //Constants
        const int baseHealth = 800;


        /// <summary>
        /// Always exactly two slots. Update, HasExpired and AddChildrenToSystems all index 0 and 1
        /// directly, so Construct must fill both before any of them runs.
        /// </summary>
        Enemy[] turrets = new Enemy[2];
        
        public SideShip(
            ZModel model, 
            int difficulty,
            ContentManager content,
            LightSettings settings)
            : base(model, difficulty, content)
        {
            // This overload always takes the homing AI path by passing dumb = false.
            Construct(difficulty, content, settings, false);
        }

        public SideShip(
            ZModel model,
            int difficulty,
            ContentManager content,
            LightSettings settings,
            bool dumb)
            : base(model, difficulty, content)
        {
            // The dumb flag picks between the two turret AI setups in Construct.
            Construct(difficulty, content, settings, dumb);
        }

        /// <summary>
        /// Runs after the base constructor in both overloads. The turrets receive this as their
        /// parent, so the hull object already exists when they are built.
        /// </summary>
        void Construct(
            int difficulty,
            ContentManager content,
            LightSettings settings,
            bool dumb)
        {
            shipShape = new Vector3(0.9f, 0.5f, 0.9f);

            // Unlike most ships here, no Radius or Height is set, and the third CreateBody
            // argument is 0.
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0f);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 6500;
            ExplodingHealth = 400;

            Explosion = new MultiTargetExplosion(65, 75);

            Alignment = Alignment.Hostile;

            // The six-argument SpeedData form; top values of 400 are lower than the rocket ships'
            // 1000.
            MovementSpeed = new SpeedData(100, 400, 400, 3f, 3f, 3f);

            thrusters.Add(new
                TwinThruster
                {
                    EngineParticleInterval = 0.002f,
                    MountPosition = new Vector3(0f, 0f, 38f),
                    Separation = 10f,
                    ParticleSpeed = 800f,
                    ThrustScatter = 150f
                });

            // Ambient gas_stove_01 connector, the same one ThreeShotMob uses.
            Sounds.Add(new
                SoundConnector(
                    SoundOccurence.Ambient,
                    "gas_stove_01",
                    true));

            //Build turrets
            turrets[0] = new Enemy();
            // This forms a mirrored pair with turret 1. Turret 0 sits at (46, -5, 8) turned by
            // +π/4 (45°); turret 1 sits at (-46, -5, 8) turned by -π/4. Each loads its own
            // CombinationModel from enemyships/sideshipturret, using the platform's path
            // separator.
            turrets[0].Ship =
                new SideShipTurret(
                    new CombinationModel
                        ("enemyships" + System.IO.Path.DirectorySeparatorChar + "sideshipturret", content, settings),
                    difficulty,
                    content,
                    this,
                    new Vector3(46, -5f, 8),
                        MathHelper.Pi / 4);

            turrets[1] = new Enemy();
            turrets[1].Ship =
                new SideShipTurret(
                    new CombinationModel
                        ("enemyships" + System.IO.Path.DirectorySeparatorChar + "sideshipturret", content, settings),
                    difficulty,
                    content,
                    this,
                    new Vector3(-46, -5f, 8),
                        -(MathHelper.Pi / 4));

            //Build AIs
            if (dumb)
            {
                // Dumb mode builds the turret AI around the hull (this), not the turret ship, and
                // sets each turret's MoveDirection to Vector3.Forward; the cast to EnemyShip is
                // needed to reach that property.
                turrets[0].AI = new EnemyAI(this);
                ((EnemyShip)turrets[0].Ship).MoveDirection = Vector3.Forward;

                turrets[1].AI = new EnemyAI(this);
                ((EnemyShip)turrets[1].Ship).MoveDirection = Vector3.Forward;
            }
            else
            {
                // Otherwise each turret gets a HomingPattern on its own ship, using
                // PredictTurretAngle.
                turrets[0].AI = 
                    new EnemyAI(
                        new HomingPattern(turrets[0].Ship){HomingType = HomingType.PredictTurretAngle});
                turrets[1].AI =
                    new EnemyAI(
                        new HomingPattern(turrets[1].Ship){HomingType = HomingType.PredictTurretAngle});
            }

            //Register turret sounds
            StupidLinker.SoundService.RegisterSounds(ref turrets[0].Ship.Sounds);
            // This call and the one before it pass each turret's Sounds by ref, so the sound
            // service may replace the list the turret holds.
            StupidLinker.SoundService.RegisterSounds(ref turrets[1].Ship.Sounds);
        }

        /// <summary>
        /// Registers both turrets as ships with the unit service, so the engine handles them as
        /// units alongside the hull.
        /// </summary>
        public override void AddChildrenToSystems(IUnitEngineService unitService)
        {
            unitService.RegisterShip(turrets[0].Ship);
            unitService.RegisterShip(turrets[1].Ship);
        }

        public override bool Killed
        {
            get
            {
                return base.Killed;
            }
            set
            {
                // Before base records the kill, the body's Rollmultiplier is set from
                // flashDuration.
                CollisionBody.Rollmultiplier = flashDuration;
                base.Killed = value;
            }
        }

        public override bool Update(ZGameTime zTime)
        {
            // The turrets update first, then the hull. The bool returned is the hull's own result
            // from base.Update.
            turrets[0].Update(zTime);
            turrets[1].Update(zTime);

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
                // Writing HasExpired sets it on both turrets before the hull, so expiring the
                // carrier expires its turrets too; reading it reports the hull's value only.
                turrets[0].Ship.HasExpired = value;
                turrets[1].Ship.HasExpired = value;
                base.HasExpired = value;
            }
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // Two overlapping boxes: a wide one from z = -30 to +20 with sizes 40 and 70, and a
            // narrow one from z = -50 to +40 with sizes 30 and 30. The narrow box reaches past the
            // wide one at both ends.
            CollisionSkin cs = new CollisionSkin(new YawAlignedCuboid(
                Vector3.Forward * 30,
                Vector3.Backward * 20,
                40,
                70
                ));

            cs.AddSkinPart(
                    new YawAlignedCuboid(
                        Vector3.Forward * 50,
                        Vector3.Backward * 40,
                        30,
                        30));

            return cs;

        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // The weapon is null on all four levels; every shot comes from the turrets.
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(
                baseHealth,
                null);
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(
                baseHealth,
                null);
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(
                baseHealth,
                null);
        }
    }
}
