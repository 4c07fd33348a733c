using System;
using Microsoft.Xna.Framework;

namespace DordeRel.Graphics
{
    /// <summary>
    /// An object in the world that draws one model through the graphics container
    /// </summary>
    public class DrawableObject : ICanDraw
    {
        /// <summary>
        /// The model to draw
        /// </summary>
        protected ZModel model;

        private DrawOrdering drawOrder = DrawOrdering.SolidWorld;

        /// <summary>
        /// Name of the model
        /// </summary>
        public string Modelname { get; set; }

        public DrawOrdering DrawOrder
        {
            get { return drawOrder; }
            set
            {
                drawOrder = value;
                if (DrawOrderChanged != null)
                    DrawOrderChanged(this, EventArgs.Empty);
            }
        }

        public bool Visible { get; set; }

        public bool HasExpired { get; set; }

        public event EventHandler DrawOrderChanged;

        public DrawableObject()
        {
            Visible = true;
        }

        /// <summary>
        /// Draws the model
        /// </summary>
        public virtual void Draw(GameTime gameTime, Camera cam)
        {
            model.Draw(gameTime, cam);
        }
    }
}
