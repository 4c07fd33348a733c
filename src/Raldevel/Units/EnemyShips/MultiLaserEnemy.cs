/*
 * Defines a small hostile ship whose fire pattern is chosen by a direction argument. The base
 * constructor first builds the difficulty's pattern weapon from the multilaser pattern file. The
 * constructor then sets the weapon's sequence to the given direction, adds attack and looping
 * ambient sounds, and scales the model as its last step.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Raldevel.Level;
using NFysics;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Units.Others;
using Raldevel.Graphics;
using Raldevel.Weapons;
using Raldevel.Physics;
using NFysics.Collisions;

namespace Raldevel.Units.EnemyShips
{
    public class MultiLaserEnemy : EnemyShip
    {
        
        const int baseHealth = 300;

        const string soundName = "laser";
        const string patternFileName = "multilaserpattern";
        /// <summary>
        /// This is static, so every instance and every difficulty mounts the gun 20 units along -z
        /// from the ship's origin.
        /// </summary>
        static Vector3 mountPosition = new Vector3(0f, 0f, -20f);
        public MultiLaserEnemy(ZModel model, int difficulty, int direction, ContentManager content)
            : base(model, difficulty, content)
        {
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, flashDuration);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 2000f;
            ExplodingHealth = 200f;
            Explosion = new MultiTargetExplosion(50, 60);
            Alignment = DordeRel.Common.Alignment.Hostile;
            // This ship is much faster than the bosses, which use near-zero movement speeds.
            MovementSpeed = new NFysics.Common.SpeedData(200, 400, 1000, 3);

            thrusters.Add(new BasicThruster() { EngineParticleInterval = 0.002f, MountPosition = new Vector3(0f, 0f, 21.87f), ParticleSpeed = 800, ThrustScatter = 150 });
            (mainGun as PatternWeapon).Sequence = direction;
            // The attack sound uses the current difficulty's gun sound, so the difficulty property
            // must already exist at this point.
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, gunVolume));
            // The ambient sound is created with its looping flag set to true.
            Sounds.Add(new SoundConnector(SoundOccurence.Ambient, "gas_stove_01", true));
           
            
            //do this last bacause sizes are calculated for skins and lasers
            model.Scale(0.8f); 


        }
       

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(Vector3.Zero, 30f));
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // The four difficulties share the same health and bullet type; only the pattern level
            // read from the file changes, from 1 to 4.
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, soundName, this, 
                BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, soundName, this,
                BulletPatternFactory.ReadPatterns(content, 2, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, soundName, this, 
                BulletPatternFactory.ReadPatterns(content, 3, patternFileName), CreateBulletData()) { MountPosition = mountPosition }); 
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, soundName, this,
                BulletPatternFactory.ReadPatterns(content, 4, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        protected static List<BulletData> CreateBulletData()
        {
            // Each call returns a new list holding one green bullet type.
            return new List<BulletData>()
            {
                BulletFactory.CreateData(BulletTypeEnum.GreenBullet)
            };
        }
    }
}
