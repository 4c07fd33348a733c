/*
 * Level service exposing the coordinate system, current position, and current and last progress
 * speeds. It also has a settable phase and end time, the time spent in the current phase, and a
 * call that draws everything for a camera.
 */
using NFysics.Common;
using Microsoft.Xna.Framework;
using DordeRel.Graphics;

namespace Raldevel.Level
{
    public interface ILevelService
    {
        CoordinateSystem Coordinates { get; }
        Vector3 CurrentPosition { get; }
        Vector3 CurrentProgressSpeed { get; }
        Vector3 LastProgressSpeed { get; }

        int Phase { get; set; }
        float CurrentPhaseTime { get; }
        float EndTime { get; set; }

        void DrawAll(GameTime time, Camera cam);
    }
}
