/*
 * Graphics container exposing UI, game and back viewports, a settable background color, and
 * AddObject for handing it ICanDraw objects.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DordeRel.Graphics
{
    public interface IGraphicsContainerService
    {
        Viewport UIArea { get; }
        Viewport GameArea { get; }
        Viewport BackArea { get; }

        Color BackColor { get; set; }

        void AddObject(ICanDraw obj);
    }
}
