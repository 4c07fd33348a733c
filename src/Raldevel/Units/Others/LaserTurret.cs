/*
 * Builds a basic laser turret at a fixed offset on its owner ship, firing a pattern weapon with a
 * single medium laser bullet type. The base receives 0 and 10 as its angle arguments. Each
 * difficulty changes only which of four pattern levels is read from the shared pattern file.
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
    public class LaserTurret : BaseTurret
    {
        private const string patternFileName = "lasershippattern";
        private Vector3 mountPosition = new Vector3(0, 0, -30);
        private string gunSound = "laser";

        public LaserTurret(ZModel model, int difficulty, ContentManager content, EnemyShip owner)
            : base(model, difficulty, content, owner, 0, 10)
        {
            Sounds.Clear();
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, gunVolume));
            // Fixed placement at 36 units along z. Unlike the other turrets here, it takes no
            // position argument, so every instance sits at the same spot.
            CollisionBody.Position = new Vector3(0, 0, 36);

        } // constructor


        #region DifficultySetting

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // The first DifficultyProperty value is 999999 at every difficulty; only the pattern
            // level, 1 to 4, changes.
            return new DifficultyProperty(999999, new PatternWeapon(content, gunSound, this,
                BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateBulletData()) { MountPosition = mountPosition });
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

        protected static List<BulletData> CreateBulletData()
        {
            // A one-entry list, the only bullet definition this pattern weapon is given.
            return new List<BulletData> { BulletFactory.CreateData(BulletTypeEnum.MediumLaser)};
        }
    }
}
