/*
 * Builds a large twin-barrel turret for a Boss04 owner: every geometric constant is the
 * DualTurretTurret value multiplied by scale (1.5). That covers the muzzle offset, the model scale
 * and the body's tangent offset; the separation is also 25 × 1.5. Each difficulty makes an
 * EnergyWeapon with health 1 that fires two TrailingArrowBullet shots with the "Laser beam 01"
 * sound. Each shot leaves an additive particle trail built by ParticleSettings. Collisions use a
 * single sphere of radius 60 centred on the body.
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
    using Raldevel.Physics;
    using Raldevel.Units.EnemyShips;
    using Raldevel.Weapons;
    using Raldevel.Weapons.EnemyWeapons; 

    public class Boss04DualTurretTurret : BaseTurret
    {
        const float scale = 1.5f;
        const float separation = 37.5f;

        /// <summary>
        /// Works out to (0, 22.5, -75); all four difficulty weapons share it.
        /// </summary>
        Vector3 mountPosition = new Vector3(0, 15f, -50) * scale;

        public Boss04DualTurretTurret(ZModel model, int difficulty, ContentManager content, EnemyShip owner)
            : base(model, difficulty, content, owner, 0, 10)
        {
            // Replaces whatever sounds the base added with the attack sound of the weapon chosen
            // for this difficulty.
            this.Sounds.Clear();
            this.Sounds.Add(new DordeRel.Audio.SoundConnector(DordeRel.Audio.SoundOccurence.Attack, Difficulty.mainGun.Sound,false, gunVolume));
           
            // The model is scaled by 1.75 × 1.5 = 2.625.
            model.Scale(1.75f*scale);
            
            // Works out to (0, -22.5, 0).
            CollisionBody.TangentPosition = new Vector3(0, -15f, 0)* scale;
        }

        public override NFysics.Collisions.CollisionSkin CreateCollisionSkin()
        {
            // A single sphere part, radius 60, centred on the body origin.
            return new NFysics.Collisions.CollisionSkin((NFysics.Collisions.ICollSkinPart)
                new NFysics.Collisions.Sphere(Vector3.Zero, 60));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Easy passes scale (1.5) as the third weapon value. Normal passes 1, Hard 0.75 and
            // Insane 0.5. Speed climbs 550, 675, 725, 775.
            return new DifficultyProperty( 1,
                new EnergyWeapon(0.125f, 1, scale, content, "Laser beam 01", this, BulletData(), ParticleSettings())
                {
                    BulletCount = 2,
                    NormalSpeed = new SpeedData(550, 10000, 10000, 1),
                    Separation = separation,
                    MountPosition = mountPosition,
                    
                });
        }
        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty( 1,
                new EnergyWeapon(0.125f, 1,1, content, "Laser beam 01", this, BulletData(), ParticleSettings())
                {
                    BulletCount =2,
                    NormalSpeed = new SpeedData(675, 10000, 10000, 1),
                    Separation = separation,
                    MountPosition = mountPosition,
                });
        }
        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(1,
                new EnergyWeapon(1f / 3, 2,.75f, content, "Laser beam 01", this, BulletData(), ParticleSettings())
                {
                    BulletCount = 2,
                    NormalSpeed = new SpeedData(725, 10000, 10000, 1),
                    Separation = separation,
                    MountPosition = mountPosition,
                });
        }
        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty( 1,
                new EnergyWeapon(1f/ 4, 3, .5f, content, "Laser beam 01", this, BulletData(), ParticleSettings()) 
                {
                    BulletCount = 2,
                    NormalSpeed = new SpeedData(775, 10000, 10000, 1),
                    Separation = separation,
                    MountPosition = mountPosition,
                });
        }

        /// <summary>
        /// Shares its texture with the bullets by building fresh bullet data only to read
        /// TextureName. Every difficulty gets a 3000-particle trail lasting 0.25 seconds, drawn
        /// with additive blending.
        /// </summary>
        protected ParticleSettings2 ParticleSettings()
        {
            return new ParticleSettings2(BulletData().TextureName, 3000)
            {
                BlendState = BlendState.Additive,
                Duration = TimeSpan.FromSeconds(0.25f),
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
