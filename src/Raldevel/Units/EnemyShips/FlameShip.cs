/*
 * Defines a small hostile enemy ship armed with one PatternWeapon that fires a pink flame bullet.
 * The constructor sets its collision body, explosion, speed and a blue-fire twin thruster. Each
 * difficulty override reads pattern set 1 to 4 from the same pattern file and builds a bullet list
 * whose flame damage grows with that level.
 */
using System.Collections.Generic;
using DordeRel.Graphics;
using Raldevel.AI;
using DordeRel.Audio;
using Raldevel.Graphics;
using Raldevel.Physics;
using Raldevel.Weapons;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using NFysics;
using NFysics.Common;
using NFysics.Collisions;
using Raldevel.Level;
using DordeRel.Common;
using Microsoft.Xna.Framework.Audio;

namespace Raldevel.Units.EnemyShips
{
    public class FlameShip : EnemyShip
    {
        #region Paramaters
        /// <summary>
        /// Hit points shared by all four difficulty levels.
        /// </summary>
        const int baseHealth = 1000;
        const string patternFileName = "flameshippattern";
        #endregion

        #region Private Memers

        SoundEffectInstance beamSound;
        /// <summary>
        /// Main gun offset, 48 units along negative z, used by every difficulty override.
        /// </summary>
        Vector3 mountPosition = new Vector3(0, 0, -48);
        #endregion
        #region init

        public FlameShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0.25f);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Radius = 60;
            CollisionBody.Height = 5;
            CollisionBody.Mass = 11000;
            ExplodingHealth = 700;
            Explosion = new MultiTargetExplosion(80, 100);

            Alignment = Alignment.Hostile;
            MovementSpeed = new SpeedData(250f, 1000, 500, 5);
            thrusters.Add(new TwinThruster()
            {
                EngineParticleInterval = 0.002f,
                MountPosition=new Vector3(0,12,34.8f),
                Separation= 12,
                ParticleSpeed=600,
                ThrustScatter=15,
                ParticleType=SpecialParticleType.BlueFire
            });
        }
        #endregion

        /// <summary>
        /// Two spheres along the z axis: radius 30 at z 12 and radius 12 at z -24. The second is
        /// added to SkinParts through a collection initializer after the constructor's first part.
        /// </summary>
        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(new Vector3(0, 0, 12), 30))
            {
                SkinParts = { new Sphere(new Vector3(0, 0, -24), 12.0f)}
            };
        }

        /// <summary>
        /// The level number drives both the pattern set and the bullet damage; Easy passes 1 to
        /// both.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "", this, BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateBulletData(1))
            {
                MountPosition=mountPosition,
                FlareStrength = 0,
            });
        }
        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "", this, BulletPatternFactory.ReadPatterns(content, 2, patternFileName), CreateBulletData(2))
            {
                MountPosition = mountPosition,
                FlareStrength = 0,
            });
        }
        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "", this, BulletPatternFactory.ReadPatterns(content, 3, patternFileName), CreateBulletData(3))
            {
                MountPosition = mountPosition,
                FlareStrength = 0,
            });
        }
        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "", this, BulletPatternFactory.ReadPatterns(content, 4, patternFileName), CreateBulletData(4))
            {
                MountPosition = mountPosition,
                FlareStrength = 0,
            });
        }
        #region init helpers

        /// <summary>
        /// Returns a new one-entry list holding a PinkFlame bullet whose damage is difficulty plus
        /// 4, so Easy (1) gives 5 and Insane (4) gives 8.
        /// </summary>
        protected static List<BulletData> CreateBulletData(int difficulty)
        {
            List<BulletData> Bullets = new List<BulletData>();

            BulletData pinkFlame = BulletFactory.CreateData(BulletTypeEnum.PinkFlame);
            pinkFlame.Damage = difficulty + 4;
            Bullets.Add(pinkFlame);

            return Bullets;
        }

        #endregion
    }
}
