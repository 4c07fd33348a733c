/*
 * World service that generates named objects at positions, measures distance from the game area,
 * and exposes light settings and four corner positions. MapState is declared beside it.
 */
using Microsoft.Xna.Framework;
using DordeRel.Graphics;

namespace Raldevel.World
{
    public interface IWorldService
    {
        void GenerateWorldObject(string objectName, Vector3 position);
        float DistanceFromGameArea(Vector3 vector);
        LightSettings LightSettings { get; }

        Vector3 TopLeft { get; }
        Vector3 TopRight { get; }
        Vector3 BottomLeft { get; }
        Vector3 BottomRight { get; }
    }

    /// <summary>
    /// Values run from None at 0 to DroppingGravity at 5.
    /// </summary>
    public enum MapState {  None,  Raining, Snowing, TrailingStars, RandomStars, DroppingGravity } //No flags, actually
}
