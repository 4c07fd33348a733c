/*
 * Defines a boss rocket-launcher turret that other code positions through two public offset
 * vectors and arms by sequence index. Unlike a plain BaseTurret, it sets CanRegisterKill and so
 * can score, register its kill and explode, though its PointValue is -1. SetCoordinates places it
 * at the owner's position plus LiftVector3 and PositionVector3, oriented by the level's
 * coordinates, which are fetched from the service container on each call. Every difficulty builds
 * a RocketPatternWeapon from pattern level 1 to 4 with three rocket types.
 */
namespace Raldevel.Units.Others
{
    using System.Collections.Generic;
    using DordeRel.Audio;
    using DordeRel.Common;
    using DordeRel.Graphics;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using NFysics.Collisions;
    using NFysics.Common;
    using Raldevel.Level;
    using Raldevel.Physics;
    using Raldevel.Units.EnemyShips;
    using Raldevel.Weapons;

    ///////////////////////////////////////////////////////////////////////////////////////////
    // Boss Turret
    ///////////////////////////////////////////////////////////////////////////////////////////
    public class Boss01RocketLauncherTurret : BaseTurret
    {
        //////////////////////////////////////
        // Customs
        //////////////////////////////////////
        private const string patternFileName = "boss01rocketpattern";
        private const float damage = 15;
        private const string textureName = "simplerocket";
        /// <summary>
        /// Health is set far above that of the other turrets, so this launcher is hard to destroy
        /// by damage alone.
        /// </summary>
        private const int baseHealth = 9999999;


        //////////////////////////////////////
        // Properties
        //////////////////////////////////////
        public Vector3 PositionVector3 = Vector3.Zero;
        /// <summary>
        /// Both offsets are added to the owner's position by SetCoordinates. They start at zero, so
        /// by default the launcher sits at the owner's centre.
        /// </summary>
        public Vector3 LiftVector3 = Vector3.Zero;
        /// <summary>
        /// Public and per instance; the difficulty methods read it as the weapon's mount point.
        /// </summary>
        public Vector3 mountPosition = Vector3.Forward * 45;


        //////////////////////////////////////
        // Constructor
        //////////////////////////////////////
        public Boss01RocketLauncherTurret(ZModel model, int difficulty, ContentManager content, EnemyShip owner) :
            base(model, difficulty, content, owner, 0, 10)
        {
            this.CollisionBody.TurningSpeed = 5;
            this.Shooting = false;
            this.Sounds.Add(new SoundConnector(SoundOccurence.Attack, this.mainGun.Sound, false, gunVolume));
            // Setting CanRegisterKill lets this turret's own explosion, score and kill event run
            // in BaseTurret.
            this.CanRegisterKill = true;
            this.PointValue = -1;
            this.Explosion = new MultiTargetExplosion(45, 45);
            model.Scale(1.5f);
        }

        /// <summary>
        /// Picks the rocket pattern sequence by index. mainGun must be the RocketPatternWeapon that
        /// every difficulty here builds, or the cast gives null.
        /// </summary>
        public void EquipWeapon(int index)
        {
            (this.mainGun as RocketPatternWeapon).Sequence = index;
        }


        protected override void SetCoordinates()
        {
            // The level's orientation is used instead of the owner's, so the launcher stays
            // aligned with the level while it follows the owner's position.
            ILevelService ls = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            this.CollisionBody.Coordinates.Update(this.ownerShip.CollisionBody.Position + LiftVector3 + PositionVector3, ls.Coordinates.Orientation);
            this.CollisionBody.UpdatePosition();
        }


        /// <summary>
        /// The difficulties differ only in the pattern level read from the file, from 1 to 4.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(content, "minirocketlaunch", this,
                BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateRocketData()) { MountPosition = this.mountPosition });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(content, "minirocketlaunch", this,
                BulletPatternFactory.ReadPatterns(content, 2, patternFileName), CreateRocketData()) { MountPosition = this.mountPosition });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(content, "minirocketlaunch", this,
                BulletPatternFactory.ReadPatterns(content, 3, patternFileName), CreateRocketData()) { MountPosition = this.mountPosition });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(content, "minirocketlaunch", this,
                BulletPatternFactory.ReadPatterns(content, 4, patternFileName), CreateRocketData()) { MountPosition = this.mountPosition });
        }

        /// <summary>
        /// A new list is built on each call, with three rocket types in the fixed order Rocket,
        /// ForestRocket, YellowRocket.
        /// </summary>
        protected static List<RocketData> CreateRocketData()
        {
            List<RocketData> rockets = new List<RocketData>();
            rockets.Add(BulletFactory.CreateRocketData(RocketTypeEnum.Rocket));
            rockets.Add(BulletFactory.CreateRocketData(RocketTypeEnum.ForestRocket));
            rockets.Add(BulletFactory.CreateRocketData(RocketTypeEnum.YellowRocket));

            return rockets;
        }
    }
}
