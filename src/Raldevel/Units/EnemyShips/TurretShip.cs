/*
 * Builds a hostile ship with six turrets around its hull, each aimed at its own angle. The
 * constructor places the turrets through AddTurret and then registers their sounds.
 * AddChildrenToSystems later gives each turret a predictive homing AI, registers it with the unit
 * service and makes it ignore collisions with this ship. Update advances the turrets before the
 * ship's own base update. Setting HasExpired passes the flag to every turret. Every difficulty
 * gives this ship a null weapon, so all of its fire comes from the turrets.
 */
namespace Raldevel.Units.EnemyShips
{
    using NFysics;
    using NFysics.Collisions;
    using NFysics.Common;
    using DordeRel.Common;
    using DordeRel.Graphics;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using System.Collections.Generic;
    using System.IO;
    using Raldevel.AI;
    using Raldevel.Level;
    using Raldevel.Physics;
    using Raldevel.Units.Others;
    using Raldevel.Weapons;

    ///////////////////////////////////////////////////////////////////////////////////////////
    // TurretShip
    ///////////////////////////////////////////////////////////////////////////////////////////
    public class TurretShip : EnemyShip
    {
        //////////////////////////////////////
        // Constructor
        //////////////////////////////////////
        public TurretShip(ZModel model, int difficulty, ContentManager content, LightSettings settings) :
            base(model, difficulty, content)
        {
            this.CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0);
            this.CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            this.CollisionBody.Mass = 128500;
            this.ExplodingHealth = 400;
            this.Explosion = new MultiTargetExplosion(105, 115);
            this.Alignment = Alignment.Hostile;
            this.MovementSpeed = new SpeedData(95, 120, 120, 3, 0.3f, 0.3f);
            this.Explosion = new MultiTargetExplosion(100, 200);

            this.MovementSpeed = new SpeedData(95, 120, 120, 3, 0.3f, 0.3f);

            // Layout in ship space, all at y = -10: a pair at x = ±55, z = -100 with angles -15
            // and -15 degrees; a pair at x = ±85, z = 0 with angles -90 and 90; and a pair at x =
            // ±55, z = 100 with angles -165 and 165.
            int sideX = 55;
            int sizeX = 85;
            int sizeZ = 100;
            int posY = -10;
            AddTurret(new Vector3(-sideX,
                                  posY,
                                  -sizeZ),
                      (-15), content, settings, difficulty);
            AddTurret(new Vector3(sideX,
                                  posY,
                                  -sizeZ),
                      (-15), content, settings, difficulty);
            AddTurret(new Vector3(-sizeX,
                                  posY,
                                  0),
                      (-90), content, settings, difficulty);
            AddTurret(new Vector3(sizeX,
                                  posY,
                                  0),
                      (90), content, settings, difficulty);
            AddTurret(new Vector3(-sideX,
                                  posY,
                                  sizeZ),
                      (-165), content, settings, difficulty);
            AddTurret(new Vector3(sideX,
                                  posY,
                                  sizeZ),
                      (165), content, settings, difficulty);

            // Sounds are registered here, after all six turrets exist, because AddTurret does not
            // register them.
            foreach (var enemy in this.turrets)
                Raldevel.Common.StupidLinker.SoundService.RegisterSounds(ref enemy.Ship.Sounds);
        }

        /// <summary>
        /// Creates one turret from the ship-space position and a target angle in degrees,
        /// converting the angle to radians for the turret. The same position is also written to the
        /// turret's body and then added to the list.
        /// </summary>
        void AddTurret(Vector3 position, float targetAngle, ContentManager content, LightSettings settings, int difficulty)
        {
            Enemy enemy = new Enemy();
            enemy.Ship = new TurretShipTurret(new CombinationModel("enemyships" + Path.DirectorySeparatorChar + "ufontykki", content, settings),
                difficulty, content, this, position, MathHelper.ToRadians(targetAngle));
            enemy.Ship.CollisionBody.Position = position;
            this.turrets.Add(enemy);
        }

        public override void AddChildrenToSystems(IUnitEngineService unitService)
        {
            foreach (Enemy enemy in this.turrets)
            {
                // Each turret gets its own AI instance. Ignoring this ship's Id keeps a turret's
                // body from colliding with the ship that carries it.
                enemy.AI = new EnemyAI(new HomingPattern(enemy.Ship) { HomingType = HomingType.PredictTurretAngle});
                enemy.AI.ShootAtBottom = true;
                unitService.RegisterShip(enemy.Ship);
                enemy.Ship.CollisionBody.AddToIgnore(this.Id);
            }
        }

        public override CollisionSkin CreateCollisionSkin()
        {
			// The hull shape has four parts: cylinders at z = -50, 0 and 50 along the ship's axis,
			// plus a sphere of size 80 at the origin.
			CollisionSkin skin = new CollisionSkin(new Cylinder(new Vector3(0, 0, -50), 100, 40));
            skin.AddSkinPart(new Cylinder(new Vector3(0, 0, 50), 100, 40));
			skin.AddSkinPart(new Cylinder(new Vector3(0, 0, 0), 110, 40));
			skin.AddSkinPart(new Sphere(Vector3.Zero, 80));
			
            return skin;
        }

        public override bool Update(ZGameTime zTime)
        {
            // The turrets are updated first, and only then does the ship's base update run in the
            // same frame.
            foreach (Enemy enemy in this.turrets)
                enemy.Update(zTime);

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
                // The flag reaches every turret before this ship, so turrets never outlive an
                // expired carrier.
                foreach (Enemy enemy in this.turrets)
                    enemy.Ship.HasExpired = value;

                base.HasExpired = value;
            }
        }

        /// <summary>
        /// Easy through Insane all return the same 12000 health with no weapon.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                null);
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                null);
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                null);
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                null);
        }

        private const int baseHealth = 12000;

        /// <summary>
        /// The turrets in the order AddTurret created them, from the -Z pair through the sides to
        /// the +Z pair.
        /// </summary>
        private List<Enemy> turrets = new List<Enemy>();

    }
}
