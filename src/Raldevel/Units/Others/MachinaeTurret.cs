/*
 * Defines a boss-class turret that follows an owner ship, taking that ship's position and
 * orientation every frame. Its behaviour is fixed by the MachinaeTurretType chosen at
 * construction. Unlike the BaseTurret subclasses, it builds its own collision body and creates its
 * pattern weapon directly in the constructor, passing the game difficulty as the pattern level.
 * The difficulty overrides supply only 30000 health and no weapon. The type decides mount offset,
 * pattern file, starting sequence, bullet types, visibility and collision, and only the Invisible
 * type changes anything in Update.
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
    public class MachinaeTurret : BossShip
    {
        private const string patternFileName = "fireminibossturretgreen";
        private const string pattern2FileName = "fireminibossturretpatterns";
        private const string pattern3FileName = "fireminibossturretviolet";
        /// <summary>
        /// FinalPush and Invisible read the same pattern file. They differ in mount offset,
        /// sequence, bullet list and collision.
        /// </summary>
        private const string pattern4FileName = "machinaeturretpattern";
        private const string pattern5FileName = "machinaeturretpattern";

        public enum MachinaeTurretType { StraightTriangles, VerticalTriangles, VioletPattern, FinalPush, Invisible }
        public readonly MachinaeTurretType Type;
        /// <summary>
        /// Starting pattern sequence for the gun; it stays 0 except for FinalPush, which sets 1.
        /// </summary>
        int sequence;

        protected EnemyShip owner;
        public EnemyShip Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Health returned by all four difficulty overrides, so difficulty never changes it.
        /// </summary>
        int baseHealth = 30000;

        private Vector3 mountPosition = new Vector3(0, 0, -40);

        private string gunSound = "laser";

        public MachinaeTurret(ZModel model, int difficulty, MachinaeTurretType type, ContentManager content, EnemyShip owner)
            : base(model, difficulty, content)
        {
            // Type must be assigned before the gun is built below, because CreateBulletData
            // switches on it.
            Type = type;
            this.owner = owner;
            DontDropOnDead = true;
            shipShape = new Vector3(0.75f, 0.5f, 0.5f);

            showHp = false;
            Explosion = new MultiTargetExplosion(75, 75);

            CollisionBody = NFysics.BodyFactory.CreateTurretBodyWithTargetAngle(0, MathHelper.TwoPi);

            CollisionBody.Lock = BodyLocks.None;
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 100000000;
            CollisionBody.Owner = owner.Id;
            ExplodingHealth = 1000;
            CollisionBody.SetSpeeds(new SpeedData(0, 0, 0, 5));
            // Invisible turrets are hidden and lose their collision type in the switch below;
            // every other type is made Solid.
            if(type == MachinaeTurretType.Invisible)
            {
                Visible = false;
            }
            else
            {
                 CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
                 this.Alignment = Alignment.Solid;
            }
            
            string usedPattern = "";
            // Types that don't set mountPosition keep the default (0, 0, -40). StraightTriangles
            // and FinalPush use -60 on z, and Invisible uses -80.
            switch (type)
            {
                case(MachinaeTurretType.StraightTriangles):
                    mountPosition = new Vector3(0, 0, -60);
                    usedPattern = patternFileName;
                    break;
                case(MachinaeTurretType.VerticalTriangles):
                    usedPattern = pattern2FileName;
                    break;
                case(MachinaeTurretType.VioletPattern):
                    usedPattern = pattern3FileName;
                    break;
                case(MachinaeTurretType.FinalPush):
                    mountPosition = new Vector3(0, 0, -60);
                    usedPattern = pattern4FileName;
                    sequence = 1;
                    break;
                case(MachinaeTurretType.Invisible):
                    mountPosition = new Vector3(0, 0, -80);
                    usedPattern = pattern5FileName;
                    // Replaces the YAlignedRigid type set above, leaving this turret with no
                    // collision type.
                    CollisionBody.CollisionType = CollisionTypes.None;
                    break;
            }

            // The game difficulty is used directly as the pattern level, instead of each
            // difficulty method fixing a level as the BaseTurret subclasses do.
            mainGun = new PatternWeapon(content, gunSound, this,
                                 BulletPatternFactory.ReadPatterns(content, difficulty, usedPattern), CreateBulletData())
                                 { MountPosition = mountPosition};
            // The gun is owned by this turret's id, not by the owner ship's.
            mainGun.Owner = this.Id;
            mainGun.BulletAlignment = Alignment.HitPlayerOnly;
            (mainGun as PatternWeapon).Sequence = sequence;
            outsideTimeAliveAfterBoxed = 3000000; 
            outsideTimeAlive = 30000000;
            // BlasterLast starts at -2, below the -0.1 threshold that Update checks, so an
            // Invisible turret turns from its first frame.
            mainGun.BlasterLast = -2;
            percentRewardInterval = 16.666666f;
        }

        public override bool Update(ZGameTime zTime)
        {
            switch (Type)
            {
                case(MachinaeTurretType.Invisible):
                    // An Invisible turret stops turning while BlasterLast is at or above -0.1 and
                    // turns at speed 100 otherwise. For example, -2 gives 100 and -0.05 gives 0.
                    if (mainGun.BlasterLast >= -0.1f)
                    {
                        CollisionBody.TurningSpeed = 0;
                        
                    }
                    else
                    {
                        CollisionBody.TurningSpeed = 100;
                    }
                   
                    break;
                case (MachinaeTurretType.StraightTriangles):
                    break;
                case (MachinaeTurretType.VerticalTriangles):
                    break;
                case (MachinaeTurretType.VioletPattern):
                    break;
                case (MachinaeTurretType.FinalPush):
                    break;
            }
            // Syncs the position to the owner before the base update, so the base works with this
            // frame's placement.
            SetCoordinates();
            return base.Update(zTime);
        }

        protected virtual void SetCoordinates()
        {
            // Feeds the owner's current position and orientation into this body's coordinates,
            // then UpdatePosition recomputes the position from them. Subclasses may override how
            // the turret follows its owner.
            CollisionBody.Coordinates.Update(owner.CollisionBody.Position, owner.CollisionBody.Orientation);
            CollisionBody.UpdatePosition();
        }

        #region DifficultySetting

        protected override DifficultyProperty Easy(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            return new DifficultyProperty(baseHealth, null);
        }

        #endregion

        /// <summary>
        /// An instance method rather than static because the bullet list depends on Type. Invisible
        /// gets two definitions; every other type gets one.
        /// </summary>
        protected List<BulletData> CreateBulletData()
        {
            List<BulletData> data = new List<BulletData>();
            switch(Type)
            {
                case(MachinaeTurretType.StraightTriangles):
                    data.Add(BulletFactory.CreateData(BulletTypeEnum.PinkTriangle));
                    break;
                case(MachinaeTurretType.VerticalTriangles):
                    data.Add(BulletFactory.CreateData(BulletTypeEnum.EvilTriangle));
                    break;
                case(MachinaeTurretType.VioletPattern):
                    data.Add(BulletFactory.CreateData(BulletTypeEnum.EvilTriangle));
                    break;
                case(MachinaeTurretType.FinalPush):
                    data.Add(BulletFactory.CreateData(BulletTypeEnum.EvilTriangle));
                    break;
                case(MachinaeTurretType.Invisible):
                    data.Add(BulletFactory.CreateData(BulletTypeEnum.PinkTriangle));
                    data.Add(BulletFactory.CreateData(BulletTypeEnum.PinkTrail));
                    break;
            }
          
            return data;
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(new Sphere(Vector3.Zero, 70));
        } // CreateCollisionSkin
    }
}
