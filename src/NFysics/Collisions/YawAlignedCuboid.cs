/*
 * A box collision part described by the two endpoints of its lengthwise center line plus a height
 * and a width, with half extents cached for the collision routines. Diameter is the vector of the
 * three half extents, not a full diameter. UpdateTransform keeps a lazily built copy with its own
 * CoordinateSystem, positioned and rotated by the body so its local Z runs along the line, and it
 * recomputes the copy's endpoints in world space. Remake resizes this part and, when it exists,
 * that copy as well.
 */
using System;
using Microsoft.Xna.Framework;
using NFysics.Common;

namespace NFysics.Collisions
{
    public class YawAlignedCuboid : ICollSkinPart
    {
        public float Height;
        public float HalfHeight;
        public float Lenght;
        public float HalfLenght;
        public float Width;
        public float HalfWidth;
        /// <summary>
        /// Half extents (width, height, length), used by the cuboid-cuboid broad-phase test.
        /// </summary>
        public Vector3 Diameter; 
        private YawAlignedCuboid transformedCuboid;
        /// <summary>
        /// Endpoints of the lengthwise center line; HalfLenght is half the distance between them.
        /// Example: (0,0,0) and (0,0,4) give a Center of (0,0,2) and a HalfLenght of 2.
        /// </summary>
        public Vector3[] p = new Vector3[2];

        #region Public Properties

        /// <summary>
        /// Gets the type of the Collision Skin Part.
        /// </summary>
        public int Type
        {
            get { return 2; }
        }

        /// <summary>
        /// Gets or sets the center position.
        /// </summary>
        public Vector3 Center { get; set; }
        public CoordinateSystem Coordinates { get; internal set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Rebuilds the sizes in place. The copy receives the same raw endpoints, and its frame and
        /// endpoints are placed again only on the next UpdateTransform.
        /// </summary>
        public void Remake(Vector3 p0, Vector3 p1, float height, float width)
        {
            p[0] = p0;
            p[1] = p1;
            this.Center = (p[0] + p[1]) / 2;

            this.HalfLenght = Vector3.Distance(p[0], this.Center);

            this.Height = height;
            this.HalfHeight = height / 2;
            this.Width = width;
            this.HalfWidth = width / 2;
            Diameter = new Vector3(HalfWidth, HalfHeight, HalfLenght);
            if (transformedCuboid != null)
            { 
                transformedCuboid.Remake(p0, p1, height, width); 
            }
        }
        public YawAlignedCuboid(Vector3 p0, Vector3 p1, float height, float width)
        {
            p[0] = p0;
            p[1] = p1;
            this.Center = (p[0] + p[1]) / 2;

            this.HalfLenght = Vector3.Distance(p[0], this.Center);

            this.Height = height;
            this.HalfHeight = height / 2;
            this.Width = width;
            this.HalfWidth = width / 2;
            Diameter = new Vector3(HalfWidth, HalfHeight, HalfLenght);
        }

        /// <summary>
        /// The endpoints are given in the body's local space and moved into world space with its
        /// orientation and position before the sizes are derived.
        /// </summary>
        public YawAlignedCuboid(Vector3 p0, Vector3 p1, float height, float width, CollisionBodyOnCoordinates body)
        {
            p[0] = Vector3.Transform(p0, body.Orientation) + body.Position;
	        p[1] = Vector3.Transform(p1, body.Orientation) + body.Position;
	
	        Center = (p[0] + p[1]) / 2;

            this.HalfLenght = Vector3.Distance(p[0], Center);
	        this.Height = height;
            this.HalfHeight = height/2;
            this.Width = width;
            this.HalfWidth = width/2;
            Diameter = new Vector3(HalfWidth, HalfHeight, HalfLenght);
        }
        #endregion

        #region Public Methods
        public ICollSkinPart TransformedCollSkinPart
        {
            get { return transformedCuboid; }
        }

        public void UpdateTransform(CollisionBodyOnCoordinates body)
        {
            if (transformedCuboid == null)
            {
                transformedCuboid = new YawAlignedCuboid(p[0], p[1], Height, Width);
                transformedCuboid.Coordinates = new CoordinateSystem();
            }

            Vector3 altDirection = p[1] - p[0];

            transformedCuboid.Center = body.Position + Vector3.Transform(Center, body.Orientation);

            // Forward is the line's direction and up is the body's up, both rotated by the body
            // orientation, so the copy's frame follows the body's rotation.
            Matrix rotation = Matrix.CreateWorld(Vector3.Zero, Vector3.Transform(altDirection, body.Orientation), Vector3.Transform(Vector3.Up, body.Orientation));
            transformedCuboid.Coordinates.Update(transformedCuboid.Center, ref rotation);
            
            // The endpoints lie at ±HalfLenght along the copy's local Z, so the Center recomputed
            // below is again the frame origin.
            transformedCuboid.p[0] = transformedCuboid.Coordinates.RevertToWorld(new Vector3(0, 0, -HalfLenght));
            transformedCuboid.p[1] = transformedCuboid.Coordinates.RevertToWorld(new Vector3(0, 0, HalfLenght));
            transformedCuboid.Center = (transformedCuboid.p[0] + transformedCuboid.p[1]) / 2;            
        }

        #endregion
    }
}
