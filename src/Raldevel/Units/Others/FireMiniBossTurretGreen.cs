/*
 * A visible turret mounted on an owner ship that fires pink-triangle bullet patterns read per
 * difficulty from its own asset. The BaseTurret constructor receives the owner, angle and spread;
 * this constructor then stores the offset, faces the body along angle at once and tags the body
 * with the owner's id. Every difficulty gives 999999 hit points, differing only in the pattern set
 * number, and a 35-radius sphere is its collision shape.
 */
using System;
using System.Collections.Generic;
using Raldevel.Units.EnemyShips;
using DordeRel.Graphics;
using Microsoft.Xna.Framework.Content;
using DordeRel.Audio;
using Raldevel.Weapons;
using Microsoft.Xna.Framework;
using Raldevel.Physics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Common;

namespace Raldevel.Units.Others
{
    public class FireMiniBossTurretGreen : BaseTurret
    {
        private const string patternFileName = "fireminibossturretgreen";
        /// <summary>
        /// Weapon mount 5 units down and 60 units back from the body in local coordinates.
        /// </summary>
        private Vector3 mountPosition = new Vector3(0, -5, -60);
        private string gunSound = "laser";

        public FireMiniBossTurretGreen(ZModel model, int difficulty,
            ContentManager content, EnemyShip owner, Vector3 position, float angle, float spread)
            : base(model, difficulty, content, owner, angle, spread)
        {
            Sounds.Clear();
            // The ship's sounds are replaced by one attack sound from the main gun at the base
            // turret's gunVolume.
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, gunVolume));

            // The given position is stored as the tangent position rather than as a world
            // position.
            CollisionBody.TangentPosition = position;


            // Facing is set straight away, with no turning over time, so the turret starts aimed
            // along angle.
            CollisionBody.Direction = NMath.NormalVectorFromYawAngle(angle);
            CollisionBody.InstantTurn();
            // The body is tagged with the owner's id instead of its own.
            CollisionBody.Owner = owner.Id;

        }

        /// <summary>
        /// A 35-radius sphere at the body's centre.
        /// </summary>
        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(
                  new Sphere(Vector3.Zero, 35)
                );
        }

    
        /// <summary>
        /// Pattern sets 1 to 4 for Easy to Insane are read from the same asset; health, mount and
        /// bullet are the same at all four.
        /// </summary>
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
        /// Returns a new single-entry list with the PinkTriangle bullet on every call.
        /// </summary>
        protected static List<BulletData> CreateBulletData()
        {
            return new List<BulletData>() { BulletFactory.CreateData(BulletTypeEnum.PinkTriangle)
             };
        }

    }
}
