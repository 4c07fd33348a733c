/*
 * Thread stage markers. Dead and Die are negative and Sleep is 0, while 1 to 16 name preparation,
 * engine start and finish, update, drawing and particle stages.
 */
namespace Raldevel.Common
{
    public enum ThreadState 
    { 
        /// <summary>
        /// Explicit values keep each number fixed even if members are reordered.
        /// </summary>
        Dead = -2, 
        Die = -1, 
        Sleep = 0,
        Prepare = 1,
        PhysicsStart = 2, 
        CameraManagerStart = 3, 
        CameraManagerFinished = 4, 
        PlayerManagerStart = 5 , 
        PlayerManagerFinished = 6, 
        UnitEngineStart = 7, 
        UnitEngineFinished = 8, 
        WorldEngineStart = 9, 
        WorldEngineFinished = 10, 
        Update = 11, 
        DrawStart = 12, 
        BufferingParticleSystems = 13, 
        BufferingParticles = 14,
        FinishedGuiDraw = 15,
        DrawParticleSystems = 16
    }

}
