/*
 * Three display modes: windowed, fullscreen and fullscreen windowed, valued 0 to 2.
 */
namespace DordeRel.Graphics
{
    public enum DisplayModeEnum { Windowed, Fullscreen, FullscreenWindowed };
}
