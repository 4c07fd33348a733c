/*
 * Groups collision bodies by alignment and by whether they lie inside a box bounded by vertical
 * walls, then runs body-body and beam tests only between alignment pairs registered as rules.
 * UpdateInsides drops expired bodies and rebuilds the per-alignment index lists, so
 * DetectCollisions and BeamCheck only see bodies as of the last UpdateInsides. Each qualifying
 * pair is handed to BodyCollision, which shifts the bodies' predicted moves and reports to
 * Handler. ApplyForces and MoveObjects then step every registered body, inside the box or not.
 * Bodies outside the box sit in no index list and take part in no collision or beam test.
 */
using Microsoft.Xna.Framework;
using NFysics.Bodies;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NFysics.Collisions
{
    /// <summary>Oragnizational class for the collision system by alignments in and distances from a box</summary>
    public class CollisionSystemAlignmentInsideBox
    {

        /// <summary>
        /// Size of the per-wall coefficient arrays below; UpdateInsides indexes them by wall, so
        /// the wall list passed to it may hold at most this many walls.
        /// </summary>
        private const int wallCount = 4;
        public volatile bool AllowThreads;

        private CoordinateSystem coordinates;
        public CoordinateSystem Coordinates
        {
            get { return coordinates; }
            set { coordinates = value; }
        }

        /// <summary>
        /// Every registered body; the index lists in inside hold positions in this list, and those
        /// positions shift when UpdateInsides removes expired entries.
        /// </summary>
        private readonly List<ICollAligned> allObjects = new List<ICollAligned>();
        /// <summary>
        /// One list per alignment, indexed by the alignment cast to int, holding allObjects indices
        /// of bodies found inside the box; alignment values must be below 15.
        /// </summary>
        private List<int>[] inside = new List<int>[15];

        /// <summary>
        /// Pairs of alignments that interact; a pair with the same alignment on both sides makes
        /// bodies of that alignment test against each other.
        /// </summary>
        private readonly List<ObjHitsWith> hitsWiths = new List<ObjHitsWith>();

        /// <summary>
        /// Per-wall line a*x + b*z + c = 0 in the X-Z plane, filled by UpdateInsides.
        /// </summary>
        private float[] a = new float[wallCount];
        private float[] b = new float[wallCount];
        private float[] c = new float[wallCount];
        /// <summary>
        /// Reciprocal of sqrt(a*a + b*b), which turns a line value into a signed distance.
        /// </summary>
        private float[] divisionconstant = new float[wallCount];
        /// <summary>
        /// Which side of each wall the box center lies on, as a sign and as a flag; each body's
        /// side is compared against these.
        /// </summary>
        private int[] dSign = new int[wallCount];
        private bool[] dPositive = new bool[wallCount];

        internal ICollisionHandler Handler { get; set; }
        /// <summary>
        /// Held only by the public BeamCheck, so concurrent beam checks on this instance run one at
        /// a time.
        /// </summary>
        object Lockk = new object();
        public CollisionSystemAlignmentInsideBox()
        {
            inside = new List<int>[15];
            for (int i = 0; i < inside.Length; ++i)
            {
                // Pre-sized so refilling the lists each update need not grow them at first.
                inside[i] = new List<int>() { Capacity = 256 };
            }
        }

        /// <summary>Adds an object outside the box to the collision system</summary>
        /// <param name="obj">CollisionBody to add</param>
        public void AddObject(ICollAligned obj)
        {
            // The body joins no index list, and so is tested against nothing, until the next
            // UpdateInsides.
            allObjects.Add(obj);
        }

        public void AddCollisionRule(Alignment hits1, Alignment hits2)
        {
            // Adding the same pair twice, or both orders of a pair, makes matching bodies be
            // tested once per entry.
            hitsWiths.Add(new ObjHitsWith((int)hits1, (int)hits2));
        }

        ///<summary>Detects collisions between two objects in/from the box</summary>
        public void DetectCollisions(ZGameTime zTime)
        {
            foreach (ObjHitsWith hw in hitsWiths)
            {
                // Same alignment needs at least two bodies to form a pair; mixed alignments need
                // at least one body on each side.
                if (hw.Hits1 == hw.Hits2)
                {
                    if (inside[hw.Hits1].Count > 1)
                        DetectCollisionsSame(inside[hw.Hits1], zTime);
                }
                else if (inside[hw.Hits1].Count > 0 && inside[hw.Hits2].Count > 0)
                    DetectCollisions(inside[hw.Hits1], inside[hw.Hits2], zTime);
            }
        }

        /// <summary>Detects collisions between belonging to different lists</summary>
        /// <param name="objects1">List of objects belonging to class a</param>
        /// <param name="objects2">List of object belonging to class b</param>
        /// <param name="zTime">Game zTime that has passed</param>

        protected void DetectCollisions(List<int> objects1, List<int> objects2, ZGameTime zTime)
        {
            // Every body of objects1 is tried against every body of objects2; a pair is tested
            // only when both carry the Virtual flag, neither ignores the other's Id and neither
            // owns the other.
            foreach (int i in objects1)
            {
                if ((allObjects[i].CollisionBody.CollisionType & CollisionTypes.Virtual) == CollisionTypes.Virtual)
                {
                    foreach (int j in objects2)
                    {
                        if ((allObjects[j].CollisionBody.CollisionType & CollisionTypes.Virtual) == CollisionTypes.Virtual
                            && !allObjects[i].CollisionBody.CheckIgnore(allObjects[j].Id) && !allObjects[j].CollisionBody.CheckIgnore(allObjects[i].Id) 
                            && allObjects[i].CollisionBody.Owner != allObjects[j].Id 
                            && allObjects[j].CollisionBody.Owner != allObjects[i].Id )
                        {

                            // When both skins are a single sphere, a direct overlap test replaces
                            // BodyCollision's per-part type switch.
                            if (allObjects[i].CollisionBody.CollisionSkin.SpeedTestAble && allObjects[j].CollisionBody.CollisionSkin.SpeedTestAble)
                            {
                                Sphere sphere1 = (Sphere)allObjects[i].CollisionBody.CollisionSkin.SkinParts[0].TransformedCollSkinPart;
                                Sphere sphere2 = (Sphere)allObjects[j].CollisionBody.CollisionSkin.SkinParts[0].TransformedCollSkinPart;

                                // This is the sum of radii, squared in the comparison below; radii
                                // 1 and 2 with centers 2.5 apart give 6.25 < 9, a hit.
                                float radSq = sphere1.Radius + sphere2.Radius;
                                float dX = sphere1.center.X - sphere2.center.X;
                                float dY = sphere1.center.Y - sphere2.center.Y;
                                float dZ = sphere1.center.Z - sphere2.center.Z;
                                if (dX * dX + dY * dY + dZ * dZ < radSq * radSq)
                                {
                                    BodyCollision.SpeedTested(allObjects[i],
                                                              allObjects[j],
                                                              sphere1,
                                                              sphere2,
                                                              Handler, zTime, Coordinates);
                                }
                            }
                            else
                            {
                                // General path: every skin part of one body against every part of
                                // the other.
                                BodyCollision.CheckCollision(allObjects[i], allObjects[j], Handler, zTime, Coordinates);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Detects collisions between objects belonging to the same list</summary>
        /// <param name="objects">Objects to check for</param>
        protected void DetectCollisionsSame(List<int> objects, ZGameTime zTime)
        {
            // Starting j at i + 1 tests each unordered pair once and never a body against itself.
            for (int i = 0; i < objects.Count; ++i)
            {
                if ((allObjects[objects[i]].CollisionBody.CollisionType & CollisionTypes.Virtual) == CollisionTypes.Virtual)
                {
                    for (int j = i + 1; j < objects.Count; ++j)
                    {
                        if ((allObjects[objects[j]].CollisionBody.CollisionType & CollisionTypes.Virtual) == CollisionTypes.Virtual
                            && !allObjects[objects[i]].CollisionBody.CheckIgnore(allObjects[objects[j]].Id) && !allObjects[objects[j]].CollisionBody.CheckIgnore(allObjects[objects[i]].Id) 
                            && allObjects[objects[i]].CollisionBody.Owner != allObjects[objects[j]].Id 
                            && allObjects[objects[j]].CollisionBody.Owner != allObjects[objects[i]].Id )
                        {
                            if (allObjects[objects[i]].CollisionBody.CollisionSkin.SpeedTestAble && allObjects[objects[j]].CollisionBody.CollisionSkin.SpeedTestAble)
                            {
                                Sphere sphere1 = (Sphere)allObjects[objects[i]].CollisionBody.CollisionSkin.SkinParts[0].TransformedCollSkinPart;
                                Sphere sphere2 = (Sphere)allObjects[objects[j]].CollisionBody.CollisionSkin.SkinParts[0].TransformedCollSkinPart;

                                float radSq = sphere1.Radius + sphere2.Radius;
                                float dX = sphere1.center.X - sphere2.center.X;
                                float dY = sphere1.center.Y - sphere2.center.Y;
                                float dZ = sphere1.center.Z - sphere2.center.Z;
                                if (dX * dX + dY * dY + dZ * dZ < radSq * radSq)
                                {
                                    BodyCollision.SpeedTested(allObjects[objects[i]],
                                                                allObjects[objects[j]],
                                                                sphere1,
                                                                sphere2,
                                                                Handler, zTime, Coordinates);
                                }
                            }
                            else
                            {
                                BodyCollision.CheckCollision(allObjects[objects[i]], allObjects[objects[j]], Handler, zTime, Coordinates);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Applies forces on all collision bodies</summary>
        /// <param name="fTime">Time since last update as a fraction of a second</param>
        public void ApplyForces(float fTime)
        {
            // Runs over all bodies, including those outside the box that the collision passes
            // never see.
            for (int i = 0; i < allObjects.Count; ++i)
            {
                allObjects[i].CollisionBody.ApplyForces(fTime);
                allObjects[i].CollisionBody.UpdatePlanePosition(Coordinates);
            }
        }

        ///<summary>Moves all added objects</summary>
        public void MoveObjects()
        {
            for (int i = 0; i < allObjects.Count; ++i)
            {
                allObjects[i].CollisionBody.ApplyMove();
            }
        }

        public void BeamCheck(ICollisionHandler handler, CollisionBeam beam)
        {
            lock (Lockk)
            {
                // The closest hit over all rules is carried through the helper calls by ref, so
                // the handler hears of at most one hit per beam.
                ICollAligned hitted = null;
                Vector3 hit = Vector3.Zero;
                for (int j = 0; j < hitsWiths.Count; ++j)
                {
                    // For each rule naming the beam's alignment, the beam is tested against bodies
                    // of the other alignment in that rule; a rule with the beam's alignment on
                    // both sides tests that same alignment.
                    if ((int)beam.Alignment == hitsWiths[j].Hits1)
                        BeamCheck(handler, beam, inside[hitsWiths[j].Hits2], ref hitted, ref hit);
                    else if ((int)beam.Alignment == hitsWiths[j].Hits2)
                        BeamCheck(handler, beam, inside[hitsWiths[j].Hits1], ref hitted, ref hit);
                }
                // No handler call when nothing was hit.
                if (hitted != null)
                    handler.BeamHit(beam, hitted, hit);
            }
        }
        /// <summary>
        /// Checks if a beam has hitted any of the given objects and keeps the closest hit found so far
        /// </summary>
        /// <param name="objects">The objects that it checks against</param>
        public void BeamCheck(ICollisionHandler handler, CollisionBeam beam, List<int> objects, ref ICollAligned hitted, ref Vector3 hit)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                // A beam never hits the body whose Id is its owner.
                if (allObjects[objects[i]].Id != beam.Owner)
                {
                    int nSkinParts = allObjects[objects[i]].CollisionBody.CollisionSkin.SkinParts.Count;
                    for (int j = 0; j < nSkinParts; ++j)
                    {
                        ICollSkinPart skinPart = allObjects[objects[i]].CollisionBody.CollisionSkin.SkinParts[j];
                        List<Vector3> points = null;
                        if (skinPart is Sphere)
                        {
                            Sphere sp = (Sphere)(skinPart as Sphere).TransformedCollSkinPart;
                            if (sp == null)
                                continue;
                            // The sphere is widened by the beam's half width, turning the thick
                            // beam into a line test; the squared radius is passed in precomputed.
                            float R2 = (sp.Radius + beam.HalfWidth) * (sp.Radius + beam.HalfWidth);

                            points = NMath.LineSphereIntersection(beam.Position, beam.EndPoint, sp.Center, sp.Radius + beam.HalfWidth, R2);

                        }
                        else if (skinPart is YawAlignedCuboid)
                        {
                            CuboidCollision.CuboidLineCollision((YawAlignedCuboid)skinPart.TransformedCollSkinPart, beam.Position, beam.EndPoint, beam.HalfWidth, out points);
                        }
                        else if (skinPart is Cylinder)
                        {
                            Cylinder cy = (Cylinder)(skinPart as Cylinder).TransformedCollSkinPart;
                            if (cy == null)
                                continue;

                            // Unlike the sphere and cuboid tests, no beam half width is added
                            // here.
                            points = NMath.LineCylinderIntersection(beam.Position, beam.EndPoint, cy.Center, cy.RSquared, cy.Height);
                        }
                        // Skin parts of other types leave points null and are skipped.
                        if (points != null && points.Count > 0)
                        {
                            Vector3 point = NMath.SelectClosest(beam.Position, points);
                            // Replaces the kept hit only when this point is strictly nearer the
                            // beam start, so on equal distance the body found first stays.
                            if (hitted == null 
                                || Vector3.DistanceSquared(beam.Position, hit) > Vector3.DistanceSquared(beam.Position, point))
                            {
                                hitted = allObjects[objects[i]];
                                hit = point;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Updates which objects are inside and outside the box</summary>
        ///<param name="boxCenter">The center of the box</param>
        ///<param name="boxWalls">The walls that the object block beams (and the edges of the box</param>

        public void UpdateInsides(Vector3 boxCenter, List<Wall> boxWalls)
        {
            //object safety 
            int i = allObjects.Count;
            // Iterating backwards keeps the indices of not yet visited entries valid while
            // removing.
            for (int j = i - 1; j >= 0; --j)
            {
                if (allObjects[j].HasExpired)
                    allObjects.RemoveAt(j);
            }

            //actual algorithm
            for (int j = 0; j < inside.Length; ++j)
            {
                // Lists are rebuilt from scratch because the removal above may have shifted
                // allObjects indices.
                inside[j].Clear();
            }
            // Wall side signs below are taken against the origin, whatever center was passed in.
            boxCenter = Vector3.Zero; //just for safety
            for (int w = 0; w < boxWalls.Count; ++w)
            {
                // With differing Z, a = 1 and b, c are chosen so both wall points satisfy x + b*z
                // + c = 0; with equal Z the line is z = p[1].Z, e.g. a wall from (0,0,5) to
                // (10,0,5) gives a = 0, b = 1, c = -5.
                if (boxWalls[w].p[0].Z != boxWalls[w].p[1].Z)
                {
                    a[w] = 1;
                    b[w] = (boxWalls[w].p[1].X - boxWalls[w].p[0].X) / (boxWalls[w].p[0].Z - boxWalls[w].p[1].Z);
                    c[w] = -b[w] * boxWalls[w].p[1].Z - boxWalls[w].p[1].X;
                }
                else
                {
                    a[w] = 0;
                    b[w] = 1;
                    c[w] = -boxWalls[w].p[1].Z;
                }
                // For that example wall the origin gives -5, so dPositive is false and dSign is
                // -1.
                dPositive[w] = (a[w] * boxCenter.X + b[w] * boxCenter.Z + c[w]) > 0;
                if (dPositive[w])
                {
                    dSign[w] = 1;

                }
                else
                {
                    dSign[w] = -1;
                }
                divisionconstant[w] = 1 / (float)Math.Sqrt(a[w] * a[w] + b[w] * b[w]);
            }
            for (int o = 0; o < allObjects.Count; ++o)
            {
                // Only the X and Z of the plane-aligned position take part in the wall tests.
                Vector3 cp = Coordinates.AlignToPlane(allObjects[o].CollisionBody.Position);
                bool isInside = true;
                for (int w = 0; w < boxWalls.Count; ++w)
                {
                    // A body is outside once it lies more than its radius past any wall on the
                    // side away from the center. With the z = 5 wall and radius 1, a body at z =
                    // 5.5 has distance 0.5, not above 1, and stays inside; at z = 7 the distance 2
                    // exceeds 1 and it is outside.
                    if (((a[w] * cp.X + b[w] * cp.Z + c[w]) * divisionconstant[w] > -dSign[w] * allObjects[o].CollisionBody.Radius) != dPositive[w])
                    {
                        isInside = false;
                        allObjects[o].InsideBox = false;
                        break;
                    }
                }
                if (isInside)
                {
                    allObjects[o].InsideBox = true;
                    // Bodies with CollisionType None are marked inside but kept out of all index
                    // lists, so they skip collision and beam tests.
                    if (allObjects[o].CollisionBody.CollisionType != CollisionTypes.None)
                        inside[(int)allObjects[o].Alignment].Add(o);
                }
            }
        }
    }
}
