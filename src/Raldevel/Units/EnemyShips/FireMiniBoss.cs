/*
 * Builds and drives a hostile boss ship that carries two turret enemies and picks their models and
 * weapons from a variant index. For two of the three variants it also rotates the main gun's
 * firing sequence over time. The constructor creates both turrets as Enemy wrappers, and
 * AddChildrenToSystems later gives them homing AI and registers them with the unit engine. Each
 * Update ticks the turrets before the boss itself. The difficulty overrides set segmentDuration
 * and build the PatternWeapon that the variant update methods switch between sequences, and turret
 * expiry follows the hull through the HasExpired setter.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using DordeRel.Graphics;
using Raldevel.AI;
using static Raldevel.Common.StupidLinker;
using Raldevel.Graphics;
using Raldevel.Level;
using Raldevel.Physics;
using Raldevel.Units.Others;
using Raldevel.Weapons;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DordeRel.Common;
using NFysics;
using NFysics.Common;
using NFysics.Collisions;
using System.IO;
using DordeRel.Audio;

#endregion

namespace Raldevel.Units.EnemyShips
{
    public class FireMiniBoss : BossShip
    {
        #region Paramaters
        /// <summary>
        /// Hit points handed to every DifficultyProperty below, the same for all four difficulty
        /// levels.
        /// </summary>
        const int baseHealth = 200000;
        /// <summary>
        /// Pattern file read by BulletPatternFactory.ReadPatterns, with the level 1 to 4 passed
        /// alongside it.
        /// </summary>
        const string patternFileName = "fireminiboss";
        #endregion

        #region public members

        /// <summary>
        /// Main gun mount used by every difficulty override, at the model's origin.
        /// </summary>
        Vector3 mountPosition = new Vector3(0,0,0);
        /// <summary>
        /// Variant selector: 0 mounts two green turrets, 1 mounts two yellow turrets and gives the
        /// main gun yellow bullets, and 2 mounts a violet and a green turret. Update runs a
        /// sequence-rotation routine for 1 and 2 but not for 0.
        /// </summary>
        readonly int miniBossIndex;

        /// <summary>
        /// Must stay at two entries, because Update and the HasExpired setter index 0 and 1 with a
        /// hard-coded bound of 2.
        /// </summary>
        public Enemy[] turrets = new Enemy[2];

        #endregion
        #region Private Members

        /// <summary>
        /// Time accumulated since the current firing segment began. The variant updates set it to
        /// -1 to mark that the low-health phase has been entered.
        /// </summary>
        float timePassed = 0.0f;
        /// <summary>
        /// Main gun sequence index: it cycles 0, 1, 2 while health is at or above 40 percent and is
        /// held at 3 below that.
        /// </summary>
        int patternType;
        /// <summary>
        /// Length of one firing segment, written by whichever difficulty override runs: 6 on Easy,
        /// 4.8 on Normal, 6 on Hard and 5.2 on Insane.
        /// </summary>
        float segmentDuration;

        #endregion
        #region init

        public FireMiniBoss(ZModel model, int difficulty, int miniBossIndex, ContentManager content, LightSettings settings)
            : base(model,difficulty, content)
        {
            this.miniBossIndex = miniBossIndex;

            CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, 0f);
            CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
            CollisionBody.Mass = 200000;
            ExplodingHealth = 3000;
            Explosion = new MultiTargetExplosion(200, 250);

            Alignment = Alignment.Hostile;
            MovementSpeed = new SpeedData(300f, 2000f, 1000, 2f, 1f, 1f);

            percentRewardInterval = 4;

            thrusters.Add(new TwinThruster()
            {
                EngineParticleInterval = 0.0033333333f,
                MountPosition = new Vector3(0, -44, 50),
                Separation = 150f,
                ParticleSpeed = 50f,
                ThrustScatter = 10f,
                ParticleType = SpecialParticleType.BigFire
            });
            // After Clear the list holds exactly the two explosion connectors added below.
            Sounds.Clear();
            Sounds.Add(new SoundConnector(SoundOccurence.Died, "CarExploding", false, 0.8f));
            Sounds.Add(new SoundConnector(SoundOccurence.Explode, "CarExploding", false, 1f));

            int i;
            // miniBossIndex must be 0, 1 or 2, because any other value leaves both Ship properties
            // unset before the registration loop below reads t.Ship.Sounds.
            for (i = 0; i < this.turrets.Length; i++)
            {
                this.turrets[i] = new Enemy();
            }
            switch (miniBossIndex)
            {
                // Green variant: identical turrets mirrored at z -105 and z 105, the second turned
                // by PI, both given 2*PI as their last argument.
                case 0:
                    this.turrets[0].Ship = new FireMiniBossTurretGreen(new BossCombinationModel(@"bossships" + Path.DirectorySeparatorChar + @"boss02maingun_modded", content, settings),
                        difficulty, content, this, new Vector3(0, 5, -105), 0, (float)(2 * Math.PI));
                    this.turrets[1].Ship = new FireMiniBossTurretGreen(new BossCombinationModel(@"bossships" + Path.DirectorySeparatorChar + @"boss02maingun_modded", content, settings),
                        difficulty, content, this, new Vector3(0, 5, 105), (float)(Math.PI), (float)(2 * Math.PI));
                    break;
                // Yellow variant: swaps the main gun's bullet list for the yellow pair and forces
                // a reload of that gun. This relies on mainGun already being a PatternWeapon when
                // the constructor body runs.
                case 1:
                    (this.mainGun as PatternWeapon).BulletTypes = CreateBulletDataYellow();
                    (this.mainGun as PatternWeapon).ForceReload();
                    this.turrets[0].Ship = new FireMiniBossTurretYellow(new BossCombinationModel(@"bossships" + Path.DirectorySeparatorChar + @"ufo3turret", content, settings),
                       difficulty, content, this, new Vector3(0, 0, -105), 0);
                    this.turrets[1].Ship = new FireMiniBossTurretYellow(new BossCombinationModel(@"bossships" + Path.DirectorySeparatorChar + @"ufo3turret", content, settings), difficulty, content,
                        this, new Vector3(0, 0, 105), (float)(Math.PI));
                    break;

                // Mixed variant: a violet turret at z -105 with 270 degrees converted to radians,
                // and at z 105 the same green turret as in case 0.
                case 2:
                    this.turrets[0].Ship = new FireMiniBossTurretViolet(new BossCombinationModel(@"bossships" + Path.DirectorySeparatorChar + @"ufo3turret", content, settings),
                       difficulty, content, this, new Vector3(0, 0, -105), 0, MathHelper.ToRadians(270f));
                    this.turrets[1].Ship = new FireMiniBossTurretGreen(new BossCombinationModel(@"bossships" + Path.DirectorySeparatorChar + @"boss02maingun_modded", content, settings),
                        difficulty, content, this, new Vector3(0, 5, 105), (float)(Math.PI), (float)(2 * Math.PI));
                    break;
            }

            // Registers each turret's sound list with the shared sound service, passing it by ref.
            foreach (var t in this.turrets)
            {
                Raldevel.Common.StupidLinker.SoundService.RegisterSounds(ref t.Ship.Sounds);
            }
            model.Scale(1f);
            this.flashMultiplier = 100;
            this.percentRewardInterval = 2.5f;
        }
        #endregion

        /// <summary>
        /// Gives each turret a HomingPattern AI that predicts the turret angle and shoots at the
        /// bottom, then registers the turret ship with the unit engine. It also adds this boss's Id
        /// to the turret body's ignore list, so the mounted turret and the hull are not tested
        /// against each other.
        /// </summary>
        public override void AddChildrenToSystems(IUnitEngineService unitService)
        {
            foreach (var t in this.turrets)
            {
                t.AI = new EnemyAI(new HomingPattern(t.Ship) { HomingType = HomingType.PredictTurretAngle });
                t.AI.ShootAtBottom = true;

                unitService.RegisterShip(t.Ship);
                t.Ship.CollisionBody.AddToIgnore(this.Id);
            }
        }

        #region Overrides

        public override bool Killed
        {
            get
            {
                return base.Killed;
            }
            // CreateLife runs only on the first change from alive to killed; assigning true again
            // once base.Killed is already true skips it. The roll multiplier is set to 0.05 on
            // every assignment, before the base setter runs.
            set
            {
                if (!base.Killed)
                {
                    if (value) this.CreateLife();
                }

                this.CollisionBody.Rollmultiplier = 0.05f;

                base.Killed = value;
            }
        }
        /// <summary>
        /// For each turret the model flash is advanced and the turret updated, then its flash
        /// strength is overwritten with the hull's so every part shows the same flash. Variant 0
        /// has no case here and keeps whatever sequence its main gun starts with.
        /// </summary>
        public override bool Update(ZGameTime zTime)
        {
            for (int i = 0; i < 2; i++)
            {
                this.UpdateBossModelFlash(this.turrets[i].Ship.Model);
                this.turrets[i].Update(zTime);
                this.turrets[i].Ship.Model.FlashStrength = this.model.FlashStrength;
            }
            switch (this.miniBossIndex)
            {
                case 1:
                    this.UpdateYellow(zTime);
                    break;
                case 2:
                    this.UpdateViolet(zTime);
                    break;
            }

            return base.Update(zTime);
        }

        /// <summary>
        /// Violet variant: rotates the main gun's sequence and scales turret 0's reload haste, then
        /// switches to a final phase once health falls below 40 percent.
        /// </summary>
        private void UpdateViolet(ZGameTime zTime)
        {
            // A health fraction below 0.4 enters the final phase. ReloadHaste becomes 2 minus the
            // fraction, so 30 percent health gives 1.7 and the haste grows as the boss weakens.
            if (this.hitPoints / this.MaxHitPoints < 0.4f)
            {
                ((EnemyShip)this.turrets[0].Ship).mainGun.ReloadHaste = 2 - this.hitPoints / this.MaxHitPoints;
                // timePassed is -1 only after this branch has run once. So sequence 3 on the main
                // gun and sequence 1 on turret 1 are assigned on the first frame below 40 percent,
                // and later frames only refresh the haste.
                if (this.timePassed > -1)
                {
                    this.patternType = 3;
                    (this.mainGun as PatternWeapon).Sequence = patternType;
                    (this.turrets[1].Ship.mainGun as PatternWeapon).Sequence = 1;
                }
                this.timePassed = -1;
                return;
            }

            // Normal phase: time accumulates until the current segment ends.
            this.timePassed += zTime.F;

            // The segment ends once timePassed passes segmentDuration; on Normal (4.8) the main
            // gun moves on after 4.8 of accumulated zTime.F.
            if (this.timePassed > this.segmentDuration * 1.5f && this.patternType == 0 || this.timePassed > this.segmentDuration)
            {
                this.timePassed = 0;

                // Modulo 3 keeps the rotation at 0, 1, 2, leaving sequence 3 for the final phase.
                // Starting from 0, the first change gives 1.
                this.patternType = (this.patternType + 1) % 3;

                (this.mainGun as PatternWeapon).Sequence = patternType;

                ((EnemyShip)this.turrets[0].Ship).mainGun.ReloadHaste = 2 - this.hitPoints / this.MaxHitPoints;



            }
        }

        /// <summary>
        /// Yellow variant: same segment timing as UpdateViolet, but reload haste is applied to both
        /// turrets and the final phase changes the main gun's sequence alone.
        /// </summary>
        private void UpdateYellow(ZGameTime zTime)
        {
            // Below 40 percent health both turrets get ReloadHaste of 2 minus the health fraction
            // every frame, so 0.2 gives 1.8.
            if (this.hitPoints / this.MaxHitPoints < 0.4f)
            {
                foreach (var t in this.turrets)
                {
                    ((EnemyShip)t.Ship).mainGun.ReloadHaste = 2 - this.hitPoints / this.MaxHitPoints;
                }
                // Same -1 marker as in UpdateViolet, so sequence 3 is set once, on entry to the
                // final phase.
                if (this.timePassed > -1)
                {
                    this.patternType = 3;
                    (this.mainGun as PatternWeapon).Sequence = patternType;
                }
                this.timePassed = -1;
                return;
            }

            this.timePassed += zTime.F;

            if (this.timePassed > this.segmentDuration * 1.5f && this.patternType == 0 || this.timePassed > this.segmentDuration)
            {
                this.timePassed = 0;

                this.patternType = (this.patternType + 1) % 3;
            
                (this.mainGun as PatternWeapon).Sequence = patternType;

                // During the normal phase the turrets' haste is refreshed at each segment change,
                // not every frame; 60 percent health gives 1.4.
                foreach (var t in this.turrets)
                {
                    ((EnemyShip)t.Ship).mainGun.ReloadHaste = 2 - this.hitPoints / this.MaxHitPoints; 
                }                
            
            }
        }

        public override bool HasExpired
        {
            get
            {
                return base.HasExpired;
            }
            // Sets HasExpired on both turret ships before the base setter, so the turrets expire
            // together with the hull.
            set
            {
                for (int i = 0; i < 2; i++)
                {
                    this.turrets[i].Ship.HasExpired = value;
                }
                base.HasExpired = value;
            }
        }

        /// <summary>
        /// Two yaw-aligned boxes along the z axis. The hull runs from z -210 to z 210
        /// (Vector3.Forward is negative z), and a middle section runs from z -50 to 50 with a last
        /// argument of 220 instead of 120.
        /// </summary>
        public override CollisionSkin CreateCollisionSkin()
        {
            CollisionSkin cs = new CollisionSkin();
            cs.AddSkinPart(new YawAlignedCuboid(Vector3.Forward * 210, Vector3.Backward * 210, 40, 120));
            cs.AddSkinPart(new YawAlignedCuboid(new Vector3(0, 0, -50), new Vector3(0, 0, 50), 40, 220));
            return cs;
        }

        /// <summary>
        /// Each difficulty override sets segmentDuration for the variant updates and returns the
        /// shared base health with a PatternWeapon. That weapon is built from pattern set 1 to 4 of
        /// the pattern file and the default bullet list.
        /// </summary>
        protected override DifficultyProperty Easy(ContentManager content)
        {
            this.segmentDuration = 6;
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "", this, BulletPatternFactory.ReadPatterns(content, 1, patternFileName), CreateBulletData())
            {
                MountPosition = mountPosition,
                FlareStrength = 0,
            });
        }
        /// <summary>
        /// Normal has the shortest segments, 4.8, and reads pattern set 2.
        /// </summary>
        protected override DifficultyProperty Normal(ContentManager content)
        {
            this.segmentDuration = 4.8f;
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "", this, BulletPatternFactory.ReadPatterns(content, 2, patternFileName), CreateBulletData())
            {
                MountPosition = mountPosition,
                FlareStrength = 0,
            });
        }
        protected override DifficultyProperty Hard(ContentManager content)
        {
            this.segmentDuration = 6.0f;
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "", this, BulletPatternFactory.ReadPatterns(content, 3, patternFileName), CreateBulletData())
            {
                MountPosition = mountPosition,
                FlareStrength = 0,
            });
        }
        /// <summary>
        /// Insane uses 5.2-long segments and reads pattern set 4.
        /// </summary>
        protected override DifficultyProperty Insane(ContentManager content)
        {
            this.segmentDuration = 5.2f;
            return new DifficultyProperty(baseHealth, new PatternWeapon(content, "", this, BulletPatternFactory.ReadPatterns(content, 4, patternFileName), CreateBulletData())
            {
                MountPosition = mountPosition,
                FlareStrength = 0,
            });
        }
        #endregion

        #region init helpers

        /// <summary>
        /// Bullet list used by variant 1 alone, where it replaces the main gun's list after
        /// construction. It holds a triangle bullet first and a trail bullet second, the same order
        /// as CreateBulletData.
        /// </summary>
        protected static List<BulletData> CreateBulletDataYellow()
        {
            List<BulletData> Bullets = new List<BulletData>();
            Bullets.Add(BulletFactory.CreateData(BulletTypeEnum.YellowTriangle));
            Bullets.Add(BulletFactory.CreateData(BulletTypeEnum.YellowTrail));
            return Bullets;
        }

        /// <summary>
        /// Default bullet list given to every difficulty's PatternWeapon, EvilTriangle then
        /// PinkTrail; each call builds a new list with new BulletData.
        /// </summary>
        protected List<BulletData> CreateBulletData()
        {
            List<BulletData> Bullets = new List<BulletData>();
            BulletData evil = BulletFactory.CreateData(BulletTypeEnum.EvilTriangle);
            Bullets.Add(evil);

            Bullets.Add(BulletFactory.CreateData(BulletTypeEnum.PinkTrail));
            return Bullets;
        }

        #endregion

    }
}
