/*
 * Wraps a ShaderedModel placed at a world position together with a world-space bounding sphere,
 * which Draw tests against the camera frustum to skip off-screen objects. Move and Rotate change
 * the model transform and keep the sphere in step, and the SetParameter overloads pass values to
 * the model's shader.
 */
namespace Raldevel.World
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using DordeRel.Common;
    using DordeRel.Graphics;

    public class WorldShaderedObject : DrawableObject
    {
        public BoundingSphere Sphere;
        private Vector3 position;

        public WorldShaderedObject(Vector3 position, string modelname, ContentManager content)
        {
            this.Modelname = modelname;
            this.position = position;
            this.model = new ShaderedModel(modelname, content);
            this.model.UpdatePosition(position);
            this.DrawOrder = DrawOrdering.SolidWorld;
            // The model's collision sphere center is offset by the world position to put the
            // sphere in world space.
            this.Sphere = new BoundingSphere(this.model.CollisionSphere.Center + position, this.model.CollisionSphere.Radius);
        }

        public override void Draw(GameTime gameTime, Camera cam)
        {
            if (ZMath.FastFrustumIntersectTest(cam.Frustum, this.Sphere))
            {
                base.Draw(gameTime, cam);
            }
        }

        public void Move(Vector3 position)
        {
            // Shifts by the change in position so the sphere keeps its offset: at (10,0,0) with
            // center (12,0,0), moving to (20,0,0) gives center (22,0,0).
            this.Sphere.Center += position - this.position;
            this.position = position;
            this.model.UpdatePosition(position);
        }

        public void Rotate()
        {
            // Negating X and Z of the offset from position mirrors the sphere for a half turn
            // about Y, matching the Pi rotation given to the model; an offset of (2,0,3) becomes
            // (-2,0,-3).
            this.Sphere.Center -= this.position;
            this.Sphere.Center.X = -this.Sphere.Center.X;
            this.Sphere.Center.Z = -this.Sphere.Center.Z;
            this.Sphere.Center += this.position;
            this.model.UpdatePosition(this.position, Matrix.CreateRotationY(MathHelper.Pi));
        }

        public void SetParameter(string parameter, float value)
        {
            (this.model as ShaderedModel).SetParameter(parameter, value);
        }

        public void SetParameter(string parameter, Vector3 value)
        {
            (this.model as ShaderedModel).SetParameter(parameter, value);
        }

        public void SetParameter(string parameter, Vector4 value)
        {
            (this.model as ShaderedModel).SetParameter(parameter, value);
        }
    }
}
