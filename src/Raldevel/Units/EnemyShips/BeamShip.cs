/*
 * Defines a hostile beam-firing ship whose weapon is an EnemyBeamWeapon built per difficulty.
 * Every difficulty uses the same damage argument, model, sound, colour and muzzle, with a shorter
 * boot time and a wider beam as difficulty rises. The constructor's attack sound entry takes the
 * sound of the difficulty's main gun. Update starts that sound while the ship is still NotLoaded
 * and then retunes its volume every frame, and Expired stops it. Setting a move pattern that
 * contains "instantbeam" cuts the gun's boot time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Graphics;
using Raldevel.Physics;
using Raldevel.Weapons;

namespace Raldevel.Units.EnemyShips
{
    public class BeamShip : EnemyShip
    {
        private const int baseHealth = 450;
        private const string modelName = "beam";
        private const string soundName = "beamsound";
        /// <summary>
        /// Handle to the attack sound, kept so Update can adjust its volume and Expired can stop
        /// it. It is null until Update starts the sound, and every use checks for null first.
        /// </summary>
        private SoundEffectInstance beamSound;
        /// <summary>
        /// Muzzle offset shared by all four difficulty weapons: 30 units along negative z.
        /// </summary>
        private Vector3 mountPosition = new Vector3(0, 0, -30);

        public BeamShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            CollisionBody = NFysics.BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 28f;
            CollisionBody.Height = 5f;
            CollisionBody.Mass = 2000;
            ExplodingHealth = 250;
            Explosion = new MultiTargetExplosion(50, 50);
            Alignment = DordeRel.Common.Alignment.Hostile;
            MovementSpeed = new SpeedData(250, 1000, 500, 5f);
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, true, 0));
            Sounds.Add(new SoundConnector(SoundOccurence.Ambient, "gas_stove_01", true));

            thrusters.Add(new TwinThruster()
            {
                EngineParticleInterval = 0.002f,
                MountPosition = new Vector3(0, 6.4f, 21),
                ParticleSpeed = 800,
                Separation = 12.5f,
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

                // The check reads the pattern back after the base setter has stored it, and the
                // ordinal, case-sensitive Contains matches any string with "instantbeam" in it.
                // The 0.02 boot time replaces the difficulty's value, and a later pattern without
                // the text does not restore it.
                if (MovePattern.Contains("instantbeam"))
                {
                    (mainGun as Weapons.EnemyBeamWeapon).BootTime = 0.02f;
                }
            }
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // The centre is 150 / 23f, a float division giving about 6.52 units along z; the
            // radius is 20.
            var collisionSkin = new CollisionSkin(new Sphere(new Vector3(0, 0, 150 / 23f), 20));
            return collisionSkin;
        }

        public override bool Update(ZGameTime zTime)
        {
            var state = this.state;
            // The attack sound is started only while the state is still NotLoaded. The returned
            // instance is kept so later frames can adjust and stop it.
            if (state == ShipState.NotLoaded)
            {
                beamSound = Play3DSound(SoundOccurence.Attack);
            }
            if (beamSound != null)
            {
                // Volume is the product of three factors: for example, a gun volume of 0.8, a
                // global sound volume of 0.5 and a gunVolume of 1 give 0.4. Recomputing it every
                // frame lets a changed global setting reach the playing sound.
                beamSound.Volume = mainGun.SoundVolume * GlobalSettings.GetSettings.SoundVolume * gunVolume;
            }
            return base.Update(zTime);
        }

        protected override void Expired()
        {
            // The base expiry runs first, then the beam sound is stopped so it does not outlive
            // the ship.
            base.Expired();
            if (beamSound != null)
            {
                beamSound.Stop();
            }
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Easy uses boot time 0.4 and beam scale 0.9. The other difficulties keep the same
            // health, damage argument, colour and mount position and vary only these two values.
            return new DifficultyProperty(baseHealth, new EnemyBeamWeapon(150, content, DordeRel.Common.Alignment.InvulnerableEnemy, modelName, soundName, this)
            {
                BulletCount = 1,
                Color = new Color(255, 255, 255),
                BootTime = 0.4f,
                MountPosition = mountPosition,
                BeamScale = 0.9f
            });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new EnemyBeamWeapon(150, content, DordeRel.Common.Alignment.InvulnerableEnemy, modelName, soundName, this)
            {
                BulletCount = 1,
                Color = new Color(255, 255, 255),
                BootTime = 0.3f,
                MountPosition = mountPosition,
                BeamScale = 0.95f
            });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new EnemyBeamWeapon(150, content, DordeRel.Common.Alignment.InvulnerableEnemy, modelName, soundName, this)
            {
                BulletCount = 1,
                Color = new Color(255, 255, 255),
                MountPosition = mountPosition,
                BootTime = flashDuration,
                BeamScale = 1.1f
            });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            // Insane has the shortest fixed boot time, 0.125, and the widest beam, 1.5.
            return new DifficultyProperty(baseHealth, new EnemyBeamWeapon(150, content, DordeRel.Common.Alignment.InvulnerableEnemy, modelName, soundName, this)
            {
                BulletCount = 1,
                Color = new Color(255, 255, 255),
                BootTime = 0.125f,
                BeamScale = 1.5f,
                MountPosition = mountPosition
            });
        }
    }
}
