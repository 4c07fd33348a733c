/*
 * Static geometry helpers for a world where Y is up and most game logic happens on the X-Z ground
 * plane. Yaw angles are kept in [0, 2π) by NormalizeRotation, and AngleFromVector and
 * NormalVectorFromYawAngle convert between yaw and direction so that yaw 0 faces −Z. Most methods
 * named Flat work only with X and Z, treating vectors as 2D points. The intersection helpers build
 * on one another: FlatLineSegmentSegmentDistanceCheck uses FlatLineIntersects and
 * FlatLineSegmentDistanceSquared, and CheckLineBox uses GetIntersection and InBox.
 * LineSphereIntersection, LineCylinderIntersection and one CircleCheck overload write into shared
 * static buffers, so their results are only valid until the next such call.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;

namespace NFysics.Common
{
    public static class NMath
    {
        public static readonly float Sqrt2 = (float)Math.Sqrt(2);

        #region Useful Angle Shit
        /// <summary>
        /// Sets angle value to be between 0 and 2 * PI
        /// </summary>
        public static void NormalizeRotation(ref float angle)
        {
            // Adding 2π before the remainder lifts angles in [−2π, 0) into range, so −π/2 becomes
            // 3π/2; C# % keeps the sign of the dividend, so anything below −2π stays negative,
            // while values of 2π or more are wrapped down.
            angle = (angle + MathHelper.TwoPi) % MathHelper.TwoPi;

        }

        /// <summary>
        /// Method for calculating the angle between two vectors.
        /// </summary>
        public static double VectorAngle(Vector3 v0, Vector3 v1)
        {
            // Zero vectors return 0 instead of dividing by a zero length.
            if (v0 == Vector3.Zero || v1 == Vector3.Zero) return 0;
            // The cosine is scaled by a factor just under 1 so rounding can't push it past ±1,
            // where Math.Acos would return NaN; the result is in radians from 0 to π.
            return Math.Acos((Vector3.Dot(v0, v1) * .99999999 / (v0.Length() * v1.Length())));
        }
        /// <summary>
        /// Inverse of NormalVectorFromYawAngle for vectors in the X-Z plane: (0,0,−1) gives 0,
        /// (1,0,0) gives π/2 and (0,0,1) gives π. For (0.707, 0, −0.707) the arctangent of −1 is
        /// −π/4, negated to π/4, and Z &lt; 0 leaves it unchanged.
        /// </summary>
        public static float AngleFromVector(Vector3 vector)
        {
            // When Z is 0 this divides by zero; the branches below overwrite the result for
            // nonzero X, but a zero vector gives 0/0, so the method returns NaN.
            float newAngle = -(float)Math.Atan(vector.X / vector.Z);
            // Atan covers only a half-turn, so vectors with Z ≥ 0 get π added to reach the other
            // half.
            if (vector.Z == 0 && vector.X > 0)
                newAngle = (float)Math.PI / 2f;
            else if (vector.Z == 0 && vector.X < 0)
                newAngle = -(float)Math.PI / 2f;
            else if (vector.Z >= 0)
                newAngle += (float)Math.PI;

            NormalizeRotation(ref newAngle);

            return newAngle;
        }
        /// <summary>
        /// Same mapping in 2D, with Y standing in for Z.
        /// </summary>
        public static float AngleFromVector(Vector2 vector)
        {
            float newAngle = -(float)Math.Atan(vector.X / vector.Y);
            if (vector.Y == 0 && vector.X > 0)
                newAngle = MathHelper.PiOver2;
            else if (vector.Y == 0 && vector.X < 0)
                newAngle = -MathHelper.PiOver2;
            else if (vector.Y >= 0)
                newAngle += MathHelper.Pi;

            NormalizeRotation(ref newAngle);

            return newAngle;
        }
        /// <summary>
        /// Yaw 0 gives (0, 0, −1) and yaw π/2 gives (1, 0, 0); the result is unit length with Y 0.
        /// </summary>
        public static Vector3 NormalVectorFromYawAngle(float yaw)
        {
            return new Vector3((float)Math.Sin(yaw), 0, -(float)Math.Cos(yaw));
        }
        /// <summary>
        /// Returns the signed turn from angle1 to angle2 that does not sweep across block. For
        /// angle1 = 1, angle2 = 3, block = 2 the direct turn of +2 passes block, so the wrapped
        /// turn 3 − 2π − 1 ≈ −4.28 is returned. Only the direct path is tested against block; the
        /// wrapped one is used as it is.
        /// </summary>
        public static float AngleDistanceBlocked(float angle1, float angle2, float block)
        {
            float val1;
            float val2;
            // Which way the wrapped alternative goes depends on which half angle1 is in: above π
            // it wraps forward by adding 2π, otherwise backward by subtracting it.
            if (angle1 > MathHelper.Pi)
            {
                val1 = angle2 - angle1;
                val2 = angle2 + MathHelper.TwoPi - angle1;
                // The first clause covers a negative direct turn, the second a positive one; block
                // lying strictly between the two ends means the direct turn crosses it.
                if ((block < angle1 && block > angle1 + val1) || (block > angle1 && block < angle1 + val1))
                {
                    return val2;
                }
                return val1;
            }
            val1 = angle2 - angle1;
            val2 = angle2 - MathHelper.TwoPi - angle1;
            if ((block < angle1 && block > angle1 + val1) || (block > angle1 && block < angle1 + val1))
            {
                return val2;
            }
            return val1;
        }
        /// <summary>
        /// Shortest signed turn from angle1 to angle2, assuming both are in [0, 2π). For angle1 =
        /// 0.1 and angle2 = 6.2 the direct difference is 6.1 but the wrapped one is about −0.18,
        /// which wins; swapping the arguments gives about +0.18.
        /// </summary>
        public static float AngleDistance(float angle1, float angle2)
        {
            float val1;
            float val2;
            if (angle1 > MathHelper.Pi)
            {
                val1 = angle2 - angle1;
                val2 = angle2 + MathHelper.TwoPi - angle1;
                // On equal magnitudes the wrapped value is chosen.
                return (Math.Abs(val1) < Math.Abs(val2) ? val1 : val2);
            }
            val1 = angle2 - angle1;
            val2 = angle2 - MathHelper.TwoPi - angle1;
            return (Math.Abs(val1) < Math.Abs(val2) ? val1 : val2);
        }
        public static float AngleDistanceAbs(float angle1, float angle2)
        {
            return Math.Abs(AngleDistance(angle1, angle2));
        }
        /// <summary>
        /// Clamps value into the arc running from startAngle up to endAngle; when startAngle &gt;
        /// endAngle the arc wraps through 0. Values outside snap to whichever end is nearer by
        /// AngleDistance, ties going to endAngle. Example: arc 5.5 to 0.5 and value 2 give
        /// distances of about 2.78 and 1.5, so the result is 0.5.
        /// </summary>
        public static float ClampAngle(float value, float startAngle, float endAngle)
        {
            // Equal ends are treated as no limit rather than as a single allowed angle.
            if (startAngle == endAngle) return value;
            if (startAngle > endAngle)
            {
                // In the wrapped case the allowed values are those at or above the start or at or
                // below the end.
                if (value >= startAngle || value <= endAngle) return value;
                if (Math.Abs(AngleDistance(value, startAngle)) < Math.Abs(AngleDistance(value, endAngle)))
                {
                    value = startAngle;
                    return value;
                }
                value = endAngle;
                return value;
            }
            if (value >= startAngle && value <= endAngle) return value;
            if (Math.Abs(AngleDistance(value, startAngle)) < Math.Abs(AngleDistance(value, endAngle)))
            {
                value = startAngle;
                return value;
            }
            value = endAngle;
            return value;
        }
        #endregion

        #region Vector Useful Shit
        /// <summary>
        /// The Flat helpers measure in the X-Z plane only, ignoring height.
        /// </summary>
        public static float FlatLenght(Vector3 p)
        {
            return (float) Math.Sqrt(p.X*p.X + p.Z*p.Z);
        }

        public static float FlatLenghtSquared(Vector3 p)
        {
            return p.X*p.X + p.Z*p.Z;
        }

        /// <summary>
        /// Math.Pow works in double; FlatDistanceSquared gives the squared value in float without
        /// the square root.
        /// </summary>
        public static float FlatDistance(Vector3 p0, Vector3 p1)
        {
            return (float) Math.Sqrt(Math.Pow(p0.X - p1.X, 2) + Math.Pow(p0.Z - p1.Z, 2));
        }

        public static float FlatDistanceSquared(Vector3 p0, Vector3 p1)
        {
            float x = p0.X - p1.X;
            float z = p0.Z - p1.Z;
            return (x*x + z*z);
        }

        /// <summary>
        /// Drops both Y parts, then scales reference by dot / |reference|². For (2,5,2) onto
        /// (1,0,0) the result is (2,0,0). A zero reference gives 0/0 and so NaN components.
        /// </summary>
        public static Vector3 FlatVectorProjection(Vector3 toProject, Vector3 reference)
        {
            toProject.Y = 0;
            reference.Y = 0;
            return (Vector3.Dot(toProject, reference)/reference.Length()/reference.Length())*reference;
        }

        /// <summary>
        /// Same projection in full 3D.
        /// </summary>
        public static Vector3 VectorProjection(Vector3 toProject, Vector3 reference)
        {
            return (Vector3.Dot(toProject, reference) / reference.Length() / reference.Length()) * reference;
        }

        /// <summary>
        /// Rotates a vector a quarter turn in the X-Z plane, using Y as a temporary: (x, y, z)
        /// becomes (z, 0, −x), so (1, 5, 0) gives (0, 0, −1).
        /// </summary>
        public static Vector3 FlatPerpendiculate(Vector3 v)
        {
            v.Y = v.X;
            v.X = v.Z;
            v.Z = -v.Y;
            v.Y = 0;

            return v;
        }

        public static float PPDistance(Vector3 p0, Vector3 p1)
        {
            return (float) Math.Sqrt(Math.Pow(p0.X - p1.X, 2) + Math.Pow(p0.Y - p1.Y, 2) + Math.Pow(p0.Z - p1.Z, 2));
        }

        /// <summary>
        /// Unlike VectorAngle this returns the scaled cosine rather than the angle, so values near
        /// 1 mean nearly parallel vectors and −1 opposite ones; zero vectors give 0.
        /// </summary>
        public static float VectorAngle2(Vector3 v0, Vector3 v1)
        {
            if (v0 == Vector3.Zero || v1 == Vector3.Zero) return 0;
            return Vector3.Dot(v0, v1) * .99999f / (v0.Length() * v1.Length());
        }

        #endregion

        #region Intersection Useful Shit

        /// <summary>
        /// Intersection of the infinite lines through point1–point2 and p1–p2 in the X-Z plane by
        /// the determinant formula, with Y left at 0. Parallel lines make the shared denominator
        /// zero, so the result holds infinities or NaN rather than a point.
        /// </summary>
        public static Vector3 FlatLineIntersection(Vector3 point1, Vector3 point2, Vector3 p1, Vector3 p2)
        {
            Vector3 point = new Vector3();

            point.X = ((point1.X * point2.Z - point1.Z * point2.X) * (p1.X - p2.X) - (point1.X - point2.X) * (p1.X * p2.Z - p1.Z * p2.X)) / ((point1.X - point2.X) * (p1.Z - p2.Z) - (point1.Z - point2.Z) * (p1.X - p2.X));
            point.Z = ((point1.X * point2.Z - point1.Z * point2.X) * (p1.Z - p2.Z) - (point1.Z - point2.Z) * (p1.X * p2.Z - p1.Z * p2.X)) / ((point1.X - point2.X) * (p1.Z - p2.Z) - (point1.Z - point2.Z) * (p1.X - p2.X));
            
            return point;
        }

        /// <summary>
        /// Same intersection as FlatLineIntersection, after which the point takes the height the
        /// second line has there.
        /// </summary>
        public static Vector3 FlatLineIntersectionWithY(Vector3 comparisonPoint1, Vector3 comparisonPoint2, Vector3 point1WithY, Vector3 point2WithY)
        {
            Vector3 point;
            
            point.X = ((comparisonPoint1.X * comparisonPoint2.Z - comparisonPoint1.Z * comparisonPoint2.X) * (point1WithY.X - point2WithY.X) - (comparisonPoint1.X - comparisonPoint2.X) * (point1WithY.X * point2WithY.Z - point1WithY.Z * point2WithY.X)) / ((comparisonPoint1.X - comparisonPoint2.X) * (point1WithY.Z - point2WithY.Z) - (comparisonPoint1.Z - comparisonPoint2.Z) *(point1WithY.X - point2WithY.X));
            point.Z = ((comparisonPoint1.X * comparisonPoint2.Z - comparisonPoint1.Z * comparisonPoint2.X) * (point1WithY.Z - point2WithY.Z) - (comparisonPoint1.Z - comparisonPoint2.Z) * (point1WithY.X * point2WithY.Z - point1WithY.Z * point2WithY.X)) / ((comparisonPoint1.X - comparisonPoint2.X) * (point1WithY.Z - point2WithY.Z) - (comparisonPoint1.Z - comparisonPoint2.Z) *(point1WithY.X - point2WithY.X));

            //Find point on the line and set its height to the line's height
            float rel = 0;
            // The relative position is measured along whichever axis the second line spans more,
            // so a line nearly parallel to one axis doesn't divide by a tiny difference.
            if(Math.Abs(point1WithY.X-point2WithY.X) > Math.Abs(point1WithY.Z-point2WithY.Z))
            {
                //X is greater
                rel = (point.X - point1WithY.X) / (point1WithY.X - point2WithY.X);
            }
            else
            {
                //Z is greater
                rel = (point.Z - point1WithY.Z) / (point1WithY.Z - point2WithY.Z);
            }

            // rel is 0 at point1WithY and −1 at point2WithY, so this interpolates linearly.
            // Example: heights 0 and 10 with the intersection halfway give rel −0.5 and Y = 0 +
            // (−10)(−0.5) = 5.
            point.Y = point1WithY.Y + (point1WithY.Y - point2WithY.Y) * rel;

            return point;
        }

        /// <summary>
        /// True when the two segments cross in the X-Z plane: the infinite-line intersection must
        /// lie inside both segments' bounding rectangles, which for a point already on both lines
        /// means on both segments.
        /// </summary>
        public static bool FlatLineIntersects(Vector3 point1, Vector3 point2, Vector3 p1, Vector3 p2)
        {
            var intersection = new Vector3();

            intersection.X = ((point1.X * point2.Z - point1.Z * point2.X) * (p1.X - p2.X) - (point1.X - point2.X) * (p1.X * p2.Z - p1.Z * p2.X)) / ((point1.X - point2.X) * (p1.Z - p2.Z) - (point1.Z - point2.Z) * (p1.X - p2.X));
            intersection.Z = ((point1.X * point2.Z - point1.Z * point2.X) * (p1.Z - p2.Z) - (point1.Z - point2.Z) * (p1.X * p2.Z - p1.Z * p2.X)) / ((point1.X - point2.X) * (p1.Z - p2.Z) - (point1.Z - point2.Z) * (p1.X - p2.X));  
 
            // Collinear segments give 0/0 and are reported as not intersecting; other parallel
            // pairs give infinities, which fail the rectangle tests below.
            if(float.IsNaN(intersection.X) || float.IsNaN(intersection.Z))
                return false;

            if (FlatPointInLineArea(intersection, point1, point2) && FlatPointInLineArea(intersection, p1, p2))
            {
               return true; 
            }

            return false;

        }

        /// <summary>
        /// Inclusive bounding-rectangle test in X and Z; Y is ignored.
        /// </summary>
        public static bool FlatPointInLineArea(Vector3 intersect, Vector3 l1, Vector3 l2)
        {
            if (intersect.X >= Math.Min(l1.X, l2.X) && intersect.X <= Math.Max(l1.X, l2.X) && intersect.Z >= Math.Min(l1.Z, l2.Z) && intersect.Z <= Math.Max(l1.Z, l2.Z))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Inclusive 3D box test with a 0.01 margin on every side, so points up to 0.01 outside
        /// still count.
        /// </summary>
        public static bool PointInZone(Vector3 intersect, Vector3 l1, Vector3 l2)
        {
            if (intersect.X >= Math.Min(l1.X, l2.X) - .01f && intersect.X <= Math.Max(l1.X, l2.X) + .01f && intersect.Y >= Math.Min(l1.Y, l2.Y) - .01f && intersect.Y <= Math.Max(l1.Y, l2.Y) + .01f && intersect.Z >= Math.Min(l1.Z, l2.Z) - .01f && intersect.Z <= Math.Max(l1.Z, l2.Z) + .01f)
            {
                return true;
            }                                          
            return false;
        }

        /// <summary>
        /// Point-in-convex-quad test in X-Z with corners given in order around the quad: the point
        /// must lie on the same side of each edge as the corner before it (a for bc, b for cd, c
        /// for da, d for ab). Points on an edge count as inside. Only the corners are flattened;
        /// the point keeps its Y.
        /// </summary>
        public static bool PointInFlatQuad(Vector3 intersect, Vector3 a, Vector3 b, Vector3 c, Vector3 d)
        {
            a.Y = 0;
            b.Y = 0;
            c.Y = 0;
            d.Y = 0;
            return SameSide(intersect, a, b, c) && SameSide(intersect, b, c, d) && SameSide(intersect, c, d, a) && SameSide(intersect, d, a, b);
        }

        /// <summary>
        /// For flat inputs both cross products point along Y, so their dot is positive when p1 and
        /// p2 are on the same side of line a–b, negative on opposite sides and zero when either
        /// lies on it.
        /// </summary>
        public static bool SameSide(Vector3 p1, Vector3 p2, Vector3 a, Vector3 b)
        {
            Vector3 cp1 = Vector3.Cross(b - a, p1 - a);
            Vector3 cp2 = Vector3.Cross(b - a, p2 - a);
            if (Vector3.Dot(cp1, cp2) >= 0)
            {
                return true;
            }
            return false;        
        }

        /// <summary>
        /// Signed distance from p to the infinite line through l0 and l1 in X-Z, using the line a·x
        /// + b·z + c = 0 divided by sqrt(a² + b²); the sign depends on the line's direction.
        /// Example: l0 = (0,0,0), l1 = (0,0,10) gives a = 1, b = 0, c = 0, so p = (3,0,5) is at
        /// distance 3.
        /// </summary>
        public static float FlatLineDistance(Vector3 p, Vector3 l0, Vector3 l1)
        {
            float a, b, c;

            // With equal Z the line is z = l1.Z, which can't be written with a = 1, so the
            // coefficients switch to a = 0, b = 1.
            if (l0.Z != l1.Z)
            {
                a = 1;
                b = (l1.X - l0.X) / (l0.Z - l1.Z);
                c = -(b) * l1.Z - l1.X;
            }
            else
            {
                a = 0;
                b = 1;
                c = -l1.Z;
            }

            return (a * p.X + b * p.Z + c) / (float)Math.Sqrt(Math.Pow(a, 2) + Math.Pow(b, 2));

        }

        /// <summary>
        /// dot is how far along the unit direction the centre projects, and value becomes the
        /// squared half chord; negative means the infinite line misses and null is returned. The
        /// distances dot ± half chord are clamped to the segment, so an end inside the sphere is
        /// reported instead of a point beyond it. Example: segment (0,0,0)–(10,0,0), centre
        /// (5,0,0), radiusSquared 4 give dot 5, half chord 2 and hits at x = 3 and x = 7.
        /// </summary>
        public static List<Vector3> LineSphereIntersection(Vector3 lineStart, Vector3 lineEnd, Vector3 sphereCenter, float radius, float radiusSquared)
        {
 
            // The returned list is the shared static field, cleared here, so a later call to this
            // method or LineCylinderIntersection overwrites what an earlier caller holds.
            intersections.Clear(); 

            var dir = lineEnd - lineStart;
            dir.Normalize();

            var diff = sphereCenter - lineStart;

            float dot = Vector3.Dot(dir, diff);

            float value = (dot * dot) - Vector3.Dot(diff, diff) + radiusSquared;
            if (value < 0) return null;

            value = (float) Math.Sqrt(value);

            d[0] = dot + value;
            d[1] = dot - value;

            for (int i = 0; i < 2; i++)
            {
                d[i] = MathHelper.Clamp(d[i], 0, Vector3.Distance(lineStart, lineEnd));
                Vector3 p = lineStart + dir*d[i];
                // A segment that stops short of the sphere yields an empty list rather than null;
                // the 1.1 factor also accepts points slightly outside the radius.
                if (Vector3.DistanceSquared(p, sphereCenter) <= radiusSquared*1.1f) intersections.Add(p);
            }

            return intersections;
        }

        /// <summary>
        /// Points where a segment meets a vertical cylinder whose axis passes through
        /// cylinderCenter and which reaches height / 2 above and below it. Cap crossings are found
        /// first, then the side wall by the same circle method as LineSphereIntersection applied in
        /// X-Z, all into the shared intersections list.
        /// </summary>
        public static List<Vector3> LineCylinderIntersection(Vector3 lineStart, Vector3 lineEnd, Vector3 cylinderCenter, float radiusSquared, float height)
        {
            intersections.Clear();
            //See if intersects with bottom or top the circle
            float val;
            Vector3 point;

            // Caps are tried only when the segment's Y range overlaps the cylinder's and the
            // segment is not level, which also keeps the divisions below away from zero.
            if(((lineStart.Y < cylinderCenter.Y + height/2 && lineEnd.Y > cylinderCenter.Y - height/2) || (lineEnd.Y < cylinderCenter.Y + height/2 && lineStart.Y > cylinderCenter.Y - height/2)) && lineStart.Y != lineEnd.Y)
            {
                // val is the fraction along start to end, negated because the direction used is
                // start − end. Example: start Y 0, end Y 10 and top at 5 give val −0.5 and the
                // point halfway.
                val = (cylinderCenter.Y + height/2 - lineStart.Y)/(lineStart.Y - lineEnd.Y);
                point = lineStart + (lineStart - lineEnd)*val;
                // A cap point counts only if it lies within the radius in X-Z.
                if(FlatDistanceSquared(cylinderCenter, point) <= radiusSquared)
                {
                    intersections.Add(point);
                }    

                val = (cylinderCenter.Y - height / 2 - lineStart.Y) / (lineStart.Y - lineEnd.Y);
                point = lineStart + (lineStart - lineEnd) * val;
                if (FlatDistanceSquared(cylinderCenter, point) <= radiusSquared)
                {
                    intersections.Add(point);
                }    
            }

            //Ok now do the x-z check

            // Stolen from LineSphereIntersection
            
            var dir = lineEnd - lineStart;
            // Y is removed so the side test becomes a circle test in X-Z.
            dir.Y = 0;
            dir.Normalize();

            Vector3 diff = cylinderCenter - lineStart;
            diff.Y = 0; 

            float dot = Vector3.Dot(dir, diff);

            float value = (dot*dot) - Vector3.Dot(diff, diff) + radiusSquared;
            // When the flat line misses the circle the method returns null, even if cap points
            // were already added to the list.
            if (value < 0) return null;

            value = (float) Math.Sqrt(value);

            d[0] = dot + value;
            d[1] = dot - value;

            for (int i = 0; i < 2; i++)
            {
                // Each side candidate is passed through ZMath.KeepInsideBounds with the segment
                // ends before its height is set.
                V[i] = ZMath.KeepInsideBounds(lineStart + dir*d[i], lineStart, lineEnd);

                // Height is interpolated along whichever axis the segment spans more, as in
                // FlatLineIntersectionWithY; rel runs from 0 at lineStart to −1 at lineEnd.
                float rel = 0;
                if (Math.Abs(lineStart.X - lineEnd.X) > Math.Abs(lineStart.Z - lineEnd.Z))
                {
                    //X is greater
                    rel = (V[i].X - lineStart.X) / (lineStart.X - lineEnd.X);
                }
                else
                {
                    //Z is greater
                    rel = (V[i].Z - lineStart.Z) / (lineStart.Z - lineEnd.Z);
                }

                V[i].Y = lineStart.Y + (lineStart.Y - lineEnd.Y) * rel;
                // A side point is kept if it is within 1.1 times radiusSquared in X-Z and strictly
                // between the caps.
                if (FlatDistanceSquared(V[i], cylinderCenter) <= radiusSquared*1.1f && V[i].Y < cylinderCenter.Y + height/2 && V[i].Y > cylinderCenter.Y - height/2) intersections.Add(V[i]);
            }

            return intersections;
        }

        /// <summary>
        /// Squared X-Z distance from p to segment l1–l2. t is the projection of p − l1 on the
        /// segment direction times its length, so inside [0, length²] the nearest point is on the
        /// segment and the result is the 2D cross product squared over length². Example: l1 =
        /// (0,0,0), l2 = (4,0,0), p = (2,0,3) give t = 8 within 16, cross −12, result 144 / 16 = 9.
        /// </summary>
        public static float FlatLineSegmentDistanceSquared(Vector3 p, Vector3 l1, Vector3 l2)
        {
            float startX = l1.X - p.X;
            float startZ = l1.Z - p.Z;
            float dirX = l2.X - l1.X;
            float dirZ = l2.Z - l1.Z;
            float lengthSquared = dirX*dirX + dirZ*dirZ;
            float t = -startX*dirX + -startZ*dirZ;
            // Outside that range the smaller squared end distance is returned. A zero-length
            // segment falls through with length² 0 and returns 0/0, NaN, which makes any ≤
            // comparison false.
            if (t < 0f || t > lengthSquared)
            {
                // Closest point is one of the segment ends
                float endX = l2.X - p.X;
                float endZ = l2.Z - p.Z;
                return Math.Min(startX*startX + startZ*startZ, endX*endX + endZ*endZ);
            }
            float cross = dirX*startZ - dirZ*startX;
            return cross*cross/lengthSquared;
        }

        /// <summary>
        /// True when two X-Z segments come within sqrt(rSquared) of each other: either they cross,
        /// or one of the four endpoints is that close to the other segment, which covers the
        /// nearest approach of segments that don't cross.
        /// </summary>
        public static bool FlatLineSegmentSegmentDistanceCheck(Vector3 p1, Vector3 p2, Vector3 l1, Vector3 l2, float rSquared)
        {
            if(FlatLineIntersects(p1, p2, l1, l2)) return true;

            if(FlatLineSegmentDistanceSquared(p1, l1, l2) <= rSquared)
            {
                return true;
            }

            if(FlatLineSegmentDistanceSquared(p2, l1, l2) <= rSquared)
            {
                return true;
            }

            if (FlatLineSegmentDistanceSquared(l1, p1, p2) <= rSquared)
            {
                return true;
            }

            if (FlatLineSegmentDistanceSquared(l2, p1, p2) <= rSquared)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Like FlatLineSegmentSegmentDistanceCheck, but only the ends of p1–p2 are measured
        /// against l1–l2, not the other way round; the first pair of arguments is the l segment.
        /// </summary>
        public static bool FlatLineSegmentSegmentDistanceCheckNoEnds(Vector3 l1, Vector3 l2, Vector3 p1, Vector3 p2, float rSquared)
        {
            if (FlatLineIntersects(p1, p2, l1, l2)) return true;
            if (FlatLineSegmentDistanceSquared(p1, l1, l2) <= rSquared) return true;
            if (FlatLineSegmentDistanceSquared(p2, l1, l2) <= rSquared) return true;
            return false;
        }

        /// <summary>
        /// Index of the first smallest entry; ties keep the earlier index and an empty array
        /// returns 0.
        /// </summary>
        public static int GetSmallest(float[] value)
        {
            int min = 0;
            for (int i = 1; i < value.Length; i++ )
            {
                if (value[min] > value[i]) min = i;
            }
            return min;

        }

        /// <summary>
        /// Intersects the infinite X-Z line through l1 and l2 with a circle of squared radius
        /// rSquared around center, putting the crossing nearer l1 in collision and its squared X-Z
        /// distance from l1 in d. The line is written as yDivX·x + m·z + b2 = 0 as in
        /// FlatLineDistance, x is substituted into the circle equation, and a·z² + b·z + c = 0 is
        /// solved for z. Result points have Y 0.
        /// </summary>
        public static void CircleCheck(Vector3 l1, Vector3 l2, Vector3 center, float rSquared, ref float d, ref Vector3 collision)
        {
            // d starts huge so a miss, which returns early, reads as no hit while collision keeps
            // its old value.
            d = 1e12f;
            double a, b, c, yDivX, m, b2;
            var v = new Vector3[2];

            if (l1.Z != l2.Z)
            {
                yDivX = 1;
                m = (l2.X - l1.X) / (l1.Z - l2.Z);
                b2 = -(m) * l2.Z - l2.X;
            }
            else
            {
                // For a line of constant Z the quadratic collapses to z = l2.Z with zero
                // discriminant, and X is taken from the circle below.
                yDivX = 0;
                m = 1;
                b2 = -l2.Z;
            }

            a = yDivX * yDivX + m * m;
            b = 2 * m * b2 + 2 * yDivX * m * center.X - 2 * yDivX * yDivX * center.Z;
            c = (b2 * b2) - (yDivX * yDivX) * rSquared + (2 * yDivX) * b2 * center.X + (yDivX * yDivX) * (center.X * center.X) + (yDivX * yDivX) * (center.Z * center.Z);
            double sqrt = (b * b) - 4 * a * c;
            if(sqrt < 0) return;

            v[0].Z = (float) (((-b + Math.Sqrt(sqrt)))/(2*a));
            v[1].Z = (float) (((-b - Math.Sqrt(sqrt)))/(2*a));

            if (yDivX != 0)
            {
                v[0].X = (float) (-1 * ((m*v[0].Z) + b2) / yDivX);
                v[1].X = (float) (-1 * ((m*v[1].Z) + b2) / yDivX);
            }
            else
            {
                // h is the squared half chord along X; negative means the line passes outside the
                // circle.
                double h = rSquared - (l2.Z - center.Z) * (l2.Z - center.Z);
                if (h < 0) return;
                v[0].X = (float) (center.X + Math.Sqrt(h));
                v[1].X = (float) (center.X - Math.Sqrt(h));
            }

            d = FlatDistanceSquared(l1, v[0]);
            float d0 = FlatDistanceSquared(l1, v[1]);
            // Ties keep v[0].
            if(d0 < d)
            {
                d = d0;
                collision = v[1];
            }
            else
            {
                collision = v[0];
            }
        }

        /// <summary>
        /// Same line-circle solution as the other overload, but returns both crossings without
        /// ordering by distance: collision1 gets the root with −√ and collision2 the one with +√.
        /// On a miss both refs stay unchanged. Both pass through the shared V buffer.
        /// </summary>
        public static void CircleCheck(Vector3 l1, Vector3 l2, Vector3 center, float rSquared, ref Vector3 collision1, ref Vector3 collision2)
        {
            double a, b, c, yDivX, m, b2;

            if (l1.Z != l2.Z)
            {
                yDivX = 1;
                m = (l2.X - l1.X) / (l1.Z - l2.Z);
                b2 = -(m) * l2.Z - l2.X;
            }
            else
            {
                yDivX = 0;
                m = 1;
                b2 = -l2.Z;
            }

            a = yDivX * yDivX + m * m;
            b = 2 * m * b2 + 2 * yDivX * m * center.X - 2 * yDivX * yDivX * center.Z;
            c = (b2 * b2) - (yDivX * yDivX) * rSquared + (2 * yDivX) * b2 * center.X + (yDivX * yDivX) * (center.X * center.X) + (yDivX * yDivX) * (center.Z * center.Z);
            double sqrt = (b * b) - 4 * a * c;
            if (sqrt < 0) return;

            V[0].Z = (float)(((-b + Math.Sqrt(sqrt))) / (2 * a));
            V[1].Z = (float)(((-b - Math.Sqrt(sqrt))) / (2 * a));

            if (yDivX != 0)
            {
                V[0].X = (float)(-1 * ((m * V[0].Z) + b2) / yDivX);
                V[1].X = (float)(-1 * ((m * V[1].Z) + b2) / yDivX);
            }
            else
            {
                double h = rSquared - (l2.Z - center.Z) * (l2.Z - center.Z);
                if (h < 0) return;
                V[0].X = (float)(center.X + Math.Sqrt(h));
                V[1].X = (float)(center.X - Math.Sqrt(h));
            }

            collision1 = V[1];
            collision2 = V[0];
        }

        /// <summary>
        /// Nearest point by 3D squared distance; the first of equally near points wins, and an
        /// empty list throws from the indexer.
        /// </summary>
        public static Vector3 SelectClosest(Vector3 anchorPoint, List<Vector3> comparisonPoints)
        {

            int index = 0;
            float minDistance = Vector3.DistanceSquared(anchorPoint, comparisonPoints[0]);
            for (int i = 1; i < comparisonPoints.Count; i++)
            {
                float dist = Vector3.DistanceSquared(anchorPoint, comparisonPoints[i]);
                if (dist < minDistance)
                {
                    index = i;
                    minDistance = dist;
                }

            }

            return comparisonPoints[index];
        }

        /// <summary>
        /// Same search, also handing back the winning squared distance.
        /// </summary>
        public static Vector3 SelectClosest(Vector3 anchorPoint, List<Vector3> comparisonPoints, out float distancesquared)
        {
            int index = 0;
            float minDistance = Vector3.DistanceSquared(anchorPoint, comparisonPoints[0]);
            for (int i = 1; i < comparisonPoints.Count; i++)
            {
                float dist = Vector3.DistanceSquared(anchorPoint, comparisonPoints[i]);
                if (dist < minDistance)
                {
                    index = i;
                    minDistance = dist;
                }
            }
            distancesquared = minDistance;
            return comparisonPoints[index];
        }

        /// <summary>
        /// fDst1 and fDst2 are signed distances of P1 and P2 from a plane; only opposite signs mean
        /// the segment crosses it, and Hit is placed by linear interpolation. Example: −2 and 6
        /// give the fraction 2 / 8 = 0.25 from P1.
        /// </summary>
        private static bool GetIntersection(float fDst1, float fDst2, Vector3 P1, Vector3 P2, ref Vector3 Hit)
        {
            if ((fDst1 * fDst2) >= 0.0f) return false;

            if (fDst1 == fDst2) return false;

            Hit = P1 + (P2 - P1) * (-fDst1 / (fDst2 - fDst1));
            return true;
        }

        /// <summary>
        /// Axis 1, 2 and 3 mean the hit lies on a plane of constant X, Y or Z, so only the other
        /// two coordinates are checked, strictly between B1 and B2; hits exactly on a box edge are
        /// rejected.
        /// </summary>
        private static bool InBox(Vector3 Hit, Vector3 B1, Vector3 B2, int Axis)
        {
            if (Axis == 1 && Hit.Z > B1.Z && Hit.Z < B2.Z && Hit.Y > B1.Y && Hit.Y < B2.Y) return true;
            if (Axis == 2 && Hit.Z > B1.Z && Hit.Z < B2.Z && Hit.X > B1.X && Hit.X < B2.X) return true;
            if (Axis == 3 && Hit.X > B1.X && Hit.X < B2.X && Hit.Y > B1.Y && Hit.Y < B2.Y) return true;
            return false;
        }

        //http://www.gamedev.net/topic/338987-aabb---line-segment-intersection-test-. Thanks whoever you are!

        public static bool CheckLineBox(Vector3 B1, Vector3 B2, Vector3 L1, Vector3 L2, ref List<Vector3> Hit)
        {
            // B1 must be the minimum corner and B2 the maximum. Hit is appended to, not cleared,
            // so the count taken here lets the end report only hits added by this call.
            int cHit = Hit.Count;
            // Both ends beyond the same face means the segment can't reach the box.
            if (L2.X < B1.X && L1.X < B1.X) return false;
            if (L2.X > B2.X && L1.X > B2.X) return false;
            if (L2.Y < B1.Y && L1.Y < B1.Y) return false;
            if (L2.Y > B2.Y && L1.Y > B2.Y) return false;
            if (L2.Z < B1.Z && L1.Z < B1.Z) return false;
            if (L2.Z > B2.Z && L1.Z > B2.Z) return false;
            // A start strictly inside the box is reported as the only hit.
            if (L1.X > B1.X && L1.X < B2.X &&
                L1.Y > B1.Y && L1.Y < B2.Y &&
                L1.Z > B1.Z && L1.Z < B2.Z) 
            {
                Hit.Add(L1);
                return true;
            }

            Vector3 hit = Vector3.Zero;
            // Each of the six face planes is tested in turn, so a segment passing through can add
            // both an entry and an exit point.
            if (GetIntersection(L1.X - B1.X, L2.X - B1.X, L1, L2, ref hit) && InBox(hit, B1, B2, 1)) Hit.Add(hit);
            if (GetIntersection(L1.Y - B1.Y, L2.Y - B1.Y, L1, L2, ref hit) && InBox(hit, B1, B2, 2)) Hit.Add(hit);
            if (GetIntersection(L1.Z - B1.Z, L2.Z - B1.Z, L1, L2, ref hit) && InBox(hit, B1, B2, 3)) Hit.Add(hit);
            if (GetIntersection(L1.X - B2.X, L2.X - B2.X, L1, L2, ref hit) && InBox(hit, B1, B2, 1)) Hit.Add(hit);
            if (GetIntersection(L1.Y - B2.Y, L2.Y - B2.Y, L1, L2, ref hit) && InBox(hit, B1, B2, 2)) Hit.Add(hit);
            if (GetIntersection(L1.Z - B2.Z, L2.Z - B2.Z, L1, L2, ref hit) && InBox(hit, B1, B2, 3)) Hit.Add(hit);

            if (Hit.Count - cHit > 0) return true;

            return false;
        }

        /// <summary>
        /// Rotates about the Y axis by angle radians, leaving Y unchanged.
        /// </summary>
        public static Vector3 FlatRotateVector(Vector3 vector3, float angle)
        {
            var mMatrix = Matrix.CreateRotationY(angle);
            return Vector3.Transform(vector3, mMatrix);
        }


        /// <summary>
        /// Scratch pair written by LineCylinderIntersection and the second CircleCheck overload.
        /// </summary>
        private static readonly Vector3[] V = new Vector3[2];
        #endregion

        /// <summary>
        /// Shared result list returned by LineSphereIntersection and LineCylinderIntersection.
        /// </summary>
        private static readonly List<Vector3> intersections = new List<Vector3>(2);
        /// <summary>
        /// Scratch pair of distances along the line for those same two methods.
        /// </summary>
        private static readonly float[] d = new float[2];
    }
}
