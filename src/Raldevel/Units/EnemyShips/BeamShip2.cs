/*
 * Defines an enlarged beam ship with 3000 health, a mass of 11000 and a model scaled by 2.3. It
 * uses the same sound handling, beam weapon set-up and "instantbeam" override as the smaller beam
 * ship. Several offsets are the smaller ship's values multiplied by that 2.3 scale, so the muzzle,
 * the thruster mount and the main collision sphere line up with the enlarged model. Across
 * difficulties the boot time drops from 0.5 to 0.15 while the beam scale grows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using NFysics.Collisions;
using NFysics.Common;
using Raldevel.Physics;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Weapons;

namespace Raldevel.Units.EnemyShips
{
    public class BeamShip2 : EnemyShip
    {
        private const int baseHealth = 3000;
        private const string modelName = "beam";
        private const string soundName = "beamsound";
        private SoundEffectInstance beamSound;
        /// <summary>
        /// -69 is the smaller ship's muzzle offset of -30 times the 2.3 model scale.
        /// </summary>
        private Vector3 mountPosition = new Vector3(0, 0, -69);

        public BeamShip2(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            CollisionBody = NFysics.BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0.25f);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 60;
            CollisionBody.Height = 5f;
            CollisionBody.Mass = 11000;
            model.Scale(2.3f);
            ExplodingHealth = 700;
            Explosion = new MultiTargetExplosion(80, 100);
            Alignment = DordeRel.Common.Alignment.Hostile;
            MovementSpeed = new SpeedData(200, 1000, 500, 5f);
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, true, 0));

            // The mount is multiplied by the same 2.3 as the model, giving (0, 14.72, 48.3). The
            // separation of 28.7 is close to 12.5 × 2.3 = 28.75.
            thrusters.Add(new Graphics.TwinThruster()
            {
                EngineParticleInterval = 0.002f,
                MountPosition = new Vector3(0, 6.4f, 21) * 2.3f,
                ParticleSpeed = 800,
                Separation = 28.7f,
            });
        }

        public override string MovePattern
        {
            get
            {
                return base.MovePattern;
            }
            set
            {
                base.MovePattern = value;

                // Any pattern containing "instantbeam" replaces the difficulty's boot time with
                // 0.02, after the base setter has stored the pattern.
                if (MovePattern.Contains("instantbeam"))
                {
                    (mainGun as EnemyBeamWeapon).BootTime = 0.02f;
                }
            }
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // The main sphere's centre, 345 / 23f = 15 along z, is the smaller ship's 150 / 23f
            // scaled by 2.3. A second sphere of radius 23 at z = -30 extends the skin toward the
            // muzzle side.
            var cs = new CollisionSkin(new Sphere(new Vector3(0, 0, 345 / 23f), 42));
            cs.AddSkinPart(new Sphere(new Vector3(0, 0, -30), 23));
            return cs;
        }

        public override bool Update(ZGameTime zTime)
        {
            var state = this.state;
            // The attack sound starts only while the ship is still NotLoaded, and its handle is
            // kept for the volume update below and for Expired.
            if (state == ShipState.NotLoaded)
            {
                beamSound = Play3DSound(SoundOccurence.Attack);
            }
            if (beamSound != null)
            {
                // Recomputed every frame from the gun's own volume, the global sound setting and
                // gunVolume, so a changed setting reaches the playing sound.
                beamSound.Volume = mainGun.SoundVolume * GlobalSettings.GetSettings.SoundVolume * gunVolume;
            }
            return base.Update(zTime);
        }

        protected override void Expired()
        {
            // Base expiry first, then the beam sound is stopped. The null check covers a ship that
            // never got a sound instance.
            base.Expired();
            if (beamSound != null)
            {
                beamSound.Stop();
            }
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Easy sets no BeamScale, so the weapon keeps its own default. Normal, Hard and Insane
            // raise it to 1.1, 1.3 and 1.75, while boot time falls 0.5, 0.4, 0.3, 0.15.
            return new DifficultyProperty(baseHealth, new EnemyBeamWeapon(150, content, DordeRel.Common.Alignment.InvulnerableEnemy, modelName, soundName, this)
            {
                BulletCount = 1,
                Color = new Color(255, 255, 255),
                BootTime = 0.5f,
                MountPosition = mountPosition,
            });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new EnemyBeamWeapon(150, content, DordeRel.Common.Alignment.InvulnerableEnemy, modelName, soundName, this)
            {
                BulletCount = 1,
                Color = new Color(255, 255, 255),
                BootTime = 0.4f,
                MountPosition = mountPosition,
                BeamScale = 1.1f
            });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new EnemyBeamWeapon(150, content, DordeRel.Common.Alignment.InvulnerableEnemy, modelName, soundName, this)
            {
                BulletCount = 1,
                Color = new Color(255, 255, 255),
                BootTime = 0.3f,
                BeamScale = 1.3f,
                MountPosition = mountPosition,
            });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new EnemyBeamWeapon(150, content, DordeRel.Common.Alignment.InvulnerableEnemy, modelName, soundName, this)
            {
                BulletCount = 1,
                Color = new Color(255, 255, 255),
                BootTime = 0.15f,
                BeamScale = 1.75f,
                MountPosition = mountPosition
            });
        }
    }
}
