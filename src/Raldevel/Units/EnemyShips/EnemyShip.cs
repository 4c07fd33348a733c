/*
 * Serves as the base for hostile ships. The constructor gets a DifficultyProperty from the
 * abstract per-level factory for the difficulty number, sets maximum health through DataModifier
 * and takes the main gun from it. Scoring runs from StartExplosion into GiveExplosionPoints, which
 * in arcade mode scatters bonus stars and then calls GiveExplosionScore to spawn a floating score
 * and register the bonus with the story service. CreatePointsStars splits a star count into 1-, 5-
 * and 25-value stars laid out along a spiral. Hit sounds are rate-limited by a timer that Update
 * counts down, and shooting waits until any warning has expired.
 */
using System;
using Microsoft.Xna.Framework;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Common;
using Raldevel.Gui;
using Raldevel.Level;
using Raldevel.Sounds;
using Raldevel.Story;
using Raldevel.Weapons;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using DordeRel.Graphics.Particles;
using Raldevel.Units;
using Raldevel.Units.EnemyBase;
using Raldevel.Units.EnemyShips;
using NFysics.Common;

namespace Raldevel.Units.EnemyShips
{
    public abstract class EnemyShip : Ship
    {
        protected const float gunVolume = 0.10725f;
        private const float startAlpha = 0.6f;

        public EnemyShip Owner
        {
            get { return ownerShip; }
            set { ownerShip = value; }
        }
        protected EnemyShip ownerShip;

        public int PointValue { get; set; }
        public float MultiplierValue { get; set; }
        public bool HasChildren;
        public virtual List<EnemyShip> Children { get { return children; } }
        public Vector2 WarningOffset;
        public float ExplosionHealthMultiplier = 0.3f;

        /// <summary>
        /// Hit plays only while this is negative and then sets it to 0.05, allowing one sound per
        /// 0.05; its starting value of 0 blocks Hit until the first Update.
        /// </summary>
        private float lastHit;
        protected readonly List<EnemyShip> children = new List<EnemyShip>();
        public int WarningIndex = -1;

        protected abstract DifficultyProperty Easy(ContentManager content);
        protected abstract DifficultyProperty Normal(ContentManager content);
        protected abstract DifficultyProperty Hard(ContentManager content);
        protected abstract DifficultyProperty Insane(ContentManager content);

        protected EnemyShip(ZModel model, int difficulty, ContentManager content)
            : base(model)
        {
            Shooting = true;
            Alignment = Alignment.Hostile;

            // Levels 1 to 4 map to Easy through Insane and 5 to UltimateDebug; any other value
            // falls back to Easy.
            switch (difficulty)
            {
                case 1:
                    Difficulty = Easy(content);
                    break;
                case 2:
                    Difficulty = Normal(content);
                    break;
                case 3:
                    Difficulty = Hard(content);
                    break;
                case 4:
                    Difficulty = Insane(content);
                    break;
                case 5:
                    Difficulty = UltimateDebug(content);
                    break;
                default:
                    Difficulty = Easy(content);
                    break;

            }

            // The raw difficulty number is passed here, including values that fell back to Easy.
            MaxHitPoints = DataModifier.GetEnemyHealth(Difficulty.HitPoints, difficulty, this is BossShip);
            mainGun = Difficulty.mainGun;
            
            Sounds.Add(new SoundConnector(SoundOccurence.Hit, "impact", false, 0.3f));
        }

        public void Hit()
        {
            if (lastHit >= 0) return;
            Play2DSound(SoundOccurence.Hit, 0.5f);
            lastHit = 0.05f;
        }

        public bool Spawned { get; set; }

        public float WarningScale { get; set; }

        public EnemyWarning Warning { get; set; }

        public DifficultyProperty Difficulty { get; set; }

        protected virtual DifficultyProperty UltimateDebug(ContentManager content)
        {
            return Insane(content);
        }

        public SpeedData MovementSpeed { get; protected set; }


        public void PlayHitSound()
        {
            var explosionService = (IExplosionSoundService)Z.Services.GetService(typeof(IExplosionSoundService));
            // Gated by the explosion sound service, unlike Hit, which uses this ship's own timer.
            if (!explosionService.AllowHitSound()) return;
            Play2DSound(SoundOccurence.Hit, 0.5f);
        }

        protected virtual void GiveExplosionScore(float extraMultiplier, IRaldevelStoryManagerService storyService)
        {
            if (PointValue <= 0) return;
            // Arcade mode drops the extra multiplier, so only the story service's score multiplier
            // scales the bonus.
            if (GameData.GetData.IsArcade())
                extraMultiplier = 0;

            int extraBonus = (int)((storyService.ScoreMultiplier + extraMultiplier) * PointValue);

            int level;
            // Maps ExplosionMultiplier to a display level 0..5 for the floating score; 2.2 falls
            // between 1.995 and 2.495 and gives level 2.
            if (storyService.ExplosionMultiplier > 5.00001f)
                level = 5;
            else if (storyService.ExplosionMultiplier <= 1.495f)
                level = 0;
            else if (storyService.ExplosionMultiplier <= 1.995f)
                level = 1;
            else if (storyService.ExplosionMultiplier <= 2.495f)
                level = 2;
            else if (storyService.ExplosionMultiplier <= 3.995f)
                level = 3;
            else
                level = 4;
            
            var scoreFloat = StupidItemHolder.GetScoreFloating();
            // The popup starts 20 units above the ship in level coordinates, grows with the
            // multiplier and shows the bonus scaled by DifficultyMultiplier, while RegisterBonus
            // below gets the unscaled value.
            scoreFloat.Restart(Position + ((ILevelService)Z.Services.GetService(typeof(ILevelService))).Coordinates.RotateToWorld(new Vector3(0,20,0)), new Vector2(storyService.ExplosionMultiplier / 20 + 0.13f), (int)(extraBonus * DataModifier.DifficultyMultiplier), level, 2, true);
            scoreFloat.Speed = ((ILevelService)Z.Services.GetService(typeof(ILevelService))).Coordinates.RotateToWorld(new Vector3(0,75,0));
            scoreFloat.StartAlpha = 0.7f;
            StupidLinker.UnitService.AddBullet(scoreFloat);
            storyService.RegisterBonus(PointValue, extraBonus, MultiplierValue);
        }

        public override bool Update(ZGameTime zTime)
        {
            lastHit -= zTime.F;
            return base.Update(zTime);
        }

        public void CreateLife()
        {
            if (!GameData.GetData.IsArcade()) return;
            var star = StupidItemHolder.GetBonusStar();
            star.Restart(Position, Vector3.Zero, 0.5f*Vector2.One, -1, new Vector2(64), 0.95f, Color.White, false);
            StupidLinker.ParticleService.AddParticle(star);
        }

        public void CreatePointsStars(int amount, bool boss)
        {
            // Example: 200 gives two 25-value stars and (200-50-6)/5 = 28 five-value stars,
            // leaving 6 + 200%5 = 6 one-value stars, 36 in all; at 10 or less the integer division
            // leaves fiveRest at 0 and every star is a one.
            int fiveStars = Math.Max((amount - 150)/25, 0);
            int fiveRest = (amount - fiveStars*25 - 6)/5;

            if (fiveRest > 0) amount = 6 + amount%5;

            // The spread grows with the star count, but past 50 only by the 0.75 power: 66 becomes
            // 50 + 16^0.75 = 58.
            float distance = (amount + fiveRest + fiveStars);
            const int firstBorder = 50;
            if (distance > firstBorder)
               distance = firstBorder + (float) Math.Pow(distance - firstBorder, 0.75f);


            float speed = (distance*2)*1 + 200;
            // A single star stays still instead of flying out.
            if (amount == 1) speed = 0;

            for (int i = 0; i < amount; i++)
            {
                // Indices continue across the three loops, so each star uses its own spiral index.
                var start = ZMath.SpiralingVector(i);
               var star = StupidItemHolder.GetBonusStar();
                star.Restart(Position, start * speed, new Vector2(0.3f), 1, new Vector2(64), startAlpha, Color.Orange, boss);
                star.AddToTangent(start * (2*distance));
               StupidLinker.ParticleService.AddParticle(star);
            }

            for (int i = amount; i < amount + fiveRest; i++)
            {
                var start = ZMath.SpiralingVector(i);
                var star = StupidItemHolder.GetBonusStar();
                star.Restart(Position, start * speed, new Vector2(0.36f), 5, new Vector2(64), startAlpha, Color.White, boss);
                star.AddToTangent(start * (2 * distance));
                StupidLinker.ParticleService.AddParticle(star);
            }

            for (int i = amount + fiveRest; i < amount + fiveRest + fiveStars; i++)
            {
                var start = ZMath.SpiralingVector(i);
                var star = StupidItemHolder.GetBonusStar();
                star.Restart(Position, start*speed, new Vector2(0.44f), 25, new Vector2(64), startAlpha, Color.White, boss);
                star.AddToTangent(start * (2*distance));
                StupidLinker.ParticleService.AddParticle(star);
            }
        }

        protected override void StartExplosion()
        {
            if (state == ShipState.Exploding)
                return;

            if (Explosion != null)
            {
                // Shorter smoking earns more: smokedFor 0.75 gives 1.1 - 0.55 = 0.55, doubled to a
                // bonus of 1.1; ships with no smoking time get the full value 1.
                float smokeValue = Math.Min((1.1f) - (smokedFor / 1.5f) * 1.1f, 1f);
                if (smokingTime <= 0 || smokeValue > 1)
                    smokeValue = 1;

                GiveExplosionPoints(smokeValue * 2, true);

                
                Explosion.ExplosionMaxDamage *= 1.75f;
            }
            base.StartExplosion();
            // Set after the base call, so the exploding ship is no longer Hostile.
            Alignment = Alignment.InvulnerableFriendly;
        }

        public virtual void GiveExplosionPoints(float bonus, bool explosion)
        {

            var storyService = (IRaldevelStoryManagerService)Z.Services.GetService(typeof(IRaldevelStoryManagerService));

            if (GameData.GetData.IsArcade())
            {
                // Example: PointValue 225 and ExplosionMultiplier 3 give 200*0.005*2*2*0.5 = 2
                // stars; at multiplier 1 no stars appear.
                CreatePointsStars((int)((Math.Max((PointValue - 25) * 0.005f, 0))*(storyService.ExplosionMultiplier-1)* (storyService.ExplosionMultiplier - 1) * 0.5f), false);
            }
                
            if (explosion)
                GiveExplosionScore(bonus, storyService);

            
        }

        public override void Shoot(ZGameTime zTime)
        {
            // No shot while killed or while a warning is still showing.
            if (Killed | (Warning != null && !Warning.HasExpired)) return;

            if (mainGun != null && mainGun.Shoot(zTime, CollisionBody))
                Play2DSound(SoundOccurence.Attack);
        }
    }
}
