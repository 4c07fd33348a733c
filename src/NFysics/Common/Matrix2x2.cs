using System;
using Microsoft.Xna.Framework;

namespace NFysics.Common
{
    /// <summary>
    /// A 2x2 matrix for rotating flat (X, Z) vectors, applied to row vectors: v * m.
    /// </summary>
    public struct Matrix2x2
    {
        public float M11;
        public float M12;
        public float M21;
        public float M22;

        /// <summary>
        /// Rotation counter-clockwise by the given angle.
        /// </summary>
        public static Matrix2x2 CreateRotation(double radians)
        {
            float cos = (float)Math.Cos(radians);
            float sin = (float)Math.Sin(radians);
            return new Matrix2x2 { M11 = cos, M12 = sin, M21 = -sin, M22 = cos };
        }

        /// <summary>
        /// The inverse of a rotation, its transpose.
        /// </summary>
        public static Matrix2x2 inverseRotationMatrix(Matrix2x2 m)
        {
            return new Matrix2x2 { M11 = m.M11, M12 = m.M21, M21 = m.M12, M22 = m.M22 };
        }

        public static Vector2 operator *(Vector2 v, Matrix2x2 m)
        {
            return new Vector2(v.X * m.M11 + v.Y * m.M21, v.X * m.M12 + v.Y * m.M22);
        }
    }
}
