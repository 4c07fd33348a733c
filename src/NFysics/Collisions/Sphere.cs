/*
 * A sphere collision part that keeps RSquared in step with Radius. Through UpdateTransform it also
 * keeps a lazily built second Sphere holding its world position for the current body state. That
 * copy's center is the body's position plus its predicted offset plus the local center rotated by
 * the body orientation. The copy takes its radius when it is created, and later changes reach it
 * only under the Radius setter's condition.
 */
using System;
using Microsoft.Xna.Framework;

namespace NFysics.Collisions
{
    /// <summary>
    /// A sphere CollisionSkinPart.
    /// </summary>
    public class Sphere : ICollSkinPart
    {
        /// <summary>
        /// Set only by the public constructor. The internal constructor leaves it false, so copies
        /// built in UpdateTransform never forward radius changes to a copy of their own.
        /// </summary>
        private bool debugVertices;
        private Sphere transformedSphere;

        #region Public Properties
	
        /// <summary>
        /// Gets the type of the Collision Skin Part.
        /// </summary>
        public int Type
        {
            get { return 0; }
        }

        /// <summary>
        /// A field as well as a property, so code in the assembly can pass it by ref and write its
        /// components directly.
        /// </summary>
        internal Vector3 center;

        /// <summary>
        /// Gets or sets the center of the Sphere.
        /// </summary>
        /// <value>The center.</value>
        public Vector3 Center
        {
            get { return center; }
            set { center = value; }
        }

        /// <summary>
        /// Gets or sets the radius of the Sphere.
        /// </summary>
        /// <value>The radius.</value>
        public float Radius
        {
            get { return radius; }
            // RSquared is updated on every set. The copy's radius follows only when debugVertices
            // is set and the new radius exceeds 0.01.
            set
            {
                radius = value;
                RSquared = value * value;

                if (transformedSphere != null)
                {
                    if (debugVertices && radius > 0.01f)
                    {
                        transformedSphere.Radius = value;
                    }
                }
            }
        }

        private float radius = 0.01f;

        private Matrix orientation;

        /// <summary>
        /// Gets the squared r-value of the Sphere.
        /// </summary>
        /// <value>The squared r-value.</value>
        public float RSquared { get; private set; }

        #endregion

        #region Constructor

        internal Sphere(float radius)
        {
            Center = Vector3.Zero;
            Radius = radius;
        }

        public Sphere(Vector3 center, float radius)
        {
            Center = center;
            debugVertices = true;
            Radius = radius;
        }

        #endregion

        #region Public Methods

        public void UpdateTransform(CollisionBodyOnCoordinates body)
        {
            if (transformedSphere == null)
            {
                transformedSphere = new Sphere(Radius);
            }

            // A zero local center needs no rotation, so the copy's center is just position plus
            // predicted offset.
            if (Center == Vector3.Zero)
            {
                transformedSphere.center.X = body.Position.X + body.PredictOnWorld.X;
                transformedSphere.center.Y = body.Position.Y + body.PredictOnWorld.Y;
                transformedSphere.center.Z = body.Position.Z + body.PredictOnWorld.Z;
                return;
            }
            orientation = body.Orientation;

            Vector3 transformedImageX;
            Vector3.Transform(ref center, ref orientation, out transformedImageX);
           
            transformedSphere.center.X = body.Position.X + body.PredictOnWorld.X + transformedImageX.X;
            transformedSphere.center.Y = body.Position.Y + body.PredictOnWorld.Y + transformedImageX.Y;
            transformedSphere.center.Z = body.Position.Z + body.PredictOnWorld.Z + transformedImageX.Z;
        }


        public ICollSkinPart TransformedCollSkinPart
        {
            get { return transformedSphere; }
        }


        #endregion
    }
}
