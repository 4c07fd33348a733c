/*
 * Draws a speaker portrait animated from a sprite sheet, framed by a border that shows whether the
 * speaker is talking. Update steps a frame index at a fixed interval and turns it into a source
 * rectangle. Draw paints the talking or idle sheet through that rectangle inside a shrunken area,
 * then the matching border over the full area. ActivateSpeak and StopSpeak switch between the
 * talking and idle sheets and borders.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.GUI;

namespace Raldevel.Gui
{
    public class SpeakerBox : ZTexture
    {
        private const int tWidth = 4096;
        /// <summary>
        /// Sheet layout in pixels: frames are 499 by 281, laid in cells 10 pixels larger, eight per
        /// row.
        /// </summary>
        private const int iWidth = 499;
        private const int bWidth = iWidth + 10;
        private const int iHeight = 281;
        private const int bHeight = iHeight + 10;
        private const int countW = 8;

        private int imageIndex;
        private bool speak;
        private bool selected;
        private int idleBorder;
        private int speakerBorder;

        private readonly int imageCount;
        private int speakList;
        private int idleList;
        private float imageTimer;

        public float Interval { get; set; }

        public Vector2 Innersize { get; set; }
        public Rectangle SourceRect;

        public SpeakerBox(Rectangle drawArea, string speakerPath, string idlePath, ContentManager content, int imageCount, int idleBorder, int speakerBorder)
            : base(drawArea, -1)
        {
            this.imageCount = imageCount;
            this.speakerBorder = speakerBorder;
            this.idleBorder = idleBorder;
            if (speakerPath != null && idlePath != null)
            {
                Vector2 vec;
                speakList = StupidTextureLinker.LoadTexture(speakerPath, TextureType.Sprite, out vec);
                idleList = StupidTextureLinker.LoadTexture(idlePath, TextureType.Sprite, out vec);
            }
            drawTexture = idleList;
            Interval = 0.05f;
            Innersize = new Vector2(0.93f, 0.9f);
            // Grey tint applied to both the frame and the border in DrawImage.
            Color = new Color(150, 150, 150);
        }

        public void ActivateSpeak()
        {
            speak = true;
        }

        public void StopSpeak()
        {
            speak = false;
        }

        public override bool Update(ZGameTime zTime)
        {
            imageTimer += zTime.F;

            // Only one frame advances per call, and subtracting Interval keeps the leftover time.
            // Example: frame 10 sits at column 2, row 1, so x = 1018 and y = 291.
            if (imageTimer > Interval)
            {
                imageIndex++;
                if (imageIndex >= imageCount)
                    imageIndex = 0;
                imageTimer -= Interval;
                int xpos = ((imageIndex % countW) * bWidth);
                int ypos = ((imageIndex / countW) * bHeight);

                SourceRect = new Rectangle(xpos, ypos, iWidth, iHeight);
            }

            return base.Update(zTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (selected)
            {
                DrawImage(spriteBatch, StupidTextureLinker.Textures[idleList], true);
                DrawImage(spriteBatch, StupidTextureLinker.Textures[speakerBorder], false);
            }
            else if (speak)
            {
                DrawImage(spriteBatch, StupidTextureLinker.Textures[speakList], true);
                DrawImage(spriteBatch, StupidTextureLinker.Textures[speakerBorder], false);
            }
            else
            {
                DrawImage(spriteBatch, StupidTextureLinker.Textures[idleList], true);
                DrawImage(spriteBatch, StupidTextureLinker.Textures[idleBorder], false);
            }
        }

        private void DrawImage(SpriteBatch spriteBatch, Texture2D texture, bool inside)
        {
            if (inside)
            {
                // The inner area is the idle border's draw area shrunk to Innersize and centred: a
                // 1000-pixel-wide area with Innersize.X 0.93 moves right by 35 and becomes 930
                // wide.
                Rectangle area = GetDrawArea(StupidTextureLinker.Textures[idleBorder]);
                area.X = (int)(area.X + area.Width * (1.0f - Innersize.X) * 0.5f);
                area.Y = (int)(area.Y + area.Height * (1.0f - Innersize.Y) * 0.5f);
                area.Width = (int)(area.Width * Innersize.X);
                area.Height = (int)(area.Height * Innersize.Y);
                spriteBatch.Draw(texture, area, SourceRect, Color);
            }
            else
            {
                Rectangle area = GetDrawArea(texture);
                Rectangle rect = CalculateSource(texture, ref area, Alignment);
                spriteBatch.Draw(texture, area, rect, Color);
            }
        }
    }
}
