/*
 * Defines a heavy triangular hostile ship that carries three turret ships as children. The
 * constructor builds each turret as an Enemy holding a TriangleTurret at its own offset and angle,
 * gives it a homing AI and registers its sounds. The parent then drives the children:
 * AddChildrenToSystems registers their ships with the unit service, Update updates all three
 * turrets before the hull, and setting HasExpired passes the value to every turret. The hull
 * itself has 10000 health and a null weapon at every difficulty.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics.Collisions;
using NFysics.Common;
using Raldevel.Graphics;
using Raldevel.Physics;
using DordeRel.Common;
using DordeRel.Graphics;

namespace Raldevel.Units.EnemyShips
{
    public class BigTriangle : EnemyShip
    {
        private const int baseHealth = 10000;
        /// <summary>
        /// Fixed at three slots. The constructor fills each one, and Update, HasExpired and
        /// AddChildrenToSystems index 0 to 2 directly, so changing the count means editing all of
        /// them.
        /// </summary>
        private Enemy[] turrets = new Enemy[3];

        public BigTriangle(ZModel model, int difficulty, ContentManager content, LightSettings settings)
            : base(model, difficulty, content)
        {
            // Clearing the list first leaves only the ambient connector added below on the hull.
            Sounds.Clear();
            CollisionBody = NFysics.BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0f);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 128500;
            ExplodingHealth = 400;
            Explosion = new MultiTargetExplosion(105, 115);
            Alignment = DordeRel.Common.Alignment.Hostile;
            MovementSpeed = new SpeedData(95, 120, 120, 3, 0.3f, 0.3f);
            thrusters.Add(new TwinThruster()
                              {
                                  EngineParticleInterval = 0.002f,
                                  MountPosition = new Vector3(0, 0, 38),
                                  Separation = 10,
                                  ParticleSpeed = 800,
                                  ThrustScatter = 150
                              });
            Sounds.Add(new DordeRel.Audio.SoundConnector(DordeRel.Audio.SoundOccurence.Ambient, "gas_stove_01", true));

            // Each turret loads its own CombinationModel from "enemyships", the platform's path
            // separator and "trianglegun", with the lighting settings passed in. One sits at x 105
            // with 120 degrees (about 2.094 radians), one at x -105 with -120 degrees, and one at
            // z -42 with 0.
            turrets[0] = new Enemy();
            turrets[0].Ship = new Others.TriangleTurret(new CombinationModel("enemyships" + Path.DirectorySeparatorChar +
                                                          "trianglegun", content, settings),
                                    difficulty, content, this, new Vector3(105, 0, 25), MathHelper.ToRadians(120));
            turrets[1] = new Enemy();
            turrets[1].Ship = new Others.TriangleTurret(new CombinationModel("enemyships" + Path.DirectorySeparatorChar +
                                                          "trianglegun", content, settings),
                                    difficulty, content, this, new Vector3(-105, 0, 25), MathHelper.ToRadians(-120));
            turrets[2] = new Enemy();
            turrets[2].Ship = new Others.TriangleTurret(new CombinationModel("enemyships" + Path.DirectorySeparatorChar +
                                                          "trianglegun", content, settings),
                                    difficulty, content, this, new Vector3(0, 0, -42), 0);

            // Every turret uses the PredictTurretAngle homing type. Its sounds are passed by
            // reference, so the service may assign a new list to the turret ship's Sounds field.
            foreach (var turret in turrets)
            {
                turret.AI = new AI.EnemyAI(new AI.HomingPattern(turret.Ship)
                                    {
                                        HomingType = AI.HomingType.PredictTurretAngle
                                    });
                Common.StupidLinker.SoundService.RegisterSounds(ref turret.Ship.Sounds);
            }
        }

        public override void AddChildrenToSystems(Level.IUnitEngineService unitService)
        {
            // Registers only the three turret ships; the Enemy wrappers that hold them stay in
            // this ship's array.
            unitService.RegisterShip(turrets[0].Ship);
            unitService.RegisterShip(turrets[1].Ship);
            unitService.RegisterShip(turrets[2].Ship);
        }

        public override bool Killed
        {
            get
            {
                return base.Killed;
            }
            set
            {
                CollisionBody.Rollmultiplier = flashDuration;
                base.Killed = value;
            }
        }

        public override bool Update(ZGameTime zTime)
        {
            // Each turret is updated through its Enemy wrapper before the hull's base update, so
            // all four advance in the same call.
            turrets[0].Update(zTime);
            turrets[1].Update(zTime);
            turrets[2].Update(zTime);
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
                // The value goes to the turrets before the hull, so they expire together with it.
                // The getter reports only the hull's own state.
                turrets[0].Ship.HasExpired = value;
                turrets[1].Ship.HasExpired = value;
                turrets[2].Ship.HasExpired = value;
                base.HasExpired = value;
            }
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // A central cylinder shifted 10 units along Vector3.Forward, which is z -10. Two side
            // cylinders sit at x -70 and x 70, z 15, and take 60 where the central one takes 100.
            var cs = new CollisionSkin(new Cylinder(Vector3.Forward * 10, 100, 40));
            cs.AddSkinPart(new Cylinder(new Vector3(-70, 0, 15), 60, 40));
            cs.AddSkinPart(new Cylinder(new Vector3(70, 0, 15), 60, 40));
            return cs;
        }

        /// <summary>
        /// Every difficulty returns 10000 health with a null weapon, so the hull carries no gun at
        /// any difficulty.
        /// </summary>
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
