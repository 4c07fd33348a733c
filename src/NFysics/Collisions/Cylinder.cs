using System;
using Microsoft.Xna.Framework;

namespace NFysics.Collisions
{

    /// <summary>
    /// Collision part of type 1. UpdateTransform keeps a lazily created world-space copy, exposed
    /// through TransformedCollSkinPart, which stays null until the first update.
    /// </summary>
    public class Cylinder : ICollSkinPart
    {
        private Cylinder transformedCylinder; 

        #region Public Properties
	
        /// <summary>
        /// Gets the type of the Collision Skin Part.
        /// </summary>
        /// <value>The type. (Return 1 for Cylinder)</value>
        public int Type
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets or sets the center of the Cylinder.
        /// </summary>
        /// <value>The center.</value>
        public Vector3 Center { get; set; }
        
        /// <summary>
        /// Gets or sets the height of the Cylinder.
        /// </summary>
        /// <value>The height.</value>
        public float Height { get; set; }

        /// <summary>
        /// Gets or sets the radius of the Cylinder.
        /// </summary>
        /// <value>The radius.</value>
        public float Radius
	    {
	        get { return radius; }
        	
            // The private setter keeps RSquared equal to the square of the radius.
            private set 
            {
                radius = value;
                RSquared = value * value;
            }
	    }

        private float radius = 0.01f;

        /// <summary>
        /// Gets the squared r-value of the radius.
        /// </summary>
        /// <value>The squared r-value.</value>
        public float RSquared { get; private set; }
	
        #endregion

        #region Constructor

        public Cylinder(Vector3 center, float radius, float height)
        {
            Center = center;
            Radius = radius;
            Height = height;
        }

        #endregion

        #region Public Methods

        public void UpdateTransform(CollisionBodyOnCoordinates body)
        {
            if (transformedCylinder == null)
            {
                // Radius and Height are copied once here. Later updates refresh only Center.
                transformedCylinder = new Cylinder(Vector3.Zero, Radius, Height);
            }

            // World center = body position + predicted offset + local center rotated by the body
            // orientation.
            transformedCylinder.Center = body.Position + body.PredictOnWorld + Vector3.Transform(Center, body.Orientation);
        }


        public ICollSkinPart TransformedCollSkinPart
        {
            get { return transformedCylinder; }
        }

        #endregion
    }
}
