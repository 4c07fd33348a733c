/*
 * Defines a destructible boss component that launches glowing dark-red bombs following patterns
 * read from a content file. Each difficulty method passes its own level number (1 to 4) to
 * BulletPatternFactory, so harder levels read different pattern sets from the same file. All
 * levels share the same health and rocket data. When the turret's kill is registered, it first
 * notifies the owning Boss02 through TurretKilled and then runs the base kill handling, so the
 * boss can track how many of its turrets are gone.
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
using Raldevel.Player;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;
using NFysics;
using Raldevel.AI;

namespace Raldevel.Units.Others
{
    public class Boss02BombLauncher : BaseTurret
    {
        /// <summary>
        /// Content name of the pattern file read by every difficulty method; only the level number
        /// passed with it changes.
        /// </summary>
        private const string patternFileName = "boss02launcherpattern";

        public float FireInterval { get; set; }

        public float WaitTime { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Static, so one muzzle offset, 60 units along negative Z, is shared by every launcher
        /// instance. The constructor also assigns it straight to mainGun, in addition to anything
        /// the weapon sets up itself.
        /// </summary>
        private static readonly Vector3 mountPosition = new Vector3(0, 0, -60);

        /// <summary>
        /// Health used on every difficulty; unlike the big turret, 6500 lets players destroy it.
        /// </summary>
        private int baseHealth = 6500;

        public Boss02BombLauncher(ZModel model, int difficulty, ContentManager content, Vector3 position,
            float angle, EnemyShip owner)
            : base(model, difficulty, content, owner, angle, MathHelper.ToRadians(30))
        {
            // Lets this turret's destruction raise OnRegisterKill, which is how the boss hears
            // about it.
            CanRegisterKill = true;
            flashMultiplier = 200;
            Explosion = new MultiTargetExplosion(75, 75);
            outsideTimeAliveAfterBoxed = 500;
            ExplodingHealth = 0;
            Visible = false;
            CollisionBody.Position = position;
            CollisionBody.CollisionType = NFysics.Common.CollisionTypes.YAlignedRigid;
            Alignment = Alignment.Solid;
            // Sets the gun's owner to this turret's own Id, while the weapon itself was
            // constructed with ownerShip.
            mainGun.Owner = Id;
            mainGun.MountPosition = mountPosition;
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(
                new Sphere(Vector3.Zero, 28));
        }

        /// <summary>
        /// The owner must be a Boss02: the as cast gives null for any other ship, and the call then
        /// throws before base.OnRegisterKill runs. TurretKilled is called first, so the boss is
        /// notified before the base kill handling.
        /// </summary>
        public override void OnRegisterKill(StoryEventArgs e)
        {
            (ownerShip as Boss02).TurretKilled();

            base.OnRegisterKill(e);
        }

        #region Difficulty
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

        /// <summary>
        /// Each level differs only in the pattern level read from the file; Hard reads level 3.
        /// </summary>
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
        /// Builds a one-entry list, so every pattern fires the same bomb type. The list is rebuilt
        /// on each call, once per difficulty method used.
        /// </summary>
        protected static List<RocketData> CreateRocketData()
        {
            var result = new List<RocketData>{
                new RocketData(30, "dabomb", 0.9f, 11,
                    new SpeedData(500, 300, 400))
                    {
                        // Hitbox sits 12 units along negative Z from the rocket's origin.
                        // AddOwnerSpeed is combined with the glow flag, and the explosion radius
                        // is 55.
                        HitboxPos = new Vector3(0, 0, -12),
                        Types = SecondaryTypes.AddOwnerSpeed | SecondaryTypes.GlowingRocket,
                        GlowColor = Color.DarkRed,
                        ExplosionRadius = 55
                    }};

            return result;
        }
        #endregion
    }
}
