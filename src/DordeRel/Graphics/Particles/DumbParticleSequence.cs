/*
 * Steps a particle through the frames of a sprite sheet laid out as 128-pixel cells in a
 * 512-pixel-wide texture, four per row. The frame is picked from the elapsed share of
 * loopDuration.
 */
using Microsoft.Xna.Framework;
using DordeRel.Common;

namespace DordeRel.Graphics.Particles
{
    public class DumbParticleSequence : ParticleBase
    {
        const int tWidth = 512;
        const int iWidth = 128;

        int images = 22;
        int startImage;
        float loopDuration;

        public bool Loop;


        public DumbParticleSequence(Vector3 position, ParticleType type, Vector2 scale, int textureIndex, float lifeSpan,
            int imageCount, float loopDuration, Vector2 offset)
            : base(position, type, scale, textureIndex, lifeSpan, offset)
        {
            images = imageCount;
            this.loopDuration = loopDuration;
        }
         
        public override bool Update(ZGameTime zTime)
        {
            bool lifeSpanReturn = base.Update(zTime);

            // With loopDuration 2 and 22 images, timeUsed 0.5 gives 0.25 × 22 = 5.5, so frame 5.
            // Frame 5 then gives index 640, which selects the cell at x 128, y 128.
            int curImage = (int)((1 - ((loopDuration - timeUsed) / loopDuration)) * images) % images;

            if( curImage+startImage != TextureIndex)
            {
                int index = (curImage+startImage) * iWidth;
                SourceRect = new Rectangle(index%tWidth, ((index/tWidth) * iWidth), iWidth, iWidth);
            }

            timeUsed += zTime.F;

            return lifeSpanReturn;
        }
    }
}
