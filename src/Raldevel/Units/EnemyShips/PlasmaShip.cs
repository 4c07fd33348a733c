/*
 * Defines a hostile ship armed with multi-shot plasma launchers whose bullet count, speed and mode
 * depend on difficulty. On Insane it builds two launchers and swaps its main gun between them on
 * every update, so their different spreads interleave. On the other difficulties it keeps the
 * single launcher that the difficulty method returns.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Units.Others;
using Raldevel.Graphics;
using Raldevel.Weapons;
using Raldevel.Weapons.EnemyWeapons;
using Raldevel.Physics;
using DordeRel.Graphics.Particles;
using NFysics.Collisions;

namespace Raldevel.Units.EnemyShips
{
    public class PlasmaShip : EnemyShip
    {
        const int baseHealth = 1500;
        const string textureName = "plasma";
        const float damage = 25f;
        /// <summary>
        /// These two launchers are only assigned by Insane. On any other difficulty they stay null
        /// and Update leaves mainGun alone.
        /// </summary>
        WeaponSystem gun1;
        WeaponSystem gun2;
        readonly Color weaponColor = new Color(200, 255, 255);

        /// <summary>
        /// This flag starts as true, so the first update switches to gun2. The flag then flips on
        /// each frame: gun2, gun1, gun2, and so on.
        /// </summary>
        bool usinggun1 = true;

        public PlasmaShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 3500f;
            ExplodingHealth = 650f;
            Explosion = new MultiTargetExplosion(65, 70);

            MovementSpeed = new NFysics.Common.SpeedData(200, 400, 1000, 5);

            // The engine particle interval works out to 0.002 / 0.6 ≈ 0.0033.
            thrusters.Add(new PlasmaShipThruster() { EngineParticleInterval = 0.002f / 0.6f, MountPosition = new Vector3(0f, 0f, 43f), ParticleSpeed = 800, ThrustScatter = 100 });
        }

        public override bool Update(ZGameTime zTime)
        {
            // Checking gun1 for null is how Update tells the Insane setup from the others.
            if (gun1 != null)
            {
                if (usinggun1)
                    mainGun = gun2;
                else
                    mainGun = gun1;
                usinggun1 = !usinggun1;
            }
            return base.Update(zTime);
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(Vector3.Zero, 45));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Easy and Normal both fire 3 bullets with 1.5 as the third argument; they differ only
            // in the EasyMode flag.
            return new DifficultyProperty(baseHealth, new MultiPlasmaLauncher(1f / 120f, 1, 1.5f, damage, content, textureName, "", this, ParticleSettings()) { BulletCount = 3, Color = weaponColor, EasyMode = true });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new MultiPlasmaLauncher(1f / 120f, 1, 1.5f, damage, content, textureName, "", this, ParticleSettings()) { BulletCount = 3, Color = weaponColor, EasyMode = false });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            // Hard fires 5 bullets, uses 1 in place of 1.5 as the third argument, and caps bullet
            // speed at 550.
            return new DifficultyProperty(baseHealth, new MultiPlasmaLauncher(1f / 120f, 1, 1f, damage, content, textureName, "", this, ParticleSettings()) { BulletCount = 5, Color = weaponColor, EasyMode = true, MaxSpeed = 550 });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            // The first Insane launcher fires 5 bullets at up to 650. The second fires 3 bullets
            // with EasyMode off at up to 400. Both use flashDuration as the first argument, where
            // the other difficulties use 1/120.
            gun1 = (new MultiPlasmaLauncher(flashDuration, 1, 1f, damage, content, textureName, "", this, ParticleSettings()) { BulletCount = 5, Color = weaponColor, EasyMode = true, MaxSpeed = 650 });
            gun2 = (new MultiPlasmaLauncher(flashDuration, 1, 1f, damage, content, textureName, "", this, ParticleSettings()) { BulletCount = 3, Color = weaponColor, EasyMode = false, MaxSpeed = 400 });
            // Only gun1 goes into the difficulty property; gun2 is reached only through the swap
            // in Update.
            return new DifficultyProperty(baseHealth, gun1);
        }
        protected static ParticleSettings2 ParticleSettings()
        {
            // Each call creates new additive-blended settings using the whiteball3 texture, with
            // each particle lasting 0.35 seconds.
            return new ParticleSettings2(@"whiteball3", 2000)
            {
                BlendState = BlendState.Additive,
                Duration = TimeSpan.FromSeconds(0.35f)
            };
        }

    }
}
