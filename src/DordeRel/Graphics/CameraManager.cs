using Microsoft.Xna.Framework;
using DordeRel.Common;

namespace DordeRel.Graphics
{
    /// <summary>
    /// Holds the camera the scene is drawn with and keeps it updated
    /// </summary>
    public class CameraManager : ZComponent, ICameraService
    {
        /// <summary>
        /// The camera everything is drawn with
        /// </summary>
        public Camera CurrentCamera { get; set; }
        public Camera PlayerCamera { get; set; }
        public Vector3 PCamAngle { get; set; }

        /// <summary>
        /// Starts with a default camera and registers the camera service
        /// </summary>
        public CameraManager()
        {
            CurrentCamera = new Camera();
            Z.Services.AddService(typeof(ICameraService), this);
        }

        public override void Initialize()
        {
            CurrentCamera.Update();
        }

        public override void Update(ZGameTime zTime)
        {
            CurrentCamera.Update();
        }

        /// <summary>
        /// Cleanup
        /// </summary>
        public override void Dispose()
        {
            Z.Services.RemoveService(typeof(ICameraService));
        }
    }
}
