using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;

namespace DordeRel.Graphics
{
    /// <summary>
    /// A look-at camera; makes its own perspective projection from the game area's aspect ratio
    /// </summary>
    public class Camera
    {
        /// <summary>
        /// Distance of the far plane; the main menu star field reaches 9000 units away from its camera
        /// </summary>
        public const float FarPlane = 20000f;
        /// <summary>
        /// Distance of the near plane
        /// </summary>
        public const float NearPlane = 10f;

        private Matrix viewMatrix = Matrix.Identity;
        private Matrix projectionMatrix = Matrix.Identity;
        private Matrix viewProjectionMatrix = Matrix.Identity;
        private readonly BoundingFrustum frustum = new BoundingFrustum(Matrix.Identity);

        /// <summary>
        /// Where the camera is
        /// </summary>
        public Vector3 Position { get; set; }
        /// <summary>
        /// The point the camera looks at
        /// </summary>
        public Vector3 LookAt { get; set; }
        /// <summary>
        /// The up direction of the view
        /// </summary>
        public Vector3 Up { get; set; }
        /// <summary>
        /// The direction the camera faces
        /// </summary>
        public Vector3 Forward { get; set; }
        /// <summary>
        /// How fast the camera moves
        /// </summary>
        public Vector3 Velocity { get; set; }

        /// <summary>
        /// The point the camera looks at
        /// </summary>
        public Vector3 CameraTarget
        {
            get { return LookAt; }
        }

        public Matrix ViewMatrix
        {
            get { return viewMatrix; }
        }

        public Matrix ProjectionMatrix
        {
            get { return projectionMatrix; }
        }

        public Matrix ViewProjectionMatrix
        {
            get { return viewProjectionMatrix; }
        }

        /// <summary>
        /// The volume the camera sees, as of the last Update
        /// </summary>
        public BoundingFrustum Frustum
        {
            get { return frustum; }
        }

        public Camera()
        {
            Up = Vector3.Up;
            Forward = Vector3.Forward;
            Position = new Vector3(0, 0, 1000);
            LookAt = Vector3.Zero;
        }

        /// <summary>
        /// Rebuilds the matrices and the frustum from the position, target and up vector
        /// </summary>
        public void Update()
        {
            float aspectRatio = 4f / 3f;
            IGraphicsContainerService container = Z.Services.GetService(typeof(IGraphicsContainerService)) as IGraphicsContainerService;
            if (container != null && container.GameArea.Height > 0)
            {
                aspectRatio = container.GameArea.AspectRatio;
            }
            viewMatrix = Matrix.CreateLookAt(Position, LookAt, Up);
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, aspectRatio, NearPlane, FarPlane);
            viewProjectionMatrix = viewMatrix * projectionMatrix;
            frustum.Matrix = viewProjectionMatrix;
        }

        /// <summary>
        /// Screen position of a world point in the current viewport, and how many pixels a world unit takes there
        /// </summary>
        /// <returns>false when the point is behind the camera</returns>
        public bool Project(Vector3 position, out Vector2 screen, out float pixelsPerUnit)
        {
            Viewport viewport = Z.GraphicsDevice.Viewport;
            Vector4 clip = Vector4.Transform(new Vector4(position, 1), viewProjectionMatrix);
            if (clip.W < NearPlane)
            {
                screen = Vector2.Zero;
                pixelsPerUnit = 0;
                return false;
            }
            screen = new Vector2((clip.X / clip.W + 1) * viewport.Width / 2, (1 - clip.Y / clip.W) * viewport.Height / 2);
            pixelsPerUnit = projectionMatrix.M22 * viewport.Height / 2 / clip.W;
            return true;
        }
    }
}
