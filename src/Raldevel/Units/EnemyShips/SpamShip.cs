/*
 * Defines a slow, heavy enemy with 6000 base health and one PatternWeapon firing two bullet types
 * from a fixed forward mount. The constructor clears Sounds and adds its own death, explosion and
 * attack connectors. The attack sound is read from Difficulty.mainGun, so that must be set by the
 * time the constructor body runs. The four difficulty hooks differ only in the pattern level, 1 to
 * 4, read from spamshippattern.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using DordeRel.Common;
using DordeRel.Audio;
using DordeRel.Graphics;

using NFysics;
using NFysics.Collisions;
using NFysics.Common;

using Raldevel.AI;
using Raldevel.Physics;
using Raldevel.Common;
using Raldevel.Weapons;
using Raldevel.Graphics;

namespace Raldevel.Units.EnemyShips
{
    public class SpamShip : EnemyShip 
    {
        //Constants
        const int baseHealth = 6000;
        const string patternFileName = "spamshippattern";

        //Statics
        static readonly Vector3 mountPosition = new Vector3(0, 0f, -36f);
        
        ///Constructor
        public SpamShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            shipShape = new Vector3(0.9f, 0.5f, 0.6f);

            // Mass 15000, the heaviest of the ships in these files; the third CreateBody argument
            // is 0.25.
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0.25f);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 15000;
            ExplodingHealth = 500;

            Explosion = new MultiTargetExplosion(
                100,
                100);

            Alignment = Alignment.Hostile;

            // Set to 5 here; no other ship in these files sets outsideTimeAlive.
            outsideTimeAlive = 5f;

            // Six-argument SpeedData with low top values of 150 and 2 for the last three.
            MovementSpeed = new SpeedData(100, 150, 150, 2f, 2f, 2f);

            // Empties Sounds first, so only the three connectors added below remain.
            Sounds.Clear();

            // Died and Explode both play CarExploding, at 0.5 and 0.8 respectively.
            Sounds.Add(new
                SoundConnector(
                    SoundOccurence.Died, 
                    "CarExploding",
                    false,
                    0.5f));

            Sounds.Add(new
                SoundConnector(
                    SoundOccurence.Explode,
                    "CarExploding",
                    false,
                    0.8f));

            // Reads Difficulty.mainGun.Sound at gunVolume; if Difficulty or mainGun were null at
            // this point, this line would throw.
            Sounds.Add(new
                SoundConnector(
                    SoundOccurence.Attack,
                    Difficulty.mainGun.Sound,
                    false,
                    gunVolume));

        }

        public override CollisionSkin CreateCollisionSkin()
        {
            // Two spheres of radius 55 at x = 40 and x = -40, both at y = -20 and z = 5. Their
            // centres are 80 apart, less than the 110 sum of radii, so they overlap into one wide
            // shape.
            CollisionSkin cs = new CollisionSkin(new Sphere(
                new Vector3(40, -20, 5f) ,
                55
                ));

            cs.AddSkinPart(new Sphere(
                new Vector3(-40, -20, 5f),
                55));

            return cs;
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Level 1 pattern with the bigbadlaser sound. mountPosition is (0, 0, -36), toward
            // XNA's Forward, and is one static value shared by all four hooks.
            return new DifficultyProperty(baseHealth, 
                new PatternWeapon(
                    content,
                    "bigbadlaser",
                    this,
                    BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
                    CreateBulletData())
                    {MountPosition = mountPosition});
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, 
                new PatternWeapon(
                    content,
                    "bigbadlaser",
                    this,
                    BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
                    CreateBulletData())
                    {MountPosition = mountPosition});
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, 
                new PatternWeapon(
                    content,
                    "bigbadlaser",
                    this,
                    BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
                    CreateBulletData())
                    {MountPosition = mountPosition});
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            // Level 4 pattern, same mount and bullets.
            return new DifficultyProperty(baseHealth, 
                new PatternWeapon(
                    content,
                    "bigbadlaser",
                    this,
                    BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                    CreateBulletData())
                    {MountPosition = mountPosition});
        }

        /// <summary>
        /// Always returns two presets, EvilTriangle first and EvilTriangleShard second.
        /// </summary>
        protected static List<BulletData> CreateBulletData()
        {
            return new List<BulletData>(new BulletData[]
            {
                BulletFactory.CreateData(BulletTypeEnum.EvilTriangle),
                BulletFactory.CreateData(BulletTypeEnum.EvilTriangleShard)
            });
        }
    }
}
