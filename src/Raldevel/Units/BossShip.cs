/*
 * Gives enemy ships boss behaviour. Each hit feeds a decaying health-power gauge and a
 * damage-weighted hit spot, and that spot drives the model's flash. The GUI boss health bar is
 * refreshed whenever hit points change. Lowering HitPoints pays one score reward for each
 * percentRewardInterval percent of health lost, and the first drop below zero multiplies
 * PointValue before the remaining rewards are paid. Update also forces death after 600 accumulated
 * frame-time units, repeats a sound while smoking and plays a fixed number of explosion sounds
 * while exploding, then defers to the base update.
 */
using System;
using Microsoft.Xna.Framework;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Common;
using Raldevel.Graphics;
using Raldevel.Gui;
using Raldevel.Level;
using Raldevel.Sounds;
using Raldevel.Story;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;
using Microsoft.Xna.Framework.Content;


namespace Raldevel.Units
{
    public abstract class BossShip : EnemyShip
    {
        /// <summary>
        /// Hit point value last sent to the GUI; Update refreshes the bar only when HitPoints
        /// differs from it.
        /// </summary>
        protected float lastHp;
        protected IGUIService guiService;
        /// <summary>
        /// Set the first time HitPoints goes below zero, so the point multiplication happens only
        /// once.
        /// </summary>
        protected bool pointsMultiplied;

        protected float explosionTimer;
        protected int explodedFor;

        /// <summary>
        /// Recent damage total, raised by every hit, decayed in Update and clamped to 0..10000; it
        /// sets the flash strength and the weight of earlier hits in damagedSpot.
        /// </summary>
        protected float damagedValue;
        protected Vector3 damagedSpot;
        protected float timeAlive;

        protected BossShip(ZModel model, int difficulty, ContentManager content)
            : base(model, difficulty, content)
        {
            smokingTime = 1.5f;
        }


        /// <summary>
        /// Gauge shown with the boss health bar; it grows by each hit's damage and decays toward
        /// zero in Update.
        /// </summary>
        float bossHealthPower = 0;

        public override void InflictDamage(float damageValue, Vector3 contactPosition)
        {
            bossHealthPower += damageValue;
            damagedValue += damageValue;

            if(damagedValue > 0)
                damagedSpot = damagedSpot*((damagedValue - damageValue)/damagedValue) + (contactPosition/damagedValue)*damageValue;
            // Falls back to the origin if the weighting produced NaN.
            if (float.IsNaN(damagedSpot.X))
                damagedSpot = Vector3.Zero;
            base.InflictDamage(damageValue, contactPosition);
        }

        public override bool HasExpired
        {
            get
            {
                return base.HasExpired;
            }
            set
            {
                // Hides the boss bar only on the change to expired, so setting it again does
                // nothing more.
                if (value && !HasExpired && showHp)
                    guiService.BossHealth.Visible = false;
                base.HasExpired = value;
            }
        }



        public override bool Update(ZGameTime zTime)
        {
            timeAlive += zTime.F;
            // Goes through the HitPoints setter, which applies the death point multiplier and pays
            // out the remaining percent rewards.
            if (timeAlive > 600)
                HitPoints = -1;


            // Decay of (1-4F) plus a flat 1000F, floored at 0: at F=0.01 a gauge of 1000 becomes
            // 1000*0.96-10 = 950.
            bossHealthPower = Math.Max(bossHealthPower*(1-zTime.F*4) - 1000*zTime.F, 0);

            if (state == 0)
            {
                // Looked up here, ahead of the health-bar block that dereferences it.
                guiService = (IGUIService) Z.Services.GetService(typeof (IGUIService));
            }
            if (showHp && lastHp != HitPoints)
            {
                guiService.SetBossHealth(bossHealthPower, HitPoints / MaxHitPoints);
                lastHp = HitPoints;
            }

            // Same shape of decay for the flash damage: at F=0.01, 1000 becomes 1000*0.98-5 = 975.
            damagedValue = ZMath.KeepInsideBounds(damagedValue*(1 - zTime.F*2) - 500*zTime.F, 0, 10000);

            // Moves the hit spot with the body's movement this step, so the flash stays on the
            // same part of a moving boss.
            damagedSpot += (CollisionBody.Position - CollisionBody.LastPosition);

            UpdateBossModelFlash(model);

            if(State == ShipState.Smoking)
            {
                explosionTimer += zTime.F;
                if(explosionTimer > explosionInterval)
                {
                    // Subtracting instead of zeroing keeps leftover time, so the sound keeps a
                    // steady 0.125 cadence across uneven frames.
                    explosionTimer -= explosionInterval;
                    Play2DSound(SoundOccurence.Died);
                }

            }
            else if(State == ShipState.Exploding && explodedFor < explodingTimes)
            {
               

                if (explodedFor == 0)
                {
                    explosionTimer = 0;
                }

                explosionTimer += zTime.F;
                if (explosionTimer > explosionExplodingInterval)
                {
                    explodedFor++;
                    explosionTimer -= explosionExplodingInterval;
                    Play2DSound(SoundOccurence.Explode);
                }
            }

            return base.Update(zTime);
        }
        protected override void SetFlash(ZGameTime zTime)
        {

            // Flash grows with the square root of recent damage relative to MaxHitPoints and is
            // clamped to flashDuration; FlashStrength is half of flash/flashDuration, so it lies
            // in 0..0.5.
            flash = ZMath.KeepInsideBounds((float)(Math.Sqrt(damagedValue / MaxHitPoints /10000))*flashMultiplier, 0, flashDuration);
            model.FlashStrength = (ZMath.KeepInsideBounds(flash / flashDuration, 0, 1))/2;
        }

        protected void UpdateBossModelFlash(ZModel bossModel)
        {
            if (bossModel is BossCombinationModel) {
                var flashed = bossModel as BossCombinationModel;
                flashed.FlashPosition = damagedSpot;
            }
        }

        protected bool showHp = true;
        protected float percentRewarded = 100;
        protected float percentRewardInterval = 1;

        public override void GiveExplosionPoints(float bonus, bool explosion)
        {
            // Explosion payouts use the base behaviour; the other path below only spawns arcade
            // stars and gives no score.
            if (explosion)
            {
                base.GiveExplosionPoints(bonus, true);
                return;
            }
            
            var storyService = (IRaldevelStoryManagerService) Z.Services.GetService(typeof (IRaldevelStoryManagerService));



            if (GameData.GetData.IsArcade())
            {
                // Example: PointValue 110, ExplosionMultiplier 3 and bonus 1 give
                // (5+1)*(3-1+1)*(3-1)/10 = 3.6, truncated to 3 stars.
                CreatePointsStars((int)(((Math.Max((PointValue - 10) * 0.05f, 0))+1) * (storyService.ExplosionMultiplier - 1 + bonus) * (storyService.ExplosionMultiplier - 1)/10.0f), true);
            }
        }

        protected float explosionInterval = 0.125f;
        protected float explosionExplodingInterval = 0.05f;
        protected int explodingTimes = 10;

        public override float HitPoints
        {
            get
            {
                return base.HitPoints;
            }
            set
            {
                // With the default interval of 1, non-arcade mode multiplies PointValue by 20;
                // this runs before the payout loop, so the final rewards use the raised value.
                if (value < 0 && !pointsMultiplied)
                {
                    pointsMultiplied = true;
                    if (GameData.GetData.IsArcade())
                        PointValue *= 3;
                    else
                        PointValue *= (int) (20/percentRewardInterval);

                    MultiplierValue = 0.75f;
                }
                base.HitPoints = value;

                // One reward per interval crossed: at MaxHitPoints 1000, dropping to 975 (97.5%)
                // pays at 100, 99 and 98 and leaves percentRewarded at 97; a negative value keeps
                // paying until percentRewarded reaches 0.
                while (percentRewarded > 0 && percentRewarded > (((HitPoints/MaxHitPoints)*100) + 0.001f))
                {
                    GiveExplosionScore(1, (IRaldevelStoryManagerService) Z.Services.GetService(typeof (IRaldevelStoryManagerService)));
                    percentRewarded -= percentRewardInterval;
                }
            }
        }
    }
}
