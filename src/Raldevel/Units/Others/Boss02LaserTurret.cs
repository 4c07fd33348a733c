/*
 * Defines a destructible boss turret that fires single small laser shots at the player. It is set
 * up the same way as the other Boss02 side turrets: invisible, solid, with a 28-unit sphere
 * hitbox. Its kill is reported to the owning Boss02 before base handling. The four difficulty
 * methods share health, mount and bullet data; each builds an EnergyWeapon whose third argument
 * shrinks and whose bullet speed grows as difficulty rises.
 */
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
    public class Boss02LaserTurret : BaseTurret
    {
        private const string gunSound = "Explosion 02";

        public float FireInterval { get; set; }

        public float WaitTime { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Muzzle offset 100 units along negative Z, passed to every difficulty's weapon.
        /// </summary>
        private readonly Vector3 mountPosition = new Vector3(0, 0, -100);

        /// <summary>
        /// Health is a constant here, the same 6500 as the other destructible Boss02 turrets.
        /// </summary>
        private const int baseHealth = 6500;

        /// <summary>
        /// The last base argument, 1.0471976, is pi/3 in radians (60 degrees), written as a literal
        /// where the sibling turrets call MathHelper.ToRadians.
        /// </summary>
        public Boss02LaserTurret(ZModel model, int difficulty, ContentManager content,
            float angle, Vector3 position, EnemyShip owner)
            : base(model, difficulty, content, owner, angle, 1.0471976f)
        {
            CanRegisterKill = true;
            flashMultiplier = 200;
            Explosion = new MultiTargetExplosion(75, 75);
            outsideTimeAliveAfterBoxed = 500;
            ExplodingHealth = 0;
            Visible = false;
            CollisionBody.Position = position;
            CollisionBody.CollisionType = NFysics.Common.CollisionTypes.YAlignedRigid;
            Alignment = Alignment.Solid;
            // The gun is owned by this turret's Id, while the weapon itself was constructed with
            // ownerShip.
            mainGun.Owner = Id;
            mainGun.BulletAlignment = Alignment.HitPlayerOnly;
            // Scale 1 is passed to the model, compared with 3 on the big turret.
            model.Scale(1);
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(
                new Sphere(Vector3.Zero, 28));
        }

        /// <summary>
        /// Requires a Boss02 owner; for any other ship, the as cast yields null and the call
        /// throws. The boss is told first, and the base kill logic runs afterwards.
        /// </summary>
        public override void OnRegisterKill(StoryEventArgs e)
        {
            (ownerShip as Boss02).TurretKilled();

            base.OnRegisterKill(e);
        }

        #region Difficulty
        /// <summary>
        /// Across difficulties the third argument goes 1.8, 1.4, 1.0 and then 1 on Insane, while
        /// bullet speed goes 300, 375, 450, 520.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new EnergyWeapon(1f, 1, 1.8f, content, gunSound, ownerShip, BulletData())
                        {
                            BulletCount = 1,
                            NormalSpeed = new SpeedData(300f),
                            MountPosition = mountPosition
                        });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new EnergyWeapon(1f, 1, 1.4f, content, gunSound, ownerShip, BulletData())
                        {
                            BulletCount = 1,
                            NormalSpeed = new SpeedData(375f),
                            MountPosition = mountPosition
                        });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new EnergyWeapon(1f, 1, 1.0f, content, gunSound, ownerShip, BulletData())
                        {
                            BulletCount = 1,
                            NormalSpeed = new SpeedData(450f),
                            MountPosition = mountPosition
                        });
        }

        /// <summary>
        /// Insane alone changes the first two arguments, to 0.6 and 6, instead of 1 and 1.
        /// </summary>
        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new EnergyWeapon(0.6f, 6, 1, content, gunSound, ownerShip, BulletData())
                        {
                            BulletCount = 1,
                            NormalSpeed = new SpeedData(520f),
                            MountPosition = mountPosition
                        });
        }
        #endregion

        #region Weapon Data
        /// <summary>
        /// Returns the small laser bullet data from BulletFactory; all difficulties use it.
        /// </summary>
        protected static BulletData BulletData()
        {
            BulletData result =
                    BulletFactory.CreateData(BulletTypeEnum.SmallLaser);

            return result;
        }
        #endregion
    }
}
