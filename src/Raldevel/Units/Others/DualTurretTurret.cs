/*
 * Drives a twin-barrel turret whose weapon fires two TrailingArrowBullet shots 25 units apart,
 * with the "Laser beam 01" sound and an additive particle trail. Each difficulty gives it health 1
 * and differs only in the weapon's first three constructor values and the bullet speed. The
 * trail's particle count and length shrink when high-quality particles are off in the global
 * settings. Collisions use one sphere of radius 40, and the model is scaled by 1.75.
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
    using System;
    using Raldevel;
    using Raldevel.Common;
    using Raldevel.Graphics;
    using Raldevel.Units.EnemyShips;
    using Raldevel.Weapons;
    using Raldevel.Weapons.EnemyWeapons;

    public class DualTurretTurret : BaseTurret
    {
        /// <summary>
        /// Distance between the two bullets of each shot, shared by all difficulties.
        /// </summary>
        const float separation = 25;

        /// <summary>
        /// Muzzle offset shared by all four difficulty weapons.
        /// </summary>
        Vector3 mountPosition = new Vector3(0, 15f, -50);

        public DualTurretTurret(ZModel model, int difficulty, ContentManager content, EnemyShip owner)
            : base(model, difficulty, content, owner, 0, 10)
        {
            // Keeps only the attack sound of the weapon built for the current difficulty.
            this.Sounds.Clear();
            this.Sounds.Add(new DordeRel.Audio.SoundConnector(DordeRel.Audio.SoundOccurence.Attack, Difficulty.mainGun.Sound, false, gunVolume));

            model.Scale(1.75f);

            // Offsets the body 15 units down along y.
            CollisionBody.TangentPosition = new Vector3(0, -15f, 0);
            // Sets BlasterLast to -1 right after construction, the same value Boss04Turret sets
            // each time it mounts a gun.
            mainGun.BlasterLast = -1;
        }

        public override NFysics.Collisions.CollisionSkin CreateCollisionSkin()
        {
            // A single sphere part, radius 40, centred on the body origin.
            return new NFysics.Collisions.CollisionSkin((NFysics.Collisions.ICollSkinPart)
                new NFysics.Collisions.Sphere(Vector3.Zero, 40));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Speeds run 550, 625, 700, 775 across difficulties. The first value is 1/8, 1/8, 1/3,
            // 1/4, the second 1, 1, 2, 2 and the third 1.5, 1, 1, 0.5.
            return new DifficultyProperty(1,
                new EnergyWeapon(1f / 8, 1, 1.5f, content, "Laser beam 01", this, BulletData(), ParticleSettings())

                {
                    BulletCount = 2,
                    NormalSpeed = new SpeedData(550, 10000, 10000, 1),
                    Separation = separation,
                    MountPosition = mountPosition,

                });
        }
        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(1,
                new EnergyWeapon(1f / 8, 1, 1, content, "Laser beam 01", this, BulletData(), ParticleSettings())
                {
                    BulletCount = 2,
                    NormalSpeed = new SpeedData(625, 10000, 10000, 1),
                    Separation = separation,
                    MountPosition = mountPosition,
                });
        }
        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(1,
                new EnergyWeapon(1f / 3, 2, 1, content, "Laser beam 01", this, BulletData(), ParticleSettings())
                {
                    BulletCount = 2,
                    NormalSpeed = new SpeedData(700, 10000, 10000, 1),
                    Separation = separation,
                    MountPosition = mountPosition,
                });
        }
        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(1,
                new EnergyWeapon(1f / 4, 2, .5f, content, "Laser beam 01", this, BulletData(), ParticleSettings())
                {
                    BulletCount = 2,
                    NormalSpeed = new SpeedData(775, 10000, 10000, 1),
                    Separation = separation,
                    MountPosition = mountPosition,
                });
        }

        /// <summary>
        /// Reads the global settings each time it is called, so a weapon built after a settings
        /// change picks up the new trail size.
        /// </summary>
        protected ParticleSettings2 ParticleSettings()
        {
            int baseParticleCount = 1000;
            float baseDuration = 0.25f;

            // Without high-quality particles the duration halves to 0.125 seconds and the count
            // drops by integer division to 1000 / 3 = 333.
            if (!GlobalSettings.GetSettings.HQParticles)
            {
                baseDuration *= 0.5f;
                baseParticleCount /= 3;
            }

            // Fresh bullet data is built here only to read its TextureName, so the trail matches
            // the bullet texture.
            return new ParticleSettings2(BulletData().TextureName, baseParticleCount)
            {
                BlendState = BlendState.Additive,
                Duration = TimeSpan.FromSeconds(baseDuration),
            };
        }

        /// <summary>
        /// Returns fresh TrailingArrowBullet data on each call.
        /// </summary>
        protected static BulletData BulletData()
        {
            BulletData data = global::Raldevel.Weapons.BulletFactory.CreateData(BulletTypeEnum.TrailingArrowBullet);

            return data;
        }
    }
}
