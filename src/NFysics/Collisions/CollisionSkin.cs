using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using NFysics.Common;

namespace NFysics.Collisions
{
    public class CollisionSkin
    {
        /// <summary>
        /// Initializes a new collision skin with not yet set parameters
        /// </summary>
        public CollisionSkin() { }

        /// <summary>
        /// Initialize a new collision skin
        /// </summary>
        /// <param name="collSkinPart">Collision part that the body should have as it's skin</param>
        public CollisionSkin(ICollSkinPart collSkinPart)
        {
            skinParts.Add(collSkinPart);
            // The fast path in the collision system casts the first part's transform straight to
            // Sphere. So the flag is set only for a skin made of exactly one Sphere part.
            if (skinParts.Count == 1 && skinParts[0] is Sphere)
            {
                SpeedTestAble = true;
            }
            else
                SpeedTestAble = false;
        }

        /// <summary>
        /// Updates the all parts in the collision skin from body on coordinates to
        /// </summary>
        public void UpdateTransforms(CollisionBodyOnCoordinates body)
        {
            for( int i = 0; i < skinParts.Count; ++i )
            {
                skinParts[ i ].UpdateTransform(body);
            }
        }

        /// <summary>Adds a new skin part to the list of collision skin parts</summary>
        /// <param name="skinPart">Skin part to add</param>
        public virtual void AddSkinPart(ICollSkinPart skinPart)
        {
            // Adding a part invalidates the cached bounding radius and re-derives the fast-path
            // flag.
            radiusUpToDate = false;
            skinParts.Add(skinPart);
            if (skinParts.Count == 1 && skinParts[0] is Sphere)
            {
                SpeedTestAble = true;
            }
            else
                SpeedTestAble = false;
        }

        /// <summary>Removes all skin parts from the collision skin</summary>
        public virtual void ClearSkinParts()
        {
            radiusUpToDate = false;
            skinParts.Clear();
            SpeedTestAble = false;
        }

        #region Properties

        /// <summary>All active skin parts of the collision part</summary>
        public List<ICollSkinPart> SkinParts
        {
            // This is the live list. Adding or removing parts through it resets neither the cached
            // radius nor SpeedTestAble, so use AddSkinPart and ClearSkinParts instead.
            get { return skinParts; }
        }

        /// <summary>Radius to a fitting sphere around the collision skin in the local coordinates</summary>
        public float Radius
        {
            get
            {
                if (radiusUpToDate == false)
                {
                    // An empty skin keeps this small floor. Each part adds its bounding size to
                    // the flat distance of its center: a cuboid with half sizes 1, 2 and 2 (corner
                    // distance 3) centered 4 away gives 7. Cylinder height is not counted, and
                    // other part types add only their center distance.
                    radius = 0.0001f;
                    foreach (ICollSkinPart part in SkinParts)
                    {
                        float partRadius = 0;
                        if (part is Sphere)
                        {
                            partRadius = ((Sphere)part).Radius;
                        }
                        else if (part is Cylinder)
                        {
                            partRadius = ((Cylinder)part).Radius;
                        }
                        else if (part is YawAlignedCuboid)
                        {
                            partRadius = (float)Math.Sqrt(Math.Pow(((YawAlignedCuboid)part).HalfLenght, 2) + Math.Pow(((YawAlignedCuboid)part).HalfWidth, 2) + Math.Pow(((YawAlignedCuboid)part).HalfHeight, 2));
                        }
                        radius = Math.Max(radius, NMath.FlatLenght(part.Center) + partRadius);
                    }
                    // RSquared is refreshed only here, so it is current only after Radius has been
                    // read since the last change.
                    RSquared = radius * radius;
                    radiusUpToDate = true;
                }
                return radius;
            }
        }
        public float RSquared { get; private set; }
        #endregion

        #region private fields
        /// <summary>
        /// Flag that indicates radius is up to date
        /// </summary>
        protected bool radiusUpToDate = false;
        /// <summary>
        /// Radius around the z-axis the collision skin parts are in from the local point
        /// </summary>
        private float radius = 0.01f;
        /// <summary>
        /// Current skin parts of collision skin
        /// </summary>
        protected List<ICollSkinPart> skinParts = new List<ICollSkinPart>();
        public bool SpeedTestAble = false;
        #endregion
    }
}
