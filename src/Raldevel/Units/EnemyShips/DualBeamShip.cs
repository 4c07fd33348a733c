/*
 * Defines an enemy armed with a dual beam weapon whose firing sound is kept as one long-running
 * instance. Update starts that sound while the ship is still NotLoaded and then sets its volume
 * every frame. Expired stops the sound after the base cleanup. Difficulty mostly changes the beam
 * scale, and Insane also uses lower health than the rest.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Weapons;
using Raldevel.Physics;
using Raldevel.Graphics;

namespace Raldevel.Units.EnemyShips
{
    public class DualBeamShip : EnemyShip
    {
        /// <summary>
        /// Health for Easy, Normal and Hard; Insane uses 1237 instead.
        /// </summary>
        private const int baseHealth = 1350;
        private const string modelName = "beam";
        /// <summary>
        /// Sound name passed to every DualBeamWeapon built below.
        /// </summary>
        private const string soundName = "Laser glow halo 01";
        private Vector3 mountPosition = new Vector3(0, 0.0f, -27f);
        /// <summary>
        /// Kept so Update can adjust its volume and Expired can stop it; it stays null until
        /// Play3DSound returns an instance.
        /// </summary>
        private SoundEffectInstance beamSound;

        public DualBeamShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            shipShape = new Vector3(0.7f, 0.5f, 0.9f);
            this.CollisionBody = NFysics.BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0.0f);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 60;
            CollisionBody.Height = 5;
            CollisionBody.Mass = 6000;
            ExplodingHealth = 500;
            Explosion = new MultiTargetExplosion(60, 80.0f);
            Alignment = DordeRel.Common.Alignment.Hostile;
            MovementSpeed = new NFysics.Common.SpeedData(200, 1000, 500, 0.5f);
            // The attack sound starts at volume 0.0, and Update overwrites the volume every frame
            // once the instance exists.
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, true, 0.0f));
            Sounds.Add(new SoundConnector(SoundOccurence.Ambient, "gas_stove_01", true));
            thrusters.Add(new TwinThruster { EngineParticleInterval = 0.002f, MountPosition = new Vector3(0, 2, 36.8f), ParticleSpeed = 800.0f, ThrustScatter = 150, Separation = 13.6f });
        }

        /// <summary>
        /// Each time Killed is set, to true or false, the body's roll multiplier is set to
        /// flashDuration before the base setter runs.
        /// </summary>
        public override bool Killed
        {
            get
            {
                return base.Killed;
            }
            set
            {
                CollisionBody.Rollmultiplier = flashDuration;
                base.Killed = value;
            }

        }

        public override NFysics.Collisions.CollisionSkin CreateCollisionSkin()
        {
            // Two spheres of radius 22 sit at z = 15 and z = -15. Their centres are 30 apart, less
            // than the 44 of the summed radii, so they overlap into one elongated shape from z =
            // -37 to z = 37.
            CollisionSkin skin = new CollisionSkin(new Sphere(new Vector3(0, 0, 15), 22));
            skin.AddSkinPart(new Sphere(new Vector3(0, 0, -15), 22));
            
            return skin;
        }

        /// <summary>
        /// Play3DSound is requested only while state is NotLoaded, and the null check covers frames
        /// with no instance. Volume is weapon volume × global sound volume × gunVolume, for example
        /// 0.8 × 0.5 × 1.0 = 0.4.
        /// </summary>
        public override bool Update(ZGameTime zTime)
        {
            if (state == ShipState.NotLoaded)
            {
                beamSound = this.Play3DSound(SoundOccurence.Attack);
            }
            if (beamSound != null)
            {
                beamSound.Volume = mainGun.SoundVolume * GlobalSettings.GetSettings.SoundVolume * gunVolume;
            }
            return base.Update(zTime);
        }

        /// <summary>
        /// Base cleanup runs first, then the beam sound is stopped so it does not keep playing
        /// after the ship is gone.
        /// </summary>
        protected override void Expired()
        {
            base.Expired();
            if (beamSound != null)
            {
                beamSound.Stop();
            }
        }

        /// <summary>
        /// Easy and Normal are identical. Hard and Insane add BeamScale 2.4 and 3.0, and Insane
        /// also lowers health to 1237.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                        new DualBeamWeapon(250.0f, content, Alignment.InvulnerableEnemy, modelName, soundName, this)
                        {
                            BulletCount = 1,
                            Color = new Color(255, 255, 255),
                            MountPosition = mountPosition
                        });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                        new DualBeamWeapon(250.0f, content, Alignment.InvulnerableEnemy, modelName, soundName, this)
                        {
                            BulletCount = 1,
                            Color = new Color(255, 255, 255),
                            MountPosition = mountPosition
                        });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth,
                        new DualBeamWeapon(250.0f, content, Alignment.InvulnerableEnemy, modelName, soundName, this)
                        {
                            BulletCount = 1,
                            Color = new Color(255, 255, 255),
                            MountPosition = mountPosition,
                            BeamScale = 2.4f
                        });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(1237,
                        new DualBeamWeapon(250.0f, content, Alignment.InvulnerableEnemy, modelName, soundName, this)
                        {
                            BulletCount = 1,
                            Color = new Color(255, 255, 255),
                            MountPosition = mountPosition,
                            BeamScale = 3.0f
                        });
        }
    }
}
