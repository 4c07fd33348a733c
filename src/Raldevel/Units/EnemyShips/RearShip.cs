/*
 * Defines a hostile ship that fires pattern bullets from the rear-ship pattern file, with a custom
 * particle trail on its weapon. The base constructor builds the difficulty's pattern weapon. The
 * constructor then sets up a rigid body that cannot rotate or exceed its maximum speed, adds a
 * blue-fire thruster, and ties the attack sound to that weapon's sound.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Raldevel.Level;
using NFysics;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using Raldevel.Units.Others;
using Raldevel.Graphics;
using Raldevel.Weapons;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Microsoft.Xna.Framework.Graphics;
using Raldevel.Physics;
using NFysics.Collisions;
using System.IO;

namespace Raldevel.Units.EnemyShips
{
    public class RearShip : EnemyShip
    {
        
        const int baseHealth = 1000;

        /// <summary>
        /// The path is built with the platform's directory separator, giving the rearball texture
        /// under the ammo folder.
        /// </summary>
        static readonly string weaponTextureName = @"ammo"+Path.DirectorySeparatorChar+"rearball";

        const string soundName = "burst";
        const string patternFileName = "rearshippattern";

        public RearShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            // The body radius of 40 matches the radius of the collision sphere created in
            // CreateCollisionSkin.
            CollisionBody.Radius = 40f;
            CollisionBody.Height = 5f;
            CollisionBody.Mass = 2300f;
            // Both flags are set: MaxSpeed and RotationLock.
            CollisionBody.Lock = BodyLocks.MaxSpeed | BodyLocks.RotationLock;
            ExplodingHealth = 400f;
            Explosion = new MultiTargetExplosion(60, 100);
            Alignment = Alignment.Hostile;
            MovementSpeed = new NFysics.Common.SpeedData(200, 400, 1000, 3);

            // The particle interval is 0.002 / 0.6 ≈ 0.0033, the same rate PlasmaShip uses, but
            // here with blue fire and a smaller scatter of 10.
            thrusters.Add(new BasicThruster() { EngineParticleInterval = 0.002f / 0.6f, MountPosition=new Vector3(0f,0f,29.52756f),ParticleSpeed=400, ThrustScatter=10, ParticleType=SpecialParticleType.BlueFire });
            // The attack sound uses the current difficulty's gun sound, so the base constructor
            // must already have set up the difficulty.
            this.Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, gunVolume));
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(Vector3.Zero, 40f));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Unlike the other pattern ships, each difficulty also passes its own particle
            // settings to the weapon. Only the pattern level, from 1 to 4, differs between
            // difficulties.
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, soundName, this,
                BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateBulletData(), ParticleSettings()));
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, soundName, this,
                BulletPatternFactory.ReadPatterns(content, 2, patternFileName), CreateBulletData(), ParticleSettings()));
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, soundName, this,
                BulletPatternFactory.ReadPatterns(content, 3, patternFileName), CreateBulletData(), ParticleSettings()));
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, soundName, this,
                BulletPatternFactory.ReadPatterns(content, 4, patternFileName), CreateBulletData(), ParticleSettings()));
        }
        protected static ParticleSettings2 ParticleSettings()
        {
            // Each call creates new additive-blended settings on the rearball texture, with each
            // particle lasting 0.25 seconds.
            return new ParticleSettings2(weaponTextureName, 2000)
            {
                BlendState = BlendState.Additive,
                Duration = TimeSpan.FromSeconds(0.25f)
            };
        }

        protected static List<BulletData> CreateBulletData()
        {
            // Each call returns a new list holding one rear bullet type.
            return new List<BulletData>()
            {
                BulletFactory.CreateData(BulletTypeEnum.RearBullet)
            };
        }
    }
}
