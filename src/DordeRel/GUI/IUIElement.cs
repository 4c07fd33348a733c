using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRel.GUI
{
    /// <summary>
    /// An element a UIManager lays out and draws.
    /// </summary>
    public interface IUIElement
    {
        /// <summary>
        /// The layer the element is drawn on.
        /// </summary>
        UIDrawOrder DrawOrder { get; set; }

        /// <summary>
        /// Whether the element is drawn.
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// Draws the element with a spritebatch that has already begun.
        /// </summary>
        void Draw(GameTime gameTime, SpriteBatch spriteBatch);

        /// <summary>
        /// Moves the element into a new area, keeping its relative position.
        /// </summary>
        void SetDrawArea(Rectangle drawingArea);
    }
}
