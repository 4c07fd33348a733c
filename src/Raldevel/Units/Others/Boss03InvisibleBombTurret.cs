/*
 * Defines an unseen bomb dropper for the third boss that rides along with the boss ship and drops
 * bombs in patterns. Each frame, SetCoordinates moves it to the ship's position plus two public
 * offset vectors, points it straight down, and copies the boss's DropBombs flag into Shooting.
 * Draw and SetFlash are empty, so it never renders or flashes. It has 9999999 health, does not
 * register kills, and has a point value of -1. Callers pick the active bomb pattern with
 * EquipWeapon.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Physics;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;

namespace Raldevel.Units.Others
{
    public class Boss03InvisibleBombTurret : BaseTurret
    {
        private const string patternFileName = "boss03bombpattern";

        /// <summary>
        /// Offset from the ship's position, added together with LiftVector3 each frame; callers can
        /// change either at any time.
        /// </summary>
        public Vector3 PositionVector3 = Vector3.Zero;

        public Vector3 LiftVector3 = Vector3.Zero;

        /// <summary>
        /// World matrix looking along Vector3.Down with Vector3.Backward as up, reused on every
        /// positioning step so bombs leave facing downward.
        /// </summary>
        private Matrix directionMatrix = Matrix.CreateWorld(Vector3.Zero,
                Vector3.Down, Vector3.Backward);

        private const int baseHealth = 9999999;

        public Boss03InvisibleBombTurret(ZModel model, int difficulty, ContentManager content,
            EnemyShip owner, float targetAngle)
            : base(model, difficulty, content, owner, targetAngle, MathHelper.ToRadians(30))
        {
            // Starts with shooting off until SetCoordinates copies in the boss's DropBombs value.
            CollisionBody.TurningSpeed = 5f;
            Shooting = false;
            // Plays the main gun's sound at gunVolume whenever an Attack occurs.
            Sounds.Add(new SoundConnector(SoundOccurence.Attack,
                            mainGun.Sound, false, gunVolume));
            CanRegisterKill = false;
            // Excluded from kill registration, with a point value of -1.
            PointValue = -1;
        }

        /// <summary>
        /// Sets the RocketPatternWeapon's sequence directly; the cast holds because every
        /// difficulty builds a RocketPatternWeapon, and index must name a sequence in the loaded
        /// patterns.
        /// </summary>
        public void EquipWeapon(int index)
        {
            (mainGun as RocketPatternWeapon).Sequence = index;
        }

        /// <summary>
        /// Overrides the base placement. Coordinates are updated before UpdatePosition, so the body
        /// follows the ship plus both offsets. The owner must be a Boss03, or the direct cast
        /// throws.
        /// </summary>
        protected override void SetCoordinates()
        {
            CollisionBody.Coordinates.Update(ownerShip.CollisionBody.Position + LiftVector3 + PositionVector3,
                ref directionMatrix);
            CollisionBody.UpdatePosition();

            Shooting = ((Boss03)Owner).DropBombs;
        }

        /// <summary>
        /// Left empty so the turret is never drawn.
        /// </summary>
        public override void Draw(GameTime gameTime, Camera cam)
        {
        }

        /// <summary>
        /// Left empty so damage never makes the turret flash.
        /// </summary>
        protected override void SetFlash(ZGameTime zTime)
        {
        }

        #region Difficulty
        /// <summary>
        /// Every level uses the same health and rocket data and differs only in the pattern level
        /// read from boss03bombpattern.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                            new RocketPatternWeapon(content, "minirocketlaunch", ownerShip,
                                BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
                                CreateRocketData()));
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new RocketPatternWeapon(content, "minirocketlaunch", ownerShip,
                    BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
                    CreateRocketData()));
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                            new RocketPatternWeapon(content, "minirocketlaunch", ownerShip,
                                BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
                                CreateRocketData()));
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                            new RocketPatternWeapon(content, "minirocketlaunch", ownerShip,
                                BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                                CreateRocketData()));
        }
        #endregion

        #region Weapon Data
        /// <summary>
        /// Single bomb type for every pattern, built anew on each call. It has the glow flag only,
        /// with no AddOwnerSpeed, and an explosion radius of 55.
        /// </summary>
        protected static List<RocketData> CreateRocketData()
        {
            var result = new List<RocketData>{
                new RocketData(25, "dabomb", 0.75f, 10,
                    new SpeedData(500f, 1100, 400))
                    {
                        // The hitbox sits 7.5 units along negative Z from the rocket's origin.
                        HitboxPos = new Vector3(0, 0, -7.5f),
                        Types = SecondaryTypes.GlowingRocket,
                        GlowColor = Color.DarkRed,
                        ExplosionRadius = 55
                    }};

            return result;
        }
        #endregion
    }
}
