/*
 * Builds a stationary enemy turret with one weapon that fires bullet patterns from a single
 * pattern file, at a pattern level from 1 to 4 set by the game difficulty. The constructor reads
 * Difficulty.mainGun.Sound, so base construction must already have produced the difficulty setting
 * and its gun. It then places the turret at the given tangent position and sets its facing from
 * the given yaw angle.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.AI;
using Raldevel.Physics;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;

namespace Raldevel.Units.Others
{
    public class FireMiniBossTurretYellow : BaseTurret
    {
        private const string patternFileName = "fireminibossturretpatterns";
        /// <summary>
        /// Offset given as MountPosition to the weapon of every difficulty level, so all four
        /// levels fire from the same point.
        /// </summary>
        private Vector3 mountPosition = new Vector3(0, 0, -40);
        private string gunSound = "laser";

        public FireMiniBossTurretYellow(ZModel model, int difficulty, ContentManager content, EnemyShip owner, Vector3 position, float angle)
            : base(model, difficulty, content, owner, angle, MathHelper.ToRadians(270))
        {
            // Clears whatever sounds the base set up so that only the attack sound added next
            // remains; that sound comes from the gun the difficulty created.
            Sounds.Clear();
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, gunVolume));
            CollisionBody.TangentPosition = position;
            // The direction is set from the yaw angle before InstantTurn is called, so the order
            // of these two lines matters.
            CollisionBody.Direction = NFysics.Common.NMath.NormalVectorFromYawAngle(angle);
            CollisionBody.InstantTurn();
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(Vector3.Zero, 35));
        } // CreateCollisionSkin

        #region DifficultySetting

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Each difficulty differs only in the pattern level it reads, 1 for Easy up to 4 for
            // Insane; the first DifficultyProperty value is 999999 at every level.
            return new DifficultyProperty(999999, new PatternWeapon(content, gunSound, this,
                BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateBulletData()) { MountPosition = mountPosition});
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(999999, new PatternWeapon(content, gunSound, this,
                BulletPatternFactory.ReadPatterns(content, 2, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(999999, new PatternWeapon(content, gunSound, this,
                BulletPatternFactory.ReadPatterns(content, 3, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(999999, new PatternWeapon(content, gunSound, this,
                BulletPatternFactory.ReadPatterns(content, 4, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
        }
 
        #endregion

        /// <summary>
        /// Builds a new two-entry list on every call, a triangle bullet and its shard type, so no
        /// two weapons share one list instance.
        /// </summary>
        protected static List<BulletData> CreateBulletData()
        {
            return new List<BulletData> { BulletFactory.CreateData(BulletTypeEnum.EvilTriangle),
                BulletFactory.CreateData(BulletTypeEnum.EvilTriangleShard)};
        }
    }
}
