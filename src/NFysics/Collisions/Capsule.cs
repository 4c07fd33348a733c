using Microsoft.Xna.Framework;

namespace NFysics.Collisions
{
    /// <summary>
    /// A capsule has Type 3, which the pairwise dispatch has no case for, and no transformed part.
    /// So it never collides, and beam checks skip it.
    /// </summary>
    public class Capsule : ICollSkinPart
    {
        /// <summary>Radius of the capsule</summary>
        private float radius = 0.01f;
        /// <summary>Starting position of this capsule</summary>
        private Vector3 startPos;
        /// <summary>Ending position of this capsule</summary>
        private Vector3 endPos;
        /// <summary>Length of this capsule</summary>
        private float length;
        /// <summary>Type of this collision skin part</summary>
        public int Type { get { return 3; } }

        public Vector3 Center { get; set; }

        public ICollSkinPart TransformedCollSkinPart
        {
            get { return null; }
        }

        /// <summary>Radius of the capsule</summary>
        public float Radius{
            get { return radius;}
            private set
            {
                radius = value;
                // RSquared is kept in step with every radius assignment.
                RSquared = value * value;
            }
        }
        public float RSquared { get; private set; }

        public Capsule(Vector3 center, float radius, float length)
        {
            Center = center;
            Radius = radius;
            this.length = length;
        }



        /// <summary>
        /// Transform updates leave a capsule unchanged.
        /// </summary>
        public void UpdateTransform(CollisionBodyOnCoordinates body)
        {
        }
    }
}
