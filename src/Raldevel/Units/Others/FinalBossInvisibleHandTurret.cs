/*
 * A hidden turret of the final boss that draws nothing, skips its flash and has no collision type,
 * so all it does is fire bullet patterns. The BaseTurret constructor receives the owner and the
 * target and maximum rotation angles; this constructor then sets the local offset, points the body
 * along angleTarget and picks the weapon sequence from which half of the circle that angle lies
 * in. Each difficulty gives 999999 hit points and reads pattern set 1 to 4 from the same asset,
 * firing EvilTriangle bullets.
 */
using System;
using System.Collections.Generic;
using Raldevel.Units.EnemyShips;
using Microsoft.Xna.Framework.Content;
using DordeRel.Graphics;
using NFysics.Common;
using DordeRel.Audio;
using Raldevel.Weapons;
using Microsoft.Xna.Framework;
using Raldevel.Physics;
using DordeRel.Common;
using NFysics.Collisions;

namespace Raldevel.Units.Others
{
    public class FinalBossInvisibleHandTurret : BaseTurret
    {
        private const string patternFileName = "finalbossinvisiblehandpatterns";
        private Vector3 mountPosition = new Vector3(0, 0, -60);
        private string gunSound = "laser";

        public FinalBossInvisibleHandTurret(ZModel model, int difficulty,
            ContentManager content, EnemyShip owner, Vector3 position,
            float angleTarget, float angleMaxRotate)
            : base(model, difficulty, content, owner, angleTarget, angleMaxRotate)
        {
            Sounds.Clear();
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, gunVolume));

            // The given position is stored as the tangent position, not the world position.
            CollisionBody.TangentPosition = position;

            // No collision type, so the 90-radius sphere below takes no contacts.
            CollisionBody.CollisionType = CollisionTypes.None;
            CollisionBody.Direction = NMath.NormalVectorFromYawAngle(angleTarget);
            CollisionBody.InstantTurn();

            (mainGun as PatternWeapon).Sequence = angleTarget < (float)Math.PI ? 0 : 1;
            // Bullets from this turret use the InvulnerableEnemy alignment.
            mainGun.BulletAlignment = DordeRel.Common.Alignment.InvulnerableEnemy;
            mainGun.BlasterLast = -1;
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(
                  new Sphere(Vector3.Zero, 90)
                );
        }

        /// <summary>
        /// Empty so the turret never appears on screen.
        /// </summary>
        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime, Camera cam)
        {
        }

        /// <summary>
        /// Empty so hits never make it flash.
        /// </summary>
        protected override void SetFlash(ZGameTime zTime)
        {
        }

        // Do not show, just shoot
        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(999999,
               new PatternWeapon(content, gunSound, this, BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
               CreateBulletData())
               {
                   MountPosition = mountPosition
               });
        }
        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(999999,
                new PatternWeapon(content, gunSound, this, BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
                CreateBulletData())
                {
                    MountPosition = mountPosition
                });
        }
        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(999999,
                new PatternWeapon(content, gunSound, this, BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
                CreateBulletData())
                {
                    MountPosition = mountPosition
                });
        }
        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(999999,
                new PatternWeapon(content, gunSound, this, BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                CreateBulletData())
                {
                    MountPosition = mountPosition
                });
        }

        /// <summary>
        /// Returns a new single-entry list with the EvilTriangle bullet on every call.
        /// </summary>
        protected static List<BulletData> CreateBulletData()
        {
            return new List<BulletData>() { BulletFactory.CreateData(BulletTypeEnum.EvilTriangle) };
        }

    }
}
