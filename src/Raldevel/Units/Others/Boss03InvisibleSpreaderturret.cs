/*
 * Runs an invisible bomb-dropping turret that rides on a Boss03 owner and fires a PatternWeapon
 * only while the owner's DropBombs flag is set. Each difficulty method reads bullet pattern set 1
 * to 4 from the "boss03bombpattern" content and pairs it with pink-trail rocket data. Every frame
 * SetCoordinates places the turret at the owner's position plus LiftVector3 plus PositionVector3,
 * facing straight down, and copies DropBombs into Shooting. Callers move it through the two public
 * vectors and pick a pattern sequence with EquipWeapon.
 */
namespace Raldevel.Units.Others
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using NFysics.Common;
    using DordeRel.Common;
    using DordeRel.Graphics;
    using System.Collections.Generic;
    using Raldevel;
    using Raldevel.Common;
    using Raldevel.Graphics;
    using Raldevel.Units.EnemyShips;
    using Raldevel.Weapons;
    using Raldevel.Weapons.EnemyWeapons;


    public class Boss03InvisibleSpreaderturret : BaseTurret
    {
        const string patternFileName = "boss03bombpattern";
        /// <summary>
        /// Every difficulty passes this same health value to its DifficultyProperty.
        /// </summary>
        const int baseHealth = 9999999;

        public Vector3 PositionVector3 = Vector3.Zero;
        public Vector3 LiftVector3 = Vector3.Zero;

        /// <summary>
        /// Forward is Down and up is Backward, so the turret always faces straight down;
        /// SetCoordinates passes this one matrix by ref every frame.
        /// </summary>
        Matrix directionMatrix = Matrix.CreateWorld(Vector3.Zero, Vector3.Down, Vector3.Backward);

        public Boss03InvisibleSpreaderturret(ZModel model, int difficulty, ContentManager content, EnemyShip owner )
            : base(model, difficulty, content, owner,0, MathHelper.ToRadians(65))
        {
            CollisionBody.TurningSpeed = 5;
            // Starts silent; SetCoordinates switches firing on once the owner reports DropBombs.
            this.Shooting = false;
            this.Sounds.Add(new DordeRel.Audio.SoundConnector(DordeRel.Audio.SoundOccurence.Attack, mainGun.Sound, false, gunVolume));
            CanRegisterKill = false;
            this.PointValue = -1;

            (this.mainGun as PatternWeapon).Sequence = 1;
        }

        /// <summary>
        /// The index goes straight into Sequence with no range check; the cast works because every
        /// difficulty method builds a PatternWeapon.
        /// </summary>
        public void EquipWeapon(int index)
        {
            (this.mainGun as PatternWeapon).Sequence = index;
        }

        protected override void SetCoordinates()
        {
            // Offsets add directly: an owner at (0,0,0) with LiftVector3 (0,20,0) and
            // PositionVector3 (10,0,0) puts the turret at (10,20,0).
            CollisionBody.Coordinates.Update(
                ownerShip.CollisionBody.Position + LiftVector3 + PositionVector3,
                ref directionMatrix);
            this.CollisionBody.UpdatePosition();
            // The owner must be a Boss03, because the cast result is used without a null check.
            this.Shooting = (Owner as Boss03).DropBombs;
        }

        /// <summary>
        /// Empty, so the turret is never rendered.
        /// </summary>
        public override void Draw(GameTime gameTime, Camera cam)
        {
        }

        protected override void SetFlash(ZGameTime zTime)
        {
        }

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // Only the pattern set number changes across difficulties: Easy 1, Normal 2, Hard 3,
            // Insane 4.
            return new Raldevel.Units.EnemyShips.DifficultyProperty(baseHealth,
                new PatternWeapon(content,
                "minirocketlaunch",
                this.ownerShip, BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
                CreateRocketData()));
        }
        protected override DifficultyProperty Normal(ContentManager content)
        {
              return new Raldevel.Units.EnemyShips.DifficultyProperty(baseHealth,
                new PatternWeapon(content,
                "minirocketlaunch",
                this.ownerShip, BulletPatternFactory.ReadPatterns(content,2, patternFileName),
                CreateRocketData()));
        }
        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new Raldevel.Units.EnemyShips.DifficultyProperty(baseHealth,
                  new PatternWeapon(content,
                  "minirocketlaunch",
                  this.ownerShip, BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
                  CreateRocketData()));
        }
        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new Raldevel.Units.EnemyShips.DifficultyProperty(baseHealth,
                  new PatternWeapon(content,
                  "minirocketlaunch",
                  this.ownerShip, BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
                  CreateRocketData()));
        }

        /// <summary>
        /// Builds a new one-entry list of pink-trail bullet data on each call, so every weapon gets
        /// its own list.
        /// </summary>
        protected static List<BulletData> CreateRocketData()
        {
            return new List<BulletData>()
            {
                BulletFactory.CreateData( BulletTypeEnum.PinkTrail)
            };
        }
    }
}
