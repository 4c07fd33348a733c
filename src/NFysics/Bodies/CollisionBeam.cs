/*
 * Holds a beam segment from Position to EndPoint with a half width; setting HalfWidth also stores
 * its square in WidthSquared, so 0.5 gives 0.25.
 */
using Microsoft.Xna.Framework;
using DordeRel.Common;

namespace NFysics.Bodies
{
    public class CollisionBeam
    {
        float halfWidth;
        public float WidthSquared;

        public Matrix Orientation { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 EndPoint { get; set; }
        public Alignment Alignment { get; set; }
        public int Owner { get; set; }

        public float HalfWidth
        {
            get
            {
                return halfWidth;
            }
            set
            {
                halfWidth = value;
                WidthSquared = halfWidth * halfWidth;
            }
        }
    }
}
