using Microsoft.Xna.Framework;
using NFysics.Bodies;
using NFysics.Collisions;
using NFysics.Common;
using System;

namespace DordeRel.Common
{
    /// <summary>
    /// Base class for all bodys. The class only gives a few functions the inheritors need to support.
    /// For better use, inherit from CollisionBodyOnCoordinates.
    /// </summary>
    public class BaseBody
    {
        /// <summary>
        /// Backing field for Radius. RSquared is recomputed only in the Radius setter, so writing
        /// this field directly leaves RSquared unchanged.
        /// </summary>
        float radius = 0.01f;

        /// <summary>
        /// Object position in world space.
        /// </summary>
        public virtual Vector3 Position { get; set; }

        /// <summary>
        /// The speed of the object in World Space
        /// </summary>
        public virtual Vector3 SpeedVector { get; set; }

        /// <summary>
        /// Current mass of the object.
        /// </summary>
        public float Mass { get; set; }

        /// <summary>
        /// Height of the object for collision checks.
        /// </summary>
        public float Height { get; set; }

        /// <summary>
        /// Radius of the object for collision checks.
        /// </summary>
        public virtual float Radius
        {
            get
            {
                return radius;
            }
            set
            {
                radius = value;
                // The square is cached so collision checks can compare squared distances without a
                // square root; radius 0.5 gives 0.25.
                RSquared = value * value;
            }
        }

        /// <summary>
        /// Does nothing here. Inheritors that own an acceleration model override it to push the
        /// limits into that model.
        /// </summary>
        public virtual void SetSpeeds(float maxSpeed, float maxAccel, float maxDecel)
        {

        }

        public virtual float RSquared { get; private set; }

        /// <summary>
        /// Sets and gets the direction the model is moving.
        /// </summary>
        public virtual Vector3 Direction { get; set; }

        /// <summary>
        /// The rotation matrix of the object
        /// </summary>
        public virtual Matrix Orientation { get; set; }
    }
}
