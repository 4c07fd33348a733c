/*
 * Service holding a current and a player Camera, plus a settable PCamAngle vector.
 */
using Microsoft.Xna.Framework;

namespace DordeRel.Graphics
{
    public interface ICameraService
    {
        Camera CurrentCamera { get; set; }
        Camera PlayerCamera { get; set; }

        Vector3 PCamAngle { get; set; }
    }
}
