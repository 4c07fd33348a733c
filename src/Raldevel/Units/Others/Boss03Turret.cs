/*
 * Drives a Boss03 turret that fires pairs of pink-trail energy shots that hit only the player,
 * within a firing arc around its mounting yaw. Each frame Update takes the owner's TurretsShoot
 * flag for Shooting and turning speed. If the barrel has swung more than 60 degrees from the
 * mounting angle, Shooting becomes ForceFire instead. The base update then runs with that
 * decision. Difficulty methods vary the weapon's first and third constructor values and the bullet
 * speed; health and shot count stay the same.
 */
namespace Raldevel.Units.Others
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using NFysics.Common;
    using DordeRel.Common;
    using DordeRel.Graphics;
    using DordeRel.Graphics.Particles;
    using DordeRel.Audio;
    using Raldevel.Common;
    using Raldevel.Graphics;
    using Raldevel.Physics;
    using Raldevel.Units.EnemyShips;
    using Raldevel.Weapons;
    using Raldevel.Weapons.EnemyWeapons;



    public class Boss03Turret : BaseTurret
    {
        string gunSound = "ufoturretshot";
        /// <summary>
        /// Mounting yaw in radians, normalized once in the constructor and used as the centre of
        /// the 60 degree firing arc.
        /// </summary>
        readonly float angle;

        /// <summary>
        /// Lets the owner keep this turret firing while it points outside its arc.
        /// </summary>
        public bool ForceFire;

        /// <summary>
        /// Every difficulty uses this same muzzle offset.
        /// </summary>
        Vector3 mountPosition = new Vector3(0, -15f, -40);

        public Boss03Turret(
            ZModel model,
            int difficulty,
            ContentManager content,
            EnemyShip owner,
            Vector3 position,
            float angle)
            : base(model, difficulty, content, owner, angle, MathHelper.ToRadians(60f))
        {
            this.angle = angle;

            NFysics.Common.NMath.NormalizeRotation(ref this.angle);


            // Drops any sounds the base set up so that only this weapon's attack sound plays.
            this.Sounds.Clear();
            this.Sounds.Add(new DordeRel.Audio.SoundConnector(DordeRel.Audio.SoundOccurence.Attack, Difficulty.mainGun.Sound,
                false, gunVolume));

            // The body starts at the given position, already facing its mounting yaw because
            // InstantTurn applies the direction without a gradual turn.
            CollisionBody.Position = position;
            CollisionBody.Direction = NFysics.Common.NMath.NormalVectorFromYawAngle(angle);
            CollisionBody.InstantTurn();

            this.mainGun.BulletAlignment = Alignment.HitPlayerOnly;
        }

        public override bool Update(ZGameTime zTime)
        {
            // The owner must be a Boss03; both casts here use the result without a null check.
            Shooting = (ownerShip as Boss03).TurretsShoot;

            // When the owner holds fire, the turning speed drops to a tiny positive value, so the
            // turret stays nearly still.
            if ((ownerShip as Boss03).TurretsShoot)
                CollisionBody.TurningSpeed = 5;
            else
                CollisionBody.TurningSpeed = 0.000001f;

            // Compares the current facing yaw with the mounting yaw: with a mount of 0 and a
            // facing of 70 degrees the distance is 70 degrees in size, beyond the 60 degree limit,
            // so Shooting becomes ForceFire; at 30 degrees it keeps the owner's flag.
            float angleDist = NFysics.Common.NMath.AngleDistance(NFysics.Common.NMath.AngleFromVector(this.CollisionBody.Direction), this.angle);

            if (angleDist < -MathHelper.ToRadians(60f) || angleDist > MathHelper.ToRadians(60f))
            {
                Shooting = this.ForceFire;
            }


            // Runs after Shooting is settled, so the base sees this frame's firing decision.
            return base.Update(zTime);
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Bullet speed rises with difficulty (330, 375, 420, 520) while the first constructor
            // value falls (0.5, 0.25, 1/6, 1/6), as does the third (1.4, 1.1, 0.75, 0.5).
            return new DifficultyProperty(999999,
                new EnergyWeapon(0.5f, 2, 1.4f, content, gunSound, this, BulletData())

                {
                    BulletCount = 2,
                    NormalSpeed = new SpeedData(330, 1000, 1000, 1),
                    MountPosition = mountPosition,
                });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(999999,
                new EnergyWeapon(0.25f, 2, 1.1f, content, gunSound, this, BulletData())
                {
                    BulletCount = 2,
                    NormalSpeed = new SpeedData(375, 1000, 1000, 1),
                    MountPosition = mountPosition, 
                });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(999999,
                new EnergyWeapon(1f / 6, 2, .75f, content, gunSound, this, BulletData())
                {
                    BulletCount = 2,
                    NormalSpeed = new SpeedData(420, 1000, 1000, 1),
                    MountPosition = mountPosition, 
                });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(999999,
                new EnergyWeapon(1f / 6, 2, .5f, content, gunSound, this, BulletData())
                {
                    BulletCount = 2,
                    NormalSpeed = new SpeedData(520, 1000, 1000, 1),
                    MountPosition = mountPosition, 
                });
        }

        /// <summary>
        /// Returns fresh pink-trail bullet data on each call, so every weapon gets its own
        /// instance.
        /// </summary>
        protected static BulletData BulletData()
        {
            BulletData data = global::Raldevel.Weapons.BulletFactory.CreateData(BulletTypeEnum.PinkTrail);

            return data;
        }
    }
}
