/*
 * Builds a rocket-launching side cannon attached to a parent turret. The parent must be a
 * BaseTurret, because the constructor reads its Owner id. The cannon fires pattern rockets, starts
 * on sequence 1 and switches to sequence 3 when Enrage is called. The sign of its target angle
 * places it left or right of its parent, and it has no collision type.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Graphics;
using Raldevel.Physics;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;

namespace Raldevel.Units.Others
{
    public class MiniBossCannonRL : BaseTurret
    {
        private const string patternFileName = "minibosscannonturret1pattern";
        private Vector3 rocketMountPosition = new Vector3(0, 0, -60);

        public MiniBossCannonRL(ZModel model, int difficulty, ContentManager content, EnemyShip owner, float angleTarget)
            : base(model, difficulty, content, owner, angleTarget, MathHelper.ToRadians(45))
        {
            (mainGun as RocketPatternWeapon).Sequence = 1;
            // Gives the gun to the parent turret's own owner, one level up. If owner is not a
            // BaseTurret, the as-cast yields null and this line throws.
            mainGun.Owner = (owner as BaseTurret).Owner.Id;

            // The side offset comes only from the angle's sign: -10 degrees gives x = -80, +10
            // degrees gives x = 80, and an angle of exactly 0 gives x = 0.
            CollisionBody.TangentPosition =  new Vector3(System.Math.Sign(angleTarget)*80, 0, -15);
            CollisionBody.CollisionType = CollisionTypes.None;
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(Vector3.Zero, 50));
        }

        #region Difficulty setting

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Every difficulty uses the same launch sound and mount offset; only the pattern level
            // read, 1 to 4, changes.
            return new DifficultyProperty(99999999, new RocketPatternWeapon(content, "minirocketlaunch", this,
                BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateRocketData()) { MountPosition = rocketMountPosition });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(99999999, new RocketPatternWeapon(content, "minirocketlaunch", this,
                BulletPatternFactory.ReadPatterns(content, 2, patternFileName), CreateRocketData()) { MountPosition = rocketMountPosition });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(99999999, new RocketPatternWeapon(content, "minirocketlaunch", this,
                BulletPatternFactory.ReadPatterns(content, 3, patternFileName), CreateRocketData()) { MountPosition = rocketMountPosition });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(99999999, new RocketPatternWeapon(content, "minirocketlaunch", this,
                BulletPatternFactory.ReadPatterns(content, 4, patternFileName), CreateRocketData()) { MountPosition = rocketMountPosition });
        }

        #endregion

        /// <summary>
        /// Switches the rocket gun to pattern sequence 3; MiniBossCannonTurret1 calls this when its
        /// second phase begins.
        /// </summary>
        public void Enrage()
        {
            (mainGun as RocketPatternWeapon).Sequence = 3;
        }

        protected static List<RocketData> CreateRocketData()
        {
            // Two rocket definitions, both glowing dark red with explosion radius 15, that differ
            // in model and numeric parameters; each call builds a new list.
            return new List<RocketData> { new RocketData(15f, "forestrocket", 0.8f, 4.8f, new SpeedData(550, 1000, 500, 1f))
                                          { Types = SecondaryTypes.GlowingRocket, GlowColor = Color.DarkRed, ExplosionRadius = 15},

                                          new RocketData(15f, "simplerocket", 1f, 6f, new SpeedData(500, 1100, 400, 1f))
                                          { Types = SecondaryTypes.GlowingRocket, GlowColor = Color.DarkRed, ExplosionRadius = 15}};
        }
    }
}
