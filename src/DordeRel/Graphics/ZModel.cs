/*
 * Loads a content-pipeline model from the "Models" content folder and computes one bounding sphere
 * that encloses all of its meshes. It then keeps the scale, rotation and position state that
 * subclasses read through FinalMatrix when they draw. Scale resizes the stored CollisionSphere
 * relative to the previous scale, so the sphere only stays in step when scaling goes through
 * Scale. Rotation and Scale do not rebuild FinalMatrix themselves; a later UpdatePosition call is
 * what folds their values into it.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;

namespace DordeRel.Graphics
{
    public abstract class ZModel : IZDrawable
    {
        protected Model meshmodel;
        protected bool hidden;
        public bool AlphaBlend = false;
        /// <summary>
        /// Scale divides by these components as the previous scale, so they start at 1 on every
        /// axis.
        /// </summary>
        protected Vector3 scale = new Vector3(1);
        public BoundingSphere CollisionSphere { get; set; }
        protected string name = "";
		public Vector3 Position = Vector3.Zero;
        protected Matrix rotationMatrix = Matrix.Identity;
        protected Matrix scaleMatrix = Matrix.Identity;
        public Matrix FinalMatrix
        {
            get { return finalMatrix; }
            set { finalMatrix = value; }
        }
        private Matrix finalMatrix = Matrix.Identity;
        /// <summary>
        /// Kept so the one-argument UpdatePosition can reuse the rotation from the last
        /// two-argument call.
        /// </summary>
        protected Matrix lastRotation = Matrix.Identity;
		public float FlashStrength{get;set;}
        public abstract void Draw(GameTime gameTime,Camera cam);
        protected ZModel(string modelname, Microsoft.Xna.Framework.Content.ContentManager content)
        {
            // The path is built with the platform separator, so a model name "x" loads "Models/x"
            // on a forward-slash system.
            meshmodel = content.Load<Model>("Models" + Path.DirectorySeparatorChar + modelname);
            // This must run after the load, because it reads meshmodel's bones and meshes.
            GetCollisionSphere();
            scale.X = 1;
            scale.Y = 1;
            scale.Z = 1;
        }

        protected void GetCollisionSphere()
        {
            BoundingSphere bs = new BoundingSphere();
			
			bs = new BoundingSphere();
            Matrix[] transforms = new Matrix[meshmodel.Bones.Count];
            // Absolute bone transforms move each mesh's sphere centre from bone space into model
            // space.
            meshmodel.CopyAbsoluteBoneTransformsTo(transforms);

            int meshIndex = 0;
            BoundingSphere[] meshSpheres = new BoundingSphere[meshmodel.Meshes.Count];
            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
					meshSpheres[meshIndex] = mesh.BoundingSphere;
					// Only the centre is transformed; the radius stays as the mesh reports it.
					meshSpheres[meshIndex].Center = Vector3.Transform(meshSpheres[meshIndex].Center, transforms[mesh.ParentBone.Index]);
					bs.Center += meshSpheres[meshIndex].Center;
                meshIndex++;
            }
			
            // Starts from the first mesh's sphere and merges in the rest, so the model needs at
            // least one mesh.
            bs = meshSpheres[0];
            for (int i = 1;i<meshSpheres.Length;i++){
                bs = BoundingSphere.CreateMerged(bs,meshSpheres[i]);
            }

            this.CollisionSphere = bs;
        }
        public void Rotation(float xAngle, float yAngle, float zAngle)
        {
            // With XNA's row-vector convention, the X rotation is applied first, then Y, then Z.
            rotationMatrix = Matrix.CreateRotationX(xAngle) * Matrix.CreateRotationY(yAngle) * Matrix.CreateRotationZ(zAngle);
        }
        public void Scale(float scale)
        {
            Scale(scale, scale, scale);
        }

        public void Scale(float xScale, float yScale, float zScale)
        {
            BoundingSphere bs = this.CollisionSphere;
            // The radius scales by the ratio of the largest new axis to the largest old axis, and
            // the centre scales per axis: from scale (1,1,1), Scale(2,1,1) doubles the radius and
            // the centre's X; a later Scale(3,3,3) multiplies the radius by 3/2.
            bs.Radius = bs.Radius * (Math.Max(Math.Max(xScale, yScale), zScale) / Math.Max(Math.Max(scale.X, scale.Y), scale.Z));
            bs.Center.X = bs.Center.X * (xScale / scale.X);
            bs.Center.Y = bs.Center.Y * (yScale / scale.Y);
            bs.Center.Z = bs.Center.Z * (zScale / scale.Z);
            this.CollisionSphere = bs;
            scale.X = xScale;
            scale.Y = yScale;
            scale.Z = zScale;
            scaleMatrix = Matrix.CreateScale(xScale, yScale, zScale);
        }
        
        public virtual bool InView(Camera cam)
        {
			return true;
        }
        public void UpdatePosition(Vector3 position, Matrix rotation)
        {
            Position = position;
            lastRotation = rotation;
            // Applied in order: scale, then the fixed rotation, then the supplied rotation, then
            // translation to the position.
            FinalMatrix = Matrix.CreateScale(scale) * rotationMatrix * lastRotation * Matrix.CreateTranslation(position);
        }
        public void UpdatePosition(Vector3 position)
        {
            Position = position;
            FinalMatrix = Matrix.CreateScale(scale) * rotationMatrix * lastRotation * Matrix.CreateTranslation(position);
        }
    }
}
