/*
 * Defines a flying enemy whose own weapon slot is null at every difficulty level, so all of its
 * fire comes from one LaserTurret child. The constructor builds the turret's model, homing AI and
 * sounds, and AddChildrenToSystems registers the turret with the unit engine. Each Update ticks
 * the turret before the hull, and expiring the hull expires the turret too.
 */
using System;
using DordeRel.Graphics;
using Raldevel.AI;
using DordeRel.Audio;
using Raldevel.Graphics;
using Raldevel.Physics;
using Raldevel.Units.Others;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DordeRel.Common;
using Raldevel.Level;
using System.IO;
using NFysics;
using NFysics.Common;
using NFysics.Collisions;

namespace Raldevel.Units.EnemyShips
{
    /// <summary>
    /// Flying enemy spaceship, that has a LaserTurret mounted to it.
    /// </summary>
    public class LaserShip : EnemyShip
    {
        #region Paramaters
        /// <summary>
        /// Hit points for every difficulty level.
        /// </summary>
        const int baseHealth = 1300;
        #endregion

        #region Private & Protected Members

        /// <summary>
        /// The single turret. Its AI is created in the constructor, so it already exists when
        /// AddChildrenToSystems sets ShootAtBottom.
        /// </summary>
        Enemy turret;

        #endregion
        #region init

        public LaserShip(ZModel model, int difficulty, ContentManager content, LightSettings settings)
            : base(model,difficulty, content)
        {
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 10500;
            shipShape = new Vector3(0.5f, 0.5f, 0.8f);
            ExplodingHealth = 400;
            Explosion = new MultiTargetExplosion(65, 75);

            Alignment = Alignment.Hostile;
            MovementSpeed = new SpeedData(120f, 200f, 200f, 3f, 3, 3);
            thrusters.Add(new TwinThruster()
            {
                EngineParticleInterval = 0.00066666666f,
                MountPosition = new Vector3(0, -13, 73),
                Separation = 34f,
                ParticleSpeed = 800f,
                ThrustScatter= 150f,
            });

            Sounds.Clear();
            Sounds.Add(new SoundConnector(SoundOccurence.Explode, "CarExploding", false, 0.9f));

            turret = new Enemy();
            turret.Ship = new LaserTurret(new CombinationModel(@"enemyships" + Path.DirectorySeparatorChar+@"lasershipturret", content, settings), difficulty, content, this);
            // The turret homes by predicting world position.
            turret.AI = new EnemyAI(new HomingPattern(turret.Ship) { HomingType = HomingType.PredictWorld });

            Raldevel.Common.StupidLinker.SoundService.RegisterSounds(ref turret.Ship.Sounds);
        }
        #endregion

        /// <summary>
        /// The turret shoots at the bottom when MovePattern contains "bottomshoot"; the turret ship
        /// is registered with the unit engine either way.
        /// </summary>
        public override void AddChildrenToSystems(IUnitEngineService unitService)
        {
            if (MovePattern.Contains("bottomshoot"))
            {
                this.turret.AI.ShootAtBottom = true;
            }
            unitService.RegisterShip(turret.Ship);
        }
        #region Overrides

        public override bool Killed
        {
            get
            {
                return base.Killed;
            }
            // Every assignment, true or false, sets the body's roll multiplier from flashDuration
            // before the base setter runs. Unlike the mini-bosses, this setter makes no CreateLife
            // call.
            set
            {
                CollisionBody.Rollmultiplier = flashDuration;
                base.Killed = value;
            }
        }
        /// <summary>
        /// The turret is updated before the hull each frame.
        /// </summary>
        public override bool Update(ZGameTime zTime)
        {
            turret.Update(zTime);
            return base.Update(zTime);
        }

        public override bool HasExpired
        {
            get
            {
                return base.HasExpired;
            }
            // The turret ship expires whenever the hull does, before the base setter runs.
            set
            {
                turret.Ship.HasExpired = value;
                base.HasExpired = value;
            }
        }

        /// <summary>
        /// A single box from z -80 to z 60, since Vector3.Forward points along negative z.
        /// </summary>
        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new YawAlignedCuboid(Vector3.Forward * 80, Vector3.Backward * 60, 40, 50));
        }

        /// <summary>
        /// Every level passes null as the weapon, so the difficulty only affects health through
        /// baseHealth.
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

        #endregion
    }
}
