/*
 * Holds static references to shared services, plus game-wide flags, so other code can reach them
 * without doing its own lookup. Initialize fetches each service from DordeRel.Common.Z.Services
 * and Close clears them. Initialize must run after those services are registered, because any
 * service not found at that point stays null.
 */
using DordeRel.Graphics.Particles;
using Raldevel.Player;
using Raldevel.Level;
using DordeRel.Graphics;
using Raldevel.Physics;
using DordeRel.Audio;

namespace Raldevel.Common
{
    public static class StupidLinker
    {
        /// <summary>
        /// Neither Initialize nor Close touches these flags, so they keep their values across a
        /// Close and a later Initialize.
        /// </summary>
        public static bool CoopFlag;   
        public static bool CoopContinued;   
        public static IParticle2DService ParticleService;
        public static IRaldevelPlayerService PlayerService;
        public static ILevelService LevelService;
        public static ICameraService CameraService;
        public static IUnitEngineService UnitService;
        public static IRaldevelCollisionHandler CollisionHandler;
        public static ISoundService SoundService;
        public static bool FromGameCleared;

        public static void Initialize()
        {
            // The as cast yields null instead of throwing when the lookup returns nothing or an
            // object of another type. Code that then dereferences the field gets a
            // NullReferenceException.
            ParticleService = DordeRel.Common.Z.Services.GetService(typeof(IParticle2DService)) as IParticle2DService;
            LevelService = DordeRel.Common.Z.Services.GetService(typeof(ILevelService)) as ILevelService;
            CameraService = DordeRel.Common.Z.Services.GetService(typeof(ICameraService)) as ICameraService;
            UnitService = DordeRel.Common.Z.Services.GetService(typeof(IUnitEngineService)) as IUnitEngineService;
            PlayerService = DordeRel.Common.Z.Services.GetService(typeof(IRaldevelPlayerService)) as IRaldevelPlayerService;
            CollisionHandler = DordeRel.Common.Z.Services.GetService(typeof(IRaldevelCollisionHandler)) as IRaldevelCollisionHandler;
            SoundService = DordeRel.Common.Z.Services.GetService(typeof(ISoundService)) as ISoundService;
        }

        /// <summary>
        /// Nulls only the seven service fields. CoopFlag, CoopContinued and FromGameCleared keep
        /// their values.
        /// </summary>
        public static void Close()
        {
            ParticleService = null;
            LevelService = null;
            CameraService = null;
            PlayerService = null;
            UnitService = null;
            CollisionHandler = null;
            SoundService = null;
        }
    }
}
