/*
 * Keeps fixed-size pools of game objects: particles, bullets, missiles, explosions, smoke
 * generators, bonus stars and floating score texts. They are built once in Start and then handed
 * out in a ring, so no new instances of these types are created afterwards. Each Get method
 * returns the slot at its own index and wraps that index to zero at the pool size. Nothing checks
 * whether a returned object is still in use, so after a wrap the oldest object is handed out
 * again. Start must run before any Get, because until then the arrays are null.
 */
using Microsoft.Xna.Framework;
using DordeRel.Graphics.Particles;
using NFysics.Common;
using Raldevel.Weapons;
using Raldevel.Graphics;
using Raldevel.Units;
using EnemyBase = Raldevel.Units.EnemyBase;

namespace Raldevel.Common
{
    public static class StupidItemHolder
    {
        /// <summary>
        /// Each index is the next slot its Get method reads. Only Start and the wrap in that Get
        /// method set an index back to zero.
        /// </summary>
        private static int dumbIndex = 0;
        private static int bulletIndex = 0;
        private static int rocketIndex = 0;
        private static int explosionIndex = 0;
        private static int smokeGeneratorIndex = 0;
        private static int bonusStarIndex = 0;
        private static int scoreFloatingIndex = 0;

        /// <summary>
        /// These are the pool sizes. Each array is allocated with exactly this length, and each Get
        /// method wraps its index when it reaches the matching count.
        /// </summary>
        private const int dumbCount = 1500;        
        private const int bulletCount = 1500;        
        private const int rocketCount = 500;        
        private const int explosionCount = 100;        
        private const int smokeGeneratorCount = 300;        
        private const int bonusStarCount = 1500; 
        private const int scoreFloatingCount = 800;

        private static DumbAlphaParticle[] dumbAlphaParticles;
        private static EnergyBullet[] bullets;
        private static Missile[] rockets;
        private static ParticleSequence[] explosions;
        private static SmokeGenerator[] smokeGenerators;
        private static EnemyBase.BonusStar[] bonusStars;
        private static ScoreFloatingText[] scoreFloatingTexts;


        /// <summary>
        /// Reads the slot at dumbIndex and then advances the index. For example, after 1500 calls
        /// the index is 1500, so the 1501st call resets it to 0 and returns the same particle as
        /// the first call.
        /// </summary>
        public static DumbAlphaParticle GetDumbAlphaParticle()
        {
            if (dumbIndex >= dumbCount)
            {
                dumbIndex = 0;
            }

            return dumbAlphaParticles[dumbIndex++];
        }

        /// <summary>
        /// Unlike the other Get methods, this one advances bulletIndex before reading. The first
        /// call after Start returns bullets[1], and bullets[0] is returned only when the index
        /// reaches 1500 and wraps to 0.
        /// </summary>
        public static EnergyBullet GetBullet()
        {
            ++bulletIndex;

            if (bulletIndex >= bulletCount)
            {
                bulletIndex = 0;
            }

            return bullets[bulletIndex];
        }

        public static Missile GetRocket()
        {
            if (rocketIndex >= rocketCount)
            {
                rocketIndex = 0;
            }

            return rockets[rocketIndex++];
        }

        public static ParticleSequence GetExplosion()
        {
            if (explosionIndex >= explosionCount)
            {
                explosionIndex = 0;
            }

            return explosions[explosionIndex++];
        }

        public static SmokeGenerator GetSmokeGenerator()
        {
            if (smokeGeneratorIndex >= smokeGeneratorCount)
            {
                smokeGeneratorIndex = 0;
            }

            return smokeGenerators[smokeGeneratorIndex++];
        }

        public static EnemyBase.BonusStar GetBonusStar()
        {
            if (bonusStarIndex >= bonusStarCount)
            {
                bonusStarIndex = 0;
            }

            return bonusStars[bonusStarIndex++];
        }

        public static ScoreFloatingText GetScoreFloating()
        {
            if (scoreFloatingIndex >= scoreFloatingCount)
            {
                scoreFloatingIndex = 0;
            }

            return scoreFloatingTexts[scoreFloatingIndex++];
        }

        /// <summary>
        /// Resets every index and builds every pool from scratch. Calling it again replaces all
        /// seven arrays, so objects handed out earlier no longer belong to any pool.
        /// </summary>
        public static void Start()
        {
            dumbIndex = 0;
            bulletIndex = 0;
            rocketIndex = 0;
            explosionIndex = 0;
            smokeGeneratorIndex = 0;
            bonusStarIndex = 0;
            scoreFloatingIndex = 0;

            dumbAlphaParticles = new DumbAlphaParticle[dumbCount];
            bullets = new EnergyBullet[bulletCount];
            rockets = new Missile[rocketCount];
            explosions = new ParticleSequence[explosionCount];
            smokeGenerators = new SmokeGenerator[smokeGeneratorCount];
            bonusStars = new EnemyBase.BonusStar[bonusStarCount];
            scoreFloatingTexts = new ScoreFloatingText[scoreFloatingCount];

            for (int i = 0; i < dumbCount; i++)
            {
                dumbAlphaParticles[i] = new DumbAlphaParticle();
            }
            for (int i = 0; i < bulletCount; i++)
            {
                // Every pooled bullet starts with HasExpired set, so a fresh pool holds only
                // bullets already marked as expired.
                bullets[i] = new EnergyBullet(Vector3.Zero, Vector2.Zero, 0,-1, -4, Vector2.Zero) { HasExpired = true };
            }
            for (int i = 0; i < rocketCount; i++)
            {
                rockets[i] = new Missile(Vector3.Zero, 1, -1, new SpeedData(1, 1, 1), 1);
            }
            for (int i = 0; i < explosionCount; i++)
            {
                explosions[i] = new ParticleSequence(Vector3.Zero, Vector2.Zero, -1, -1, 64, Vector2.Zero);
            }
            for (int i = 0; i < smokeGeneratorCount; i++)
            {
                smokeGenerators[i] = new SmokeGenerator();
            }
            for (int i = 0; i < bonusStarCount; i++)
            {
                bonusStars[i] = new EnemyBase.BonusStar(Vector3.Zero, Vector3.Zero, -1, -1, Vector2.Zero, BonusType.Launcher, Vector2.Zero);
            }
            for (int i = 0; i < scoreFloatingCount; i++)
            {
                scoreFloatingTexts[i] = new ScoreFloatingText(Vector3.Zero, Vector2.Zero, 0, -1, 0);
            }
        }
    }
}
