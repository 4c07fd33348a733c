/*
 * Builds a turret whose gun is held back until it has been enabled for WaitTime. It then fires
 * difficulty-dependent bullet patterns and, once the owning ship is badly damaged, picks its
 * pattern sequence from its facing. The constructor moves the gun that base construction created
 * into tempGun and leaves mainGun null. Update counts time only while Enabled and puts the gun
 * back once WaitTime is reached. Its collision skin is empty.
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
    public class LaserMiniBossTurret : BaseTurret
    {
        /// <summary>
        /// Keeps the gun while mainGun is null; it is filled once in the constructor and copied
        /// back to mainGun by Update.
        /// </summary>
        WeaponSystem tempGun;
        /// <summary>
        /// Enabled time accumulated from zTime.F. It is never reset, so once it reaches WaitTime
        /// the gun stays restored even if Enabled is cleared later.
        /// </summary>
        float timePassed = 0;
        public float FireInterval
        {
            get;
            set;
        }

        public float WaitTime
        {
            get;
            set;
        }

        public bool Enabled
        {
            get;
            set;
        }

        Vector3 mountPosition = new Vector3(0, 10, -20);
        string gunSound = "laser";

        public LaserMiniBossTurret(ZModel model, int difficulty, ContentManager content, 
            Vector3 position, float maxAngle, EnemyShip owner)
            : base(model, difficulty, content, owner, 0, maxAngle)
        {
            Sounds.Clear();
            flashMultiplier = 100;
            outsideTimeAliveAfterBoxed = 500;
            ExplodingHealth = 0;
            Sounds.Add(new SoundConnector(SoundOccurence.Attack, Difficulty.mainGun.Sound, false, gunVolume));
            CollisionBody.Position = position;
            CollisionBody.Direction = Vector3.Forward;
            // Must run after base construction, which has already created mainGun; nulling it
            // leaves the turret without a main gun until Update restores it.
            tempGun = mainGun;
            mainGun = null;
        }

        public override bool Update(ZGameTime zTime)
        {
            if(Enabled)
            {
                timePassed += zTime.F;

                if(timePassed >= WaitTime)
                    mainGun = tempGun;
                // Applies when the owner's HitPoints divided by MaxHitPoints is below 0.4. A yaw
                // of 3.5 radians is above Pi (about 3.14) and selects sequence 1, while 2.0
                // selects sequence 2. The check repeats every frame, so the sequence follows the
                // turret as it turns.
                if(mainGun != null && ownerShip.HitPoints / ownerShip.MaxHitPoints < 0.4f)
                {
                    if (CollisionBody.YawAngle > MathHelper.Pi)
                        (mainGun as PatternWeapon).Sequence = 1;
                    else
                        (mainGun as PatternWeapon).Sequence = 2;
                    
                }
            }
            // The base update runs every frame, whether or not Enabled is set.
            return base.Update(zTime);
        }

        public override CollisionSkin CreateCollisionSkin()
        {
            return new CollisionSkin(); // never destroyed
        } // CreateCollisionSkin
                
        #region DifficultySetting

        protected override DifficultyProperty Easy(ContentManager content)
        {
            // FireInterval is set per difficulty: 2, 1, 2/3 and 1/3 from Easy to Insane.
            FireInterval = 2.0f;
            return new DifficultyProperty(9999999, new PatternWeapon(content, gunSound, this,
                BulletPatternFactory.ReadPatterns(content, 1, "laserminibossturretpattern"), CreateBulletData())
                { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Normal(ContentManager content)
        {
            FireInterval = 1.0f;
            return new DifficultyProperty(9999999, new PatternWeapon(content, gunSound, this,
                BulletPatternFactory.ReadPatterns(content, 2, "laserminibossturretpattern"), CreateBulletData())
                { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Hard(ContentManager content)
        {
            FireInterval = 2.0f / 3.0f;
            return new DifficultyProperty(9999999, new PatternWeapon(content, gunSound, this,
                BulletPatternFactory.ReadPatterns(content, 3, "laserminibossturretpattern"), CreateBulletData())
                { MountPosition = mountPosition });
        }

        protected override DifficultyProperty Insane(ContentManager content)
        {
            FireInterval = 1.0f / 3.0f;
            return new DifficultyProperty(9999999, new PatternWeapon(content, gunSound, this,
                BulletPatternFactory.ReadPatterns(content, 4, "laserminibossturretpattern"), CreateBulletData())
                { MountPosition = mountPosition });
        }

        #endregion

        protected static List<BulletData> CreateBulletData()
        {
            return new List<BulletData> { BulletFactory.CreateData(BulletTypeEnum.CyanBullet), BulletFactory.CreateData(BulletTypeEnum.RedBullet)};
        }
    }
}
