/*
 * Defines a very durable boss turret that fires single big green laser bolts, and only while it is
 * inside the play box. The constructor turns the collision body into a heavy, solid, invisible
 * obstacle tied to the owning ship. The base turret builds the gun from one of the four difficulty
 * methods. All four create an EnergyWeapon with the same mount point and bullet data, and differ
 * only in the numeric arguments and bullet speed.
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
    public class Boss02BigTurret : BaseTurret
    {
        private const string gunSound = "Explosion 02";

        public float FireInterval { get; set; }

        public float WaitTime { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Muzzle offset shared by all four difficulty weapons. It sits 160 units along negative Z,
        /// farther out than the mounts of the other Boss02 turrets.
        /// </summary>
        private readonly Vector3 mountPosition = new Vector3(0, 0, -160);

        /// <summary>
        /// The same 9999999 health is passed on every difficulty, so difficulty changes only the
        /// gun and never how long the turret lasts.
        /// </summary>
        private int baseHealth = 9999999;

        public Boss02BigTurret(ZModel model, int difficulty, ContentManager content,
            float angle, Vector3 position, EnemyShip owner)
            : base(model, difficulty, content, owner, angle, MathHelper.ToRadians(55))
        {
            flashMultiplier = 200;
            Explosion = new MultiTargetExplosion(200, 200);
            outsideTimeAliveAfterBoxed = 500;
            ExplodingHealth = 0;
            Visible = false;
            // Places the turret at the given world position; the angle argument goes to the base
            // constructor instead.
            CollisionBody.Position = position;
            CollisionBody.Mass = 10000000000;
            Alignment = Alignment.Solid;
            // Ties the collision body to the owning ship's Id. This turret does not set
            // mainGun.Owner the way the smaller Boss02 turrets do.
            CollisionBody.Owner = owner.Id;
            // Bullets from this gun are aligned to hit only the player.
            mainGun.BulletAlignment = Alignment.HitPlayerOnly;
            model.Scale(3);
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(
                new Sphere(Vector3.Zero, 85f));
        }

        /// <summary>
        /// Guards the base firing logic with InsideBox, so while the turret is outside the box
        /// nothing in base.Shoot runs for that frame.
        /// </summary>
        public override void Shoot(ZGameTime zTime)
        {
            if(InsideBox)
            {
                base.Shoot(zTime);
            }
        }

        #region Difficulty
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new EnergyWeapon(1f, 1, 0.75f, content, gunSound, ownerShip, BulletData())
                        {
                            BulletCount = 1,
                            NormalSpeed = new SpeedData(400f),
                            MountPosition = mountPosition
                        });
        }

        /// <summary>
        /// Compared with Easy, only the third numeric argument (0.75 to 0.5) and the bullet speed
        /// (400 to 450) change.
        /// </summary>
        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new EnergyWeapon(1f, 1, 0.5f, content, gunSound, ownerShip, BulletData())
                        {
                            BulletCount = 1,
                            NormalSpeed = new SpeedData(450f),
                            MountPosition = mountPosition
                        });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new EnergyWeapon(1f, 1, 0.35f, content, gunSound, ownerShip, BulletData())
                        {
                            BulletCount = 1,
                            NormalSpeed = new SpeedData(550f),
                            MountPosition = mountPosition
                        });
        }

        /// <summary>
        /// Insane is the only level that changes the first two numbers, from 1 and 1 to 0.17 and 2.
        /// It also keeps Hard's 0.35 and raises bullet speed to 650.
        /// </summary>
        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                new EnergyWeapon(0.17f, 2, 0.35f, content, gunSound, ownerShip, BulletData())
                        {
                            BulletCount = 1,
                            NormalSpeed = new SpeedData(650f),
                            MountPosition = mountPosition
                        });
        }
        #endregion

        #region Weapon Data
        /// <summary>
        /// Asks BulletFactory for the big green laser data; every difficulty's weapon is built from
        /// this single call.
        /// </summary>
        protected static BulletData BulletData()
        {
            BulletData result =
                    BulletFactory.CreateData(BulletTypeEnum.BigGreenLaser);

            return result;
        }
        #endregion
    }
}
