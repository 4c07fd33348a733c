/*
 * Detects contacts between yaw-aligned cuboids and other shapes, and turns each contact into a
 * pair of spheres handed to BodyCollision.HandleSphereSphereCollision, so sphere-sphere response
 * code handles the reaction. Each test moves the other shape into the cuboid's local frame with
 * its CoordinateSystem (AlignToPlane into it, RevertToWorld back out). It tests there against the
 * cuboid's half extents and converts the contact point back to world space. The corner buffers,
 * the contact list and the two adjust spheres are static and reused by every call. Calls must
 * therefore not overlap, and a caller must finish with a returned list or sphere before calling
 * into the class again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using NFysics.Common;
using DordeRel.Common;


namespace NFysics.Collisions
{
    /// <summary>
    /// Class for managing collisions between Cuboids and any other ICollSkinParts.
    /// </summary>
    public static class CuboidCollision
    {
        /// <summary>
        /// Rectangle footprints of the two cuboids in the first cuboid's local frame. The corners
        /// are stored in order round each rectangle, so consecutive entries (wrapping from 3 to 0)
        /// form its edges.
        /// </summary>
        private static readonly Vector3[] corners1 = new Vector3[4];
        private static readonly Vector3[] corners2 = new Vector3[4];
        /// <summary>
        /// Shared contact list. ManageCuboidCuboidCollision fills it and CuboidLineCollision hands
        /// it out as its result, so each of those calls clears whatever the previous one left.
        /// </summary>
        private static readonly List<Vector3> collisions = new List<Vector3>(8);

        /// <summary>
        /// Scratch spheres whose center and radius are overwritten before each hand-off to
        /// HandleSphereSphereCollision; their initial values never reach it.
        /// </summary>
        private static readonly Sphere adjustSphere = new Sphere(Vector3.Zero, 1f);
        private static readonly Sphere adjustSphere2 = new Sphere(Vector3.Zero, 1f);

        /// <summary>
        /// Manages the collision that occurs between two Cuboids.
        /// </summary>
        /// <param name="coll1">The first CollisionBody.</param>
        /// <param name="coll2">The second CollisionBody.</param>
        /// <param name="transformedCuboid1">First transformed Cuboid.</param>
        /// <param name="transformedCuboid2">Second transformed Cuboid.</param>
        /// <param name="handler">The ICollisionHandler.</param>
        /// <param name="zTime">GameTime</param>
        /// <param name="coordinates">CoordinateSystem.</param>
        /// <returns><c>true</c> if collision occurred, otherwise <c>false</c>.</returns>
        public static bool ManageCuboidCuboidCollision(ICollBody coll1, ICollBody coll2, YawAlignedCuboid transformedCuboid1,
            YawAlignedCuboid transformedCuboid2, ICollisionHandler handler, ZGameTime zTime, CoordinateSystem coordinates)
        {
            // Broad-phase reject. Diameter holds the half extents, so the summed half-extent
            // vectors give a reach whose squared length is compared against the squared center
            // distance. Example: half extents (1,1,2) and (1,1,2) sum to (2,2,4), squared length
            // 24, so centers more than about 4.9 apart return false without further work.
            if ((transformedCuboid1.Diameter + transformedCuboid2.Diameter).LengthSquared() < Vector3.DistanceSquared(transformedCuboid1.Center, transformedCuboid2.Center))
            {
                return false;
            }

            Vector3 otherStart;
            // The second cuboid's axis endpoints are expressed in the first cuboid's frame. In
            // that frame the first cuboid sits at the origin with its width along X and its length
            // along Z, as the corner setup below assumes.
            transformedCuboid1.Coordinates.AlignToPlane(ref transformedCuboid2.p[0], out otherStart);

            Vector3 otherEnd;
            transformedCuboid1.Coordinates.AlignToPlane(ref transformedCuboid2.p[1], out otherEnd);

            transformedCuboid1.Coordinates.AlignToPlane(transformedCuboid2.Center);

            Vector3 up = Vector3.Up;
            // World up is rotated into the same frame, so the cross product below gives a
            // horizontal perpendicular to the second cuboid's axis there.
            transformedCuboid1.Coordinates.RotateToPlane(ref up, out up);


            // First footprint: an axis-aligned rectangle on local Y = 0, with corners listed in
            // order round it.
            corners1[0] = new Vector3(transformedCuboid1.HalfWidth, 0, transformedCuboid1.HalfLenght);
            corners1[1] = new Vector3(-transformedCuboid1.HalfWidth, 0, transformedCuboid1.HalfLenght);
            corners1[2] = new Vector3(-transformedCuboid1.HalfWidth, 0, -transformedCuboid1.HalfLenght);
            corners1[3] = new Vector3(transformedCuboid1.HalfWidth, 0, -transformedCuboid1.HalfLenght);

            // Perpendicular to the second cuboid's axis, scaled to that cuboid's HalfWidth. Adding
            // and subtracting it at both endpoints gives the second footprint, also ordered round
            // its rectangle.
            Vector3 perpendicular = Vector3.Cross(otherEnd - otherStart, up);
            perpendicular.Normalize();
            perpendicular *= transformedCuboid2.HalfWidth;

            corners2[0] = otherStart + perpendicular;
            corners2[1] = otherStart - perpendicular;
            corners2[2] = otherEnd - perpendicular;
            corners2[3] = otherEnd + perpendicular;

            // Opposite corners of each box in its own local frame, used as the bounds for
            // NMath.PointInZone.
            Vector3 point10 = new Vector3(transformedCuboid1.HalfWidth, transformedCuboid1.HalfHeight, transformedCuboid1.HalfLenght);
            Vector3 point11 = new Vector3(-transformedCuboid1.HalfWidth, -transformedCuboid1.HalfHeight, -transformedCuboid1.HalfLenght);

            Vector3 point20 = new Vector3(transformedCuboid2.HalfWidth, transformedCuboid2.HalfHeight, transformedCuboid2.HalfLenght);
            Vector3 point21 = new Vector3(-transformedCuboid2.HalfWidth, -transformedCuboid2.HalfHeight, -transformedCuboid2.HalfLenght);

            // Cleared here because the list is shared with CuboidLineCollision.
            collisions.Clear();

            for (int i = 0; i < corners1.Length; i++)
            {
                for (int j = 0; j < corners2.Length; j++)
                {
                    // The modulo wraps the last corner back to the first, so i = 3 pairs corner 3
                    // with corner 0. Every edge of each rectangle is tried against every edge of
                    // the other, 16 pairs in total.
                    int next = (i + 1) % 4;
                    int nextj = (j + 1) % 4;
                    Vector3 a = NMath.FlatLineIntersection(corners1[i], corners1[next], corners2[j], corners2[nextj]);
                    // The candidate point is checked in both frames. It is tested as-is against
                    // the first box, then sent to world space and into the second cuboid's frame
                    // and tested against the second box, so only points lying within both boxes
                    // are kept.
                    Vector3 col2OnZone1 = transformedCuboid2.Coordinates.AlignToPlane(transformedCuboid1.Coordinates.RevertToWorld(a));
                    if (NMath.PointInZone(a, point10, point11) && NMath.PointInZone(col2OnZone1, point20, point21))
                    {
                        collisions.Add(a);
                    }
                }
            }

            if (collisions.Count > 0)
            {
                float distanceSurface = 1;
                Vector3 col2Point;

                // With two or more points, the contact is the midpoint of the first two, and the
                // depth is half the smaller X or Z gap between them. Example: points (1,0,2) and
                // (3,0,2.5) give gaps 2 and 0.5, so distanceSurface is 0.25 and the contact is at
                // local (2,0,2.25). A single point keeps the depth of 1.
                if (collisions.Count > 1)
                {
                    distanceSurface = Math.Min(Math.Abs(collisions[0].X - collisions[1].X), Math.Abs(collisions[0].Z - collisions[1].Z)) / 2f;
                    col2Point = transformedCuboid1.Coordinates.RevertToWorld((collisions[0] + collisions[1]) / 2f);
                }
                else
                {
                    col2Point = transformedCuboid1.Coordinates.RevertToWorld(collisions[0]);
                }
                // The depth is capped at 4 in both branches.
                distanceSurface = Math.Min(distanceSurface, 4f);

                // Each sphere is centered on its own cuboid's center and reaches distanceSurface
                // past the contact point. The two spheres therefore extend round the contact
                // before they go to the sphere-sphere handler.
                float xdistance1 = Vector3.Distance(transformedCuboid1.Center, col2Point);
                float xdistance2 = Vector3.Distance(transformedCuboid2.Center, col2Point);

                adjustSphere.Center = transformedCuboid1.Center;
                adjustSphere.Radius = xdistance1 + distanceSurface;

                adjustSphere2.Center = transformedCuboid2.Center;
                adjustSphere2.Radius = xdistance2 + distanceSurface;
                BodyCollision.HandleSphereSphereCollision(coll1, coll2, adjustSphere, adjustSphere2, handler, zTime, coordinates);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Manages the collision that occurs between a Cuboid and a Sphere.
        /// </summary>
        /// <param name="coll1">The first CollisionBody.</param>
        /// <param name="coll2">The second CollisionBody.</param>
        /// <param name="transformedCuboid">The transformed Cuboid.</param>
        /// <param name="transformedSphere">The transformed Sphere.</param>
        /// <param name="handler">The ICollisionHandler.</param>
        /// <param name="zTime">GameTime</param>
        /// <param name="coordinates">CoordinateSystem</param>
        /// <returns><c>true</c> if collision occurred, otherwise <c>false</c>.</returns>
        public static bool ManageCuboidSphereCollision(ICollBody coll1, ICollBody coll2, YawAlignedCuboid transformedCuboid,
            Sphere transformedSphere, ICollisionHandler handler, ZGameTime zTime, CoordinateSystem coordinates)
        {
            Vector3 localSphereCenter;           
            // Sphere center in the cuboid's local frame. Passing by ref needs the internal center
            // field, since a property cannot be passed by ref.
            transformedCuboid.Coordinates.AlignToPlane(ref transformedSphere.center, out localSphereCenter);
            
            // Three slab tests reject a center lying more than Radius outside the box on any local
            // axis. A center near an edge or corner can pass all three and still miss; the exact
            // distance test further down decides that case.
            if ((localSphereCenter.X > transformedCuboid.HalfWidth + transformedSphere.Radius) || (localSphereCenter.X < -transformedCuboid.HalfWidth - transformedSphere.Radius))
            {
                return false;
            }

            if ((localSphereCenter.Z > transformedCuboid.HalfLenght + transformedSphere.Radius) || (localSphereCenter.Z < -transformedCuboid.HalfLenght - transformedSphere.Radius))
            {
                return false;
            }

            if ((localSphereCenter.Y > transformedCuboid.HalfHeight+transformedSphere.Radius) || (localSphereCenter.Y < -transformedCuboid.HalfHeight - transformedSphere.Radius))
            {
                return false;
            }

            // heightCheck: 0 below the box, 2 above it, 1 within its height.
            int heightCheck;
            if (localSphereCenter.Y < -transformedCuboid.HalfHeight)
            {
                heightCheck = 0;
            }
            else if (localSphereCenter.Y > transformedCuboid.HalfHeight)
            {
                heightCheck = 2;
            }
            else
            {
                heightCheck = 1;
            }

            // widthCheck encodes a 3x3 grid of footprint regions. X gives 1, 4 or 7 (left, inside,
            // right), and the Z test below adds 0, 1 or 2 (front, side band, back), so each region
            // gets one value from 1 to 9 and 5 means the center lies inside the footprint.
            // Example: X beyond +HalfWidth with Z between the ends gives 7 + 1 = 8.
            int widthCheck;
            if (localSphereCenter.X < -transformedCuboid.HalfWidth)
            {
                widthCheck = 1;
            }
            else if (localSphereCenter.X > transformedCuboid.HalfWidth)
            {
                widthCheck = 7;
            }
            else
            {
                widthCheck = 4;
            }

            if (localSphereCenter.Z < -transformedCuboid.HalfLenght)
            {//forward            
                //widthCheck stays the same
            }
            else if (localSphereCenter.Z > transformedCuboid.HalfLenght)
            {//back
                widthCheck += 2;
            }
            else
            { //sides
                widthCheck += 1;
            }
            Vector3 nearest = Vector3.Zero;
            bool hits = false;

            // Each case picks the nearest footprint point: a corner for 1, 3, 7 and 9, or the
            // projection onto a face for 2, 4, 6 and 8. Y is provisionally the center's own and is
            // clamped afterwards by heightCheck.
            switch (widthCheck)
            {
                case 1:
                    nearest = new Vector3(-transformedCuboid.HalfWidth, localSphereCenter.Y, -transformedCuboid.HalfLenght);
                    break;

                case 2:
                    nearest = new Vector3(-transformedCuboid.HalfWidth, localSphereCenter.Y, localSphereCenter.Z);
                    break;

                case 3:
                    nearest = new Vector3(-transformedCuboid.HalfWidth, localSphereCenter.Y, transformedCuboid.HalfLenght);
                    break;

                case 4:
                    nearest = new Vector3(localSphereCenter.X, localSphereCenter.Y, -transformedCuboid.HalfLenght);
                    break;

                case 5:
                {
                    // When both bodies are flagged YAlignedRigid, a center inside the footprint is
                    // resolved from the relative predicted displacement instead of the current
                    // position. Otherwise nearest is the center itself, so the distance test
                    // passes unless heightCheck moves Y onto the top or bottom face.
                    if (((coll1.CollisionBody.CollisionType & CollisionTypes.YAlignedRigid) == CollisionTypes.YAlignedRigid) && ((coll2.CollisionBody.CollisionType & CollisionTypes.YAlignedRigid) == CollisionTypes.YAlignedRigid))
                    {
                            
                        var transformedCoordinates = coll2.CollisionBody.PredictOnWorld - coll1.CollisionBody.PredictOnWorld;

                        if (transformedCoordinates.LengthSquared() < 0)
                        {
                            nearest = localSphereCenter;
                            break;
                        }

                        // Displacement of the second body relative to the first, turned into the
                        // cuboid's frame by rotation only, with no translation.
                        transformedCuboid.Coordinates.RotateToPlane(ref transformedCoordinates, out transformedCoordinates);

                        bool goesHitsWidthRight = false;
                        bool goesHigherHeight = false;
                        bool goesDeeperHeight = false;
                        int numResult = 0;

                        float a1;
                        float a12;
                        float a13;

                        // For each axis, a parameter along the displacement from the center to a
                        // face. The negative face is used unless the positive-face parameter is
                        // negative; in that case the positive face is taken and its flag is set.
                        a1 = (-transformedCuboid.HalfWidth - localSphereCenter.X) / transformedCoordinates.X;
                        a12 = (transformedCuboid.HalfWidth - localSphereCenter.X) / transformedCoordinates.X;

                        if (a12 < 0)
                        {
                            a1 = a12;
                            goesHitsWidthRight = true;
                        }

                        float a2;
                            
                        a2 = (-transformedCuboid.HalfHeight - localSphereCenter.Y) / transformedCoordinates.Y;
                        a12 = (transformedCuboid.HalfHeight - localSphereCenter.Y) / transformedCoordinates.Y;
                        if (a12 < 0)
                        {
                            a2 = a12;
                            goesHigherHeight = true;
                        }

                        float a3;
                            
                        a3 = (-transformedCuboid.HalfLenght - localSphereCenter.Z) / transformedCoordinates.Z;
                        a12 = (transformedCuboid.HalfLenght - localSphereCenter.Z) / transformedCoordinates.Z;
                        if (a12 < 0)
                        {
                            a3 = a12;
                            goesDeeperHeight = true;
                        }

                        // The axis with the smallest parameter magnitude wins: numResult 0 for X,
                        // 1 for Y, 2 for Z. A tie keeps the earlier axis.
                        if (Math.Abs(a1) > Math.Abs(a2))
                        {
                            a13 = a2;
                            numResult = 1;
                        }
                        else
                        {
                            a13 = a1;
                        }

                        if (Math.Abs(a13) > Math.Abs(a3))
                        {
                            a13 = a3;
                            numResult = 2;
                        }


                        // The center moved one displacement step back, as the starting point for
                        // placing the contact on a face.
                        Vector3 previousCenter = localSphereCenter - transformedCoordinates;
                        float a4;

                        // nearest is placed on the chosen face at previousCenter's other two
                        // coordinates. a4 starts as the displacement along that axis and is
                        // adjusted by previousCenter's signed distance from the face.
                        if (numResult == 0)
                        {
                            a4 = Math.Abs(transformedCoordinates.X);

                            if (goesHitsWidthRight)
                            {
                                nearest = new Vector3(transformedCuboid.HalfWidth, previousCenter.Y, previousCenter.Z);
                                a4 -= previousCenter.X - transformedCuboid.HalfWidth;
                            }
                            else
                            {
                                nearest = new Vector3(-transformedCuboid.HalfWidth, previousCenter.Y, previousCenter.Z);
                                a4 += previousCenter.X + transformedCuboid.HalfWidth;
                            }
                        }
                        else if (numResult == 1)
                        {
                            a4 = Math.Abs(transformedCoordinates.Y);
                            if (goesHigherHeight)
                            {
                                nearest = new Vector3(previousCenter.X, transformedCuboid.HalfHeight, previousCenter.Z);
                                a4 -= previousCenter.Y - transformedCuboid.HalfHeight;
                            }
                            else
                            {
                                nearest = new Vector3(previousCenter.X, -transformedCuboid.HalfHeight, previousCenter.Z);
                                a4 += previousCenter.Y + transformedCuboid.HalfHeight;
                            }
                        }
                        else
                        {
                            a4 = Math.Abs(transformedCoordinates.Z);
                            if (goesDeeperHeight)
                            {
                                nearest = new Vector3(previousCenter.X, previousCenter.Y, transformedCuboid.HalfLenght);
                                a4 -= previousCenter.Z - transformedCuboid.HalfLenght;
                            }
                            else
                            {
                                nearest = new Vector3(previousCenter.X, previousCenter.Y, -transformedCuboid.HalfLenght);
                                a4 += previousCenter.Z + transformedCuboid.HalfLenght;
                            }
                        }

                        adjustSphere.Center = transformedCuboid.Coordinates.RevertToWorld(nearest);
                        adjustSphere2.Center = transformedCuboid.Coordinates.RevertToWorld(previousCenter);

                        // The cuboid-side sphere sits on the face point with radius |a4 + 1|,
                        // capped at 40. The other sphere keeps the real radius but is placed 99%
                        // of the way from previousCenter to the face point, so the two centers lie
                        // close together at the face.
                        adjustSphere.Radius = Math.Min(Math.Abs(a4 + 1), 40f);
                        adjustSphere2.Center = adjustSphere.Center * 0.99f + adjustSphere2.Center * 0.01f;
                        adjustSphere2.Radius = transformedSphere.Radius;
                        BodyCollision.HandleSphereSphereCollision(coll1, coll2, adjustSphere, adjustSphere2, handler, zTime, coordinates);
                        // Returns true here without the distance test.
                        return true;
                    }
                    else
                    {
                        nearest = localSphereCenter;
                        break;
                    }
                }
                    
                case 6:
                    nearest = new Vector3(localSphereCenter.X, localSphereCenter.Y, transformedCuboid.HalfLenght);
                    break;

                case 7:
                    nearest = new Vector3(transformedCuboid.HalfWidth, localSphereCenter.Y, -transformedCuboid.HalfLenght);
                    break;

                case 8:
                    nearest = new Vector3(transformedCuboid.HalfWidth, localSphereCenter.Y, localSphereCenter.Z);
                    break;

                case 9:
                    nearest = new Vector3(transformedCuboid.HalfWidth, localSphereCenter.Y, transformedCuboid.HalfLenght);
                    break;
            }

            // Above or below the box the nearest point moves onto the top or bottom face; within
            // the height, Y stays the center's.
            switch (heightCheck)
            {
                case 0:
                    nearest.Y = -transformedCuboid.HalfHeight;
                    
                    break;

                case 2:
                    nearest.Y = transformedCuboid.HalfHeight;
                    
                    break;
            }

            // Exact test: the clamped nearest point must be within Radius of the center, compared
            // squared. Example: nearest (1,0,2) and center (1.3,0,2.4) give a squared distance of
            // 0.25, so a sphere of radius 0.5 (RSquared 0.25) hits.
            hits = Vector3.DistanceSquared(nearest, localSphereCenter) <= transformedSphere.RSquared;

            if (hits)
            {
                // The cuboid side becomes a 0.01-radius sphere at the world contact point, paired
                // with the real sphere.
                adjustSphere.Center = transformedCuboid.Coordinates.RevertToWorld(nearest);
                adjustSphere.Radius = 0.01f;

                BodyCollision.HandleSphereSphereCollision(coll1, coll2, adjustSphere, transformedSphere, handler, zTime, coordinates);
            }

            return hits;
        }

        /// <summary>
        /// Handles the collision between a Cuboid and a Line.
        /// </summary>
        /// <param name="transformedCuboid">The Cuboid.</param>
        /// <param name="lineStart">The line start Vector3.</param>
        /// <param name="lineEnd">The line end Vector3.</param>
        /// <param name="lineRadius">The line radius.</param>
        /// <param name="hits">The collision-List</param>
        public static void CuboidLineCollision(YawAlignedCuboid transformedCuboid, Vector3 lineStart, Vector3 lineEnd, float lineRadius, out List<Vector3> hits)
        {
            // hits is the class's shared list. It is cleared before the null check so a null
            // cuboid yields an empty list, and its contents last only until the next call that
            // clears it.
            collisions.Clear();
            hits = collisions;

            if (transformedCuboid == null)
            {
                return;
            }

            Vector3 transformedCoordinates;

            // Both endpoints go into the cuboid's local frame, where the box spans from minCorner
            // to maxCorner.
            transformedCuboid.Coordinates.AlignToPlane(ref lineStart, out transformedCoordinates);

            Vector3 localLineEnd;

            transformedCuboid.Coordinates.AlignToPlane(ref lineEnd, out localLineEnd);

            Vector3 maxCorner = new Vector3(transformedCuboid.HalfWidth, transformedCuboid.HalfHeight, transformedCuboid.HalfLenght);
            Vector3 minCorner = new Vector3(-transformedCuboid.HalfWidth, -transformedCuboid.HalfHeight, -transformedCuboid.HalfLenght);
            if (NMath.CheckLineBox(minCorner, maxCorner, transformedCoordinates, localLineEnd, ref hits))
            {
                // Hits from NMath.CheckLineBox are found against the local box, so they are
                // rewritten in place to world space.
                for (int index = 0; index < hits.Count; ++index)
                {
                    hits[index] = transformedCuboid.Coordinates.RevertToWorld(hits[index]);
                }
            }
        }
    }
}
