/*
 * Drawable contract with a read-only draw layer, visibility and expiry flags, a Draw call per
 * camera, and an event for layer changes.
 */
using System;
using Microsoft.Xna.Framework;

namespace DordeRel.Graphics
{
    public interface ICanDraw
    {
        DrawOrdering DrawOrder { get; }
        bool Visible { get; }

        bool HasExpired { get; }

        void Draw(GameTime gameTime, Camera cam);

        event EventHandler DrawOrderChanged;

        
    }
}
