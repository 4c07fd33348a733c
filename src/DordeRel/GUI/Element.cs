/*
 * Provides the layout base for UI elements. Each element holds a parent drawArea and two corner
 * fractions, PosTopLeft and PosBotRight, which map to pixel corners drawTopLeft and drawBotRight
 * inside that area; any change sets drawChanged. Drawing subclasses first size a texture from the
 * corner box and the Alignment flags with CalculateSize. CalculatePosition then places that size
 * in the box, and CalculateSource crops both texture and destination when the size overflows the
 * box. ZTexture adds a texture index, an Alignment and a bounded value pair, and chains the first
 * two steps in GetDrawArea.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using Microsoft.Xna.Framework;

namespace DordeRel.GUI
{
    public abstract class Element : IUIElement, IZUpdateableExpiring
    {
        protected Rectangle drawArea;
        protected Vector2 drawBotRight;
        protected Vector2 drawTopLeft;
        private Vector2 posBotRight;
        private Vector2 posTopLeft;

        public abstract void Draw(GameTime gameTime, SpriteBatch spriteBatch);

        public virtual Color Color {get;set;}

        /// <summary>
        /// Recovers the corner fractions from the current pixel corners and the old area, then
        /// re-applies them to the new area, so the element keeps its relative place. For example,
        /// corners at 20 and 80 in a 100-wide area become 40 and 160 in a 200-wide one. The old
        /// area needs non-zero width and height.
        /// </summary>
        public virtual void SetDrawArea(Rectangle drawingArea)
        {
            Vector2 tempTopLeft = new Vector2((drawTopLeft.X - drawArea.X) / drawArea.Width, (drawTopLeft.Y - drawArea.Y) / drawArea.Height);
            Vector2 tempBotRight = new Vector2((drawBotRight.X - drawArea.X) / drawArea.Width, (drawBotRight.Y - drawArea.Y) / drawArea.Height);
            drawArea = drawingArea;
            PosTopLeft = tempTopLeft;
            PosBotRight = tempBotRight;
        }

        /// <summary>
        /// Starts true so a subclass that caches its layout computes it on the first draw.
        /// </summary>
        public bool drawChanged = true;

        protected Element(Rectangle drawArea)
        {
            Color = Color.White;
            this.drawArea = drawArea;
            Visible = true;
            DrawOrder = UIDrawOrder.OnMiddle;
        }

        public virtual Vector2 PosTopLeft
        {
            get { return posTopLeft; }
            // The pixel corner is the area origin plus the fraction times the size, kept within
            // the area's edges by ZMath.KeepInsideBounds. For example, X 100, width 200 and
            // fraction 0.25 give 150. PosBotRight works the same way.
            set 
            {
                posTopLeft = value;
                drawTopLeft.X = ZMath.KeepInsideBounds(drawArea.Width * (value).X + drawArea.X, drawArea.Left, drawArea.Right);
                drawTopLeft.Y = ZMath.KeepInsideBounds(drawArea.Height * (value).Y + drawArea.Y, drawArea.Top, drawArea.Bottom);
                drawChanged = true;
            }
        }

        public virtual Vector2 PosBotRight
        {
            get { return posBotRight; }
            set
            {
                posBotRight = value;
                drawBotRight.X = ZMath.KeepInsideBounds(drawArea.Width * (value).X + drawArea.X, drawArea.Left, drawArea.Right);
                drawBotRight.Y = ZMath.KeepInsideBounds(drawArea.Height * (value).Y + drawArea.Y, drawArea.Top, drawArea.Bottom);
                drawChanged = true;
            }
        }

        public UIDrawOrder DrawOrder { get; set; }

        public bool Visible { get; set; }

        /// <summary>
        /// HasExpired is fixed to false, so this returns false.
        /// </summary>
        public virtual bool Update(ZGameTime zTime)
        {
            return HasExpired;
        }

        public bool HasExpired
        {
            get { return false; }
        }

        /// <summary>
        /// When the destination is wider or taller than the corner box, it is shrunk to the box and
        /// the source is cropped in the same proportion. With HorizontalCenter both shift by half
        /// the excess, with Right by all of it; otherwise the left part is kept. For example, a
        /// 400-wide texture in a 200-wide area with a 100-wide box gives source X 100 and width
        /// 200, with area X moved by 50 and width 100. Vertical cropping works the same way with
        /// VerticalCenter and Bottom.
        /// </summary>
        protected Rectangle CalculateSource(Texture2D texture, ref Rectangle area, Alignment alignment)
        {
            Rectangle sourceRectangle = new Rectangle(0, 0, texture.Width, texture.Height);
            if (area.Width > drawBotRight.X - drawTopLeft.X)
            {
                if ((alignment & Alignment.HorizontalCenter) == Alignment.HorizontalCenter)
                {
                    sourceRectangle.X += (ZMath.Round(texture.Width - (texture.Width * (drawBotRight.X - drawTopLeft.X)) / area.Width)) / 2;
                    area.X += (int)(((float)area.Width - (drawBotRight.X - drawTopLeft.X)) / 2f);
                }
                else if ((alignment & Alignment.Right) == Alignment.Right)
                {
                    sourceRectangle.X += (texture.Width - ZMath.Round((texture.Width * (drawBotRight.X - drawTopLeft.X)) / area.Width));
                    area.X += area.Width - ZMath.Round(drawBotRight.X - drawTopLeft.X);
                }
                sourceRectangle.Width = ZMath.Round((float)(texture.Width * (drawBotRight.X - drawTopLeft.X)) / area.Width);
                area.Width = ZMath.Round(drawBotRight.X - drawTopLeft.X);
            }
            if (area.Height > drawBotRight.Y - drawTopLeft.Y)
            {
                if ((alignment & Alignment.VerticalCenter) == Alignment.VerticalCenter)
                {
                    sourceRectangle.Y += (ZMath.Round(texture.Height - (texture.Height * (drawBotRight.Y - drawTopLeft.Y)) / area.Height)) / 2;
                    area.Y += ZMath.Round((((float)area.Height - (drawBotRight.Y - drawTopLeft.Y)) / 2f));
                }
                else if ((alignment & Alignment.Bottom) == Alignment.Bottom)
                {
                    sourceRectangle.Y += (texture.Height - ZMath.Round((texture.Height * (drawBotRight.Y - drawTopLeft.Y)) / area.Height));
                    area.Y += (area.Height - ZMath.Round(drawBotRight.Y - drawTopLeft.Y));
                }
                sourceRectangle.Height = ZMath.Round((float)(texture.Height * (drawBotRight.Y - drawTopLeft.Y)) / area.Height);
                area.Height = ZMath.Round(drawBotRight.Y - drawTopLeft.Y);
            }
            return sourceRectangle;
        }

        /// <summary>
        /// MaintainAspectRatio fits the texture inside the box by its tighter axis, and it is
        /// tested first. FullFill applies only when it is the whole value. VerticalFill and
        /// HorizontalFill fill one axis and may overflow the other, which CalculateSource then
        /// crops. For example, a 200 by 100 texture in a 100 by 100 box gives 100 by 50 with
        /// MaintainAspectRatio and 200 by 100 with VerticalFill. With no matching flag the size is
        /// 1 by 1.
        /// </summary>
        protected Vector2 CalculateSize(Texture2D texture, Alignment alignment)
        {
            float ratio = ((float)texture.Width / (float)texture.Height);
            if ((alignment & Alignment.MaintainAspectRatio) == Alignment.MaintainAspectRatio)
            {

                if ((drawBotRight.X - drawTopLeft.X) / texture.Width > (drawBotRight.Y - drawTopLeft.Y) / texture.Height)
                {
                    return new Vector2((drawBotRight.Y - drawTopLeft.Y) * ratio, (drawBotRight.Y - drawTopLeft.Y));
                }
                else
                {
                    return new Vector2((drawBotRight.X - drawTopLeft.X), (drawBotRight.X - drawTopLeft.X) / ratio);
                }
            }
            else if (alignment == Alignment.FullFill)
            {
                return new Vector2((drawBotRight.X - drawTopLeft.X), (drawBotRight.Y - drawTopLeft.Y));
            }
            else if ((alignment & Alignment.VerticalFill) == Alignment.VerticalFill)
            {
                return new Vector2((drawBotRight.Y - drawTopLeft.Y) * ratio, (drawBotRight.Y - drawTopLeft.Y));
            }
            else if ((alignment & Alignment.HorizontalFill) == Alignment.HorizontalFill)
            {
                return new Vector2((drawBotRight.X - drawTopLeft.X), (drawBotRight.X - drawTopLeft.X) / ratio);
            }
            return Vector2.One;
        }

        /// <summary>
        /// Centre flags take precedence over Right and Bottom; with neither, the size sits at the
        /// top-left corner. A centred size larger than the box starts before the box edge.
        /// </summary>
        public Vector2 CalculatePosition(Alignment alignment, Vector2 size)
        {
            Vector2 position = Vector2.Zero;
            if ((alignment & Alignment.HorizontalCenter) == Alignment.HorizontalCenter)
            {
                position.X = ((drawTopLeft.X + drawBotRight.X) / 2f) - (size.X / 2);
            }
            else if ((alignment & Alignment.Right) == Alignment.Right)
            {
                position.X = drawBotRight.X - size.X;
            }
            else
            {
                position.X = drawTopLeft.X;
            }

            if ((alignment & Alignment.VerticalCenter) == Alignment.VerticalCenter)
            {
                position.Y = ((drawTopLeft.Y + drawBotRight.Y) / 2f) - (size.Y / 2);
            }
            else if ((alignment & Alignment.Bottom) == Alignment.Bottom)
            {
                position.Y = drawBotRight.Y - size.Y;
            }
            else
            {
                position.Y = drawTopLeft.Y;
            }
            return position;
        }
    }

    public abstract class ZTexture : Element
    {
        public int drawTexture { get; set; }

        private Alignment alignment = Alignment.FullFill;
        public Alignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        protected float value;
        public float MaxValue
        {
            get { return maxValue; }
            set { maxValue = ZMath.KeepInsideBounds(value, 0, float.MaxValue); }
        }
        protected float maxValue;
        /// <summary>
        /// Value is kept between 0 and ten times the current MaxValue, so MaxValue must be set
        /// first: while MaxValue is 0, any Value becomes 0.
        /// </summary>
        public float Value
        {
            get { return value; }
            set { this.value = ZMath.KeepInsideBounds(value, 0, MaxValue*10); }
        }

        public ZTexture(Rectangle drawArea, int drawTexture)
            : base(drawArea)
        {
            this.drawTexture = drawTexture;
        }

        /// <summary>
        /// The size is rounded up and the position truncated, so the rectangle can reach a pixel
        /// past the computed float bounds.
        /// </summary>
        protected Rectangle GetDrawArea(Texture2D texture)
        {
            Vector2 size = CalculateSize(texture, Alignment);
            Vector2 position = CalculatePosition(Alignment, size);
            return new Rectangle((int)position.X, (int)position.Y, (int)System.Math.Ceiling(size.X), (int)System.Math.Ceiling(size.Y));
        }
    }
}
