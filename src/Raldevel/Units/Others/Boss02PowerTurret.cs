/*
 * Defines a destructible boss turret that fires two blue power bullets per shot. It is set up as
 * an invisible solid body with a 28-unit sphere hitbox, and its kill is reported to the owning
 * Boss02 before base handling. The four difficulty methods build EnergyWeapons that share the
 * mount point, health and two-bullet count. They differ in the numeric arguments and speed, and
 * Easy uses flower bullets instead of blue power bullets. Unlike the other Boss02 turrets, the
 * weapons here receive the turret itself rather than ownerShip as their owner.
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
    public class Boss02PowerTurret : BaseTurret
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// Muzzle offset 80 units along negative Z, shared by all difficulty weapons.
        /// </summary>
        private Vector3 mountPosition = new Vector3(0, 0, -80);

        private string gunSound = "Explosion 02";

        /// <summary>
        /// Health used on every difficulty; 6500 makes this turret destructible, like the laser
        /// turret and bomb launcher.
        /// </summary>
        private int baseHealth = 6500;

        public Boss02PowerTurret(ZModel model, int difficulty, ContentManager content,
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
            mainGun.BulletAlignment = Alignment.HitPlayerOnly;
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(
                new Sphere(Vector3.Zero, 28));
        }

        /// <summary>
        /// Needs a Boss02 owner; any other type makes the as cast null, and the call throws before
        /// base.OnRegisterKill.
        /// </summary>
        public override void OnRegisterKill(StoryEventArgs e)
        {
            (ownerShip as Boss02).TurretKilled();

            base.OnRegisterKill(e);
        }
        #region Difficulty
        #region EnergyWeapon
        /// <summary>
        /// Easy builds its bullet data directly as FlowerBullet, while the other three levels call
        /// BulletData() for BluePower.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new EnergyWeapon(0.5f, 1, 1f, content, gunSound, this, BulletFactory.CreateData(BulletTypeEnum.FlowerBullet))
                        {
                            BulletCount = 2,
                            NormalSpeed = new SpeedData(275f),
                            MountPosition = mountPosition
                        });
        }

        /// <summary>
        /// The first two arguments go from 0.5 and 1 on Easy to 0.33333334 and 2 here, and 0.25 and
        /// 2 on Hard.
        /// </summary>
        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new EnergyWeapon(0.33333334f, 2, 3f, content, gunSound, this, BulletData())
                        {
                            BulletCount = 2,
                            NormalSpeed = new SpeedData(325f),
                            MountPosition = mountPosition
                        });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new EnergyWeapon(0.25f, 2, 0.75f, content, gunSound, this, BulletData())
                        {
                            BulletCount = 2,
                            NormalSpeed = new SpeedData(400f),
                            MountPosition = mountPosition
                        });
        }

        /// <summary>
        /// Insane passes the inherited flashDuration field as the first argument instead of a
        /// literal, with bullet speed 500.
        /// </summary>
        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new EnergyWeapon(flashDuration, 2, 0.65f, content, gunSound, this, BulletData())
                        {
                            BulletCount = 2,
                            NormalSpeed = new SpeedData(500f),
                            MountPosition = mountPosition
                        });
        }
        #endregion
        #endregion

        #region Weapon Data
        /// <summary>
        /// Returns the blue power bullet data used by Normal, Hard and Insane.
        /// </summary>
        protected static BulletData BulletData()
        {
            BulletData result =
                    BulletFactory.CreateData(BulletTypeEnum.BluePower);

            return result;
        }
        #endregion
    }
}
