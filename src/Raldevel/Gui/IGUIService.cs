/*
 * GUI service exposing level-cleared and game-over labels and a boss health bar with a setter that
 * takes a change power and a value. It also updates and hides an FPS display.
 */
using DordeRel.GUI;

namespace Raldevel.Gui
{
    public interface IGUIService
    {
        ZLabel levelCleared { get; }
        ZLabel gameOver { get; }
        ZBar BossHealth { get; }
        void SetBossHealth(float changePower, float value);
        void UpdateFps(float fps);
        void HideFps();
    }
}
