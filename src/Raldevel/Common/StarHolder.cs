/*
 * Keeps one preallocated array of particles that callers recycle instead of allocating new ones.
 * Start must run first: it loads the shared texture and fills the array, with stars only for type
 * 0, or with cloud particles in the low slots followed by star particles for types 1 and 2. Each
 * getter walks its range of slots with a wrapping cursor and hands out a slot only once its
 * particle has expired. Clear drops the array, so Start is needed again before any getter.
 */
namespace Raldevel.Common
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using DordeRel.Graphics;
    using Raldevel.Graphics;

    public class StarHolder
    {
        /// <summary>
        /// Default of 3000; Start replaces it for types 0, 1 and 2.
        /// </summary>
        private int dumbCount = 0xbb8;
        private int dumbIndex = 0;
        private ParticleBase[] dumbAlphaParticles;
        /// <summary>
        /// Type 0 leaves this at its current value, initially 300.
        /// </summary>
        private int cloudCount = 300;
        private int cloudIndex = 0;
        private int index;
        /// <summary>
        /// Eight 512 by 512 cells, two across and four down, covering a 1024 by 2048 area.
        /// </summary>
        public static readonly Rectangle[] Rectangles = new Rectangle[] { new Rectangle(0, 0, 0x200, 0x200), new Rectangle(0x200, 0, 0x200, 0x200), new Rectangle(0, 0x200, 0x200, 0x200), new Rectangle(0x200, 0x200, 0x200, 0x200), new Rectangle(0, 0x400, 0x200, 0x200), new Rectangle(0x200, 0x400, 0x200, 0x200), new Rectangle(0, 0x600, 0x200, 0x200), new Rectangle(0x200, 0x600, 0x200, 0x200) };
        /// <summary>
        /// Half of the 512 cell size on both axes.
        /// </summary>
        public static readonly Vector2 Offset = new Vector2(256f);

        public ParticleBase GetParticle()
        {
            // Wraps at dumbCount, so this cursor covers slots 0 to dumbCount - 1; dumbIndex is
            // shared with GetStarParticle.
            if (this.dumbIndex >= this.dumbCount)
            {
                this.dumbIndex = 0;
            }
            // The cursor advances only when a slot is handed out; if the particle under it is
            // still alive the caller gets null and the next call retries the same slot.
            if (this.dumbAlphaParticles[this.dumbIndex].HasExpired)
            {
                return this.dumbAlphaParticles[this.dumbIndex++];
            }
            return null;
        }

        public ParticleBase GetCloudParticle()
        {
            if (this.cloudIndex >= this.cloudCount)
            {
                this.cloudIndex = 0;
            }
            if (this.dumbAlphaParticles[this.cloudIndex].HasExpired)
            {
                return this.dumbAlphaParticles[this.cloudIndex++];
            }
            return null;
        }

        public ParticleBase GetStarParticle()
        {
            // Star slots follow the clouds: with types 1 and 2 this range is 400 to 4399, and
            // reaching 4400 sends the cursor back to 400.
            if (this.dumbIndex >= (this.dumbCount + this.cloudCount))
            {
                this.dumbIndex = this.cloudCount;
            }
            if (this.dumbAlphaParticles[this.dumbIndex].HasExpired)
            {
                return this.dumbAlphaParticles[this.dumbIndex++];
            }
            return null;
        }

        public void Start(int type)
        {
            this.dumbIndex = 0;
            Vector2 vector;
            this.index = StupidTextureLinker.LoadTexture("cloudstar", TextureType.Particle, out vector);
            switch (type)
            {
                case 0:
                    {
                        this.dumbCount = 0x36b0;
                        this.dumbAlphaParticles = new StarParticle[this.dumbCount];
                        for (int j = 0; j < this.dumbCount; j++)
                        {
                            this.dumbAlphaParticles[j] = new StarParticle(Vector3.Zero, Vector3.Zero, this.index, vector, 1f, false, false, 1f, StarHolder.Offset);
                        }
                        return;
                    }
                case 1:
                case 2:
                    {
                        this.cloudCount = 400;
                        this.dumbCount = 0xfa0;
                        this.dumbIndex = this.cloudCount;
                        this.dumbAlphaParticles = new ParticleBase[this.cloudCount + this.dumbCount];
                        for (int k = 0; k < this.cloudCount; k++)
                        {
                            this.dumbAlphaParticles[k] = new SpeedCloudParticle(Vector3.Zero, Vector3.Zero, this.index, vector, 1f, false, false, 1f, StarHolder.Offset);
                        }
                        int flapType = 0;
                        // Type 2 differs from type 1 only in the flapType given to each star
                        // particle, 6 instead of 0.
                        if (type == 2)
                        {
                            flapType = 6;
                        }
                        for (int i = this.cloudCount; i < (this.cloudCount + this.dumbCount); i++)
                        {
                            this.dumbAlphaParticles[i] = new SpeedStarParticle(Vector3.Zero, this.index, 1f, vector, Color.White, 0f, flapType, StarHolder.Offset);
                        }
                        return;
                    }
            }
        }

        public void Clear()
        {
            this.dumbAlphaParticles = null;
        }
    }
}
