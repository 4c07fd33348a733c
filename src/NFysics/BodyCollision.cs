using System;
using Microsoft.Xna.Framework;
using NFysics.Bodies;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Common;

namespace NFysics
{
    /// <summary>
    /// Contains functions that handle interactions between bodies.
    /// </summary>
    /// <threadsafety>
    /// All methods be either static or thread-safe and reentrant, as the methods
    /// may be called by collision checks running on multiple threads
    /// </threadsafety>
    public static class BodyCollision
    {
        // PHASE 4: COLLISION RESPONSE

        /// <summary>Checks if two collision bodies have intersecting skin parts</summary>
        /// <param name="coll1">First collision body</param>
        /// <param name="coll2">Second collision body</param>
        /// <param name="handler">Collision handler to notify of collisions</param>
        public static void CheckCollision(ICollBody coll1, ICollBody coll2, ICollisionHandler handler, ZGameTime zTime, CoordinateSystem coordinates)
        {
            // Every skin part of the first body is tested against every part of the second. Both
            // bodies refresh from their plane prediction after each intersecting pair, so two
            // overlapping pairs cause two refreshes.
            for( int i = 0; i < coll1.CollisionBody.CollisionSkin.SkinParts.Count; ++i )
            {
                for( int j = 0; j < coll2.CollisionBody.CollisionSkin.SkinParts.Count; ++j )
                {
                    if( CheckCollision(coll1, coll2, coll1.CollisionBody.CollisionSkin.SkinParts[ i ], coll2.CollisionBody.CollisionSkin.SkinParts[ j ], handler, zTime, coordinates) )
                    {
                        coll1.CollisionBody.UpdateFromPlanePredict(coordinates);
                        coll2.CollisionBody.UpdateFromPlanePredict(coordinates);
                    }
                }
            }
        }

        /// <summary>Useful speed eficient method that assumes there are only 2 large skin parts</summary>
        public static void SpeedTested(ICollBody coll1, ICollBody coll2, Sphere collSkinPart, Sphere collSkinPart2, ICollisionHandler handler, ZGameTime zTime, CoordinateSystem coordinates)
        {
            // No overlap test happens here, so the caller must already have found the spheres
            // intersecting. Both bodies are refreshed even when the rigid check in the handler
            // skips the push.
            HandleSphereSphereCollision(coll1, coll2, collSkinPart, collSkinPart2, handler, zTime, coordinates);
            coll1.CollisionBody.UpdateFromPlanePredict(coordinates);
            coll2.CollisionBody.UpdateFromPlanePredict(coordinates);
        }

        /// <summary>Check if two collision skin parts intersect</summary>
        /// <returns>True if the skin parts intersect, otherwise false</returns>
        private static bool CheckCollision( ICollBody coll1, ICollBody coll2, ICollSkinPart collSkinPart, ICollSkinPart collSkinPart2, ICollisionHandler handler, ZGameTime zTime, CoordinateSystem coordinates)
        {
            // The dispatch key is the first part's Type plus ten times the second's, so Type
            // values must stay below 10. With sphere 0, cylinder 1 and cuboid 2, as the casts
            // assume, a cuboid first and a sphere second give 2, and the reverse gives 20. Mixed
            // cases pass the bodies swapped along with the parts, so each push lands on the body
            // that owns the part. Any other key, such as two cylinders (11) or a Type 3 part,
            // counts as no collision.
            switch (collSkinPart.Type + collSkinPart2.Type * 10)
            {
                //spheresphere
                case 0:
                    // Only this case tests and handles in separate steps. The other cases return
                    // the result of a combined test-and-handle call.
                    if (CheckSphereSphereCollision((Sphere)collSkinPart.TransformedCollSkinPart, (Sphere)collSkinPart2.TransformedCollSkinPart))
                    {
                        HandleSphereSphereCollision(coll1, coll2, (Sphere)collSkinPart.TransformedCollSkinPart, (Sphere)collSkinPart2.TransformedCollSkinPart, handler, zTime, coordinates);
                        return true;
                    }
                    break;
                //cylinder sphere
                case 1:
                    return ManageCylinderSphereCollision(coll1, coll2, (Cylinder)collSkinPart.TransformedCollSkinPart, (Sphere) collSkinPart2.TransformedCollSkinPart, handler, zTime, coordinates);    
                //sphere cylinder
                case 10: 
                    return ManageCylinderSphereCollision(coll2, coll1, (Cylinder)collSkinPart2.TransformedCollSkinPart, (Sphere) collSkinPart.TransformedCollSkinPart, handler, zTime, coordinates);
                    //cuboid sphere
                case 2:
                    return CuboidCollision.ManageCuboidSphereCollision(coll1, coll2, (YawAlignedCuboid)collSkinPart.TransformedCollSkinPart, (Sphere)collSkinPart2.TransformedCollSkinPart, handler, zTime, coordinates);
                
                // sphere cuboid
                case 20:
                    return CuboidCollision.ManageCuboidSphereCollision(coll2, coll1, (YawAlignedCuboid)collSkinPart2.TransformedCollSkinPart, (Sphere)collSkinPart.TransformedCollSkinPart, handler, zTime, coordinates);
                //cuboid cuboid
                case 22:
                    return CuboidCollision.ManageCuboidCuboidCollision(coll2, coll1, (YawAlignedCuboid)collSkinPart2.TransformedCollSkinPart, (YawAlignedCuboid)collSkinPart.TransformedCollSkinPart, handler, zTime, coordinates);
            }
            return false;
        }

        /// <summary>
        /// The push only runs when both bodies are YAlignedRigid, but the handler hears of every
        /// intersection. It gets the contact point from the test rather than a weighted position,
        /// and it is used here without a null check.
        /// </summary>
        private static bool ManageCylinderSphereCollision(ICollBody coll1, ICollBody coll2, Cylinder transformedCylinder, Sphere transformedSphere, ICollisionHandler handler, ZGameTime zTime, CoordinateSystem coordinates)
        {
            bool verticalOnly;
            Vector3 collisionPoint;
            if (CheckCylinderSphereCollision(transformedCylinder, transformedSphere, out verticalOnly, out collisionPoint))
            {
                if (((coll1.CollisionBody.CollisionType & CollisionTypes.YAlignedRigid) == CollisionTypes.YAlignedRigid)
                    && ((coll2.CollisionBody.CollisionType & CollisionTypes.YAlignedRigid) == CollisionTypes.YAlignedRigid))
                {
                    HandleCylinderSphereCollision(coll1, coll2, transformedCylinder, transformedSphere, handler, zTime, coordinates, verticalOnly);
                }
                handler.CollisionDetected(coll1, coll2, collisionPoint, zTime);
                return true;
            }

            return false;
        }

        /// <summary>Check if a cylinder intersects with a sphere</summary>
        /// <param name="transformedCylinder">Transformed cylinder collision skin part to check</param>
        /// <param name="transformedSphere">Transformed sphere collision skin part to check</param>
        /// <returns>True if the two skin parts intersect, otherwise false</returns>
        private static bool CheckCylinderSphereCollision(Cylinder transformedCylinder, Sphere transformedSphere, out bool verticalOnly, out Vector3 collisionPoint)
        {
            // Both out values are assigned up front because every path must set them, including
            // the no-hit return.
            verticalOnly = false;
            //vector from the center of the sphere to the center of the cylinder
            collisionPoint = transformedSphere.Center - transformedCylinder.Center;
            //length squared of that vector
            float lenSquared = NFysics.Common.NMath.FlatLenghtSquared(collisionPoint);
            //sum of radius of both spheres
            float radius = transformedCylinder.Radius + transformedSphere.Radius;
            //compare the sum squared with the distance between centers squared
            if (lenSquared < radius * radius)
            {
                // A sphere whose flat offset lies well inside the cylinder radius is treated as
                // touching a top or bottom face. Example: cylinder radius 2 and sphere radius 1
                // give a bound of 4 * 0.9 - 1 = 2.6, so flat offsets under about 1.61 count as
                // vertical-only.
                if (lenSquared < transformedCylinder.RSquared * 0.9f - transformedSphere.RSquared)
                {
                    verticalOnly = true;
                    collisionPoint.Y = ZMath.KeepInsideBounds(collisionPoint.Y, -transformedCylinder.Height / 2, transformedCylinder.Height / 2);
                }
                else
                {
                    // Normalize uses the full 3D length, so the offset is scaled to the flat
                    // distance before Y is clamped to the cylinder's half height.
                    collisionPoint.Normalize();
                    collisionPoint *= (float)Math.Sqrt(lenSquared);
                    collisionPoint.Y = ZMath.KeepInsideBounds(collisionPoint.Y, -transformedCylinder.Height / 2, transformedCylinder.Height / 2);
                }
                collisionPoint += transformedCylinder.Center;
                // The flat test above is only a prefilter. A hit needs the clamped point on the
                // cylinder to lie inside the sphere, so a sphere beside the cylinder but above its
                // top misses here.
                if (Vector3.DistanceSquared(collisionPoint, transformedSphere.Center) < transformedSphere.RSquared)
                {
                    return true;
                }
            }
            // if the check above fails, they do not intersect
            return false;
        }

        /// <summary>Check if a sphere intersects another sphere</summary>
        /// <param name="collSkinPart">Skin part to test</param>
        /// <param name="collSkinPart2">Second skin part to test</param>
        /// <returns>True if the two skin parts intersect, otherwise false</returns>
        private static bool CheckSphereSphereCollision(Sphere collSkinPart, Sphere collSkinPart2)
        {
            // Squared distances avoid a square root. The comparison is strict, so spheres that
            // exactly touch do not collide.
            float radius = collSkinPart.Radius + collSkinPart2.Radius;
            //compare the sum squared with the distance between centers squared
            return Vector3.DistanceSquared(collSkinPart.Center, collSkinPart2.Center) < (radius * radius);
        }

        /// <summary>Handles a collision between a cylinder and a sphere</summary>
        /// <param name="cb">First collision body</param>
        /// <param name="cc">Second collision body</param>
        /// <param name="collSkinPart">Transformed skin cylinder of the first collision body</param>
        /// <param name="collSkinPart2">Transformed skin sphere of the second collision body</param>
        
        public static void HandleCylinderSphereCollision(ICollBody cb, ICollBody cc, Cylinder collSkinPart, Sphere collSkinPart2, ICollisionHandler handler, ZGameTime zTime, CoordinateSystem coordinates, bool verticalOnly)
        {
            // Nothing is moved unless both bodies are YAlignedRigid.
            if ( ((cb.CollisionBody.CollisionType & CollisionTypes.YAlignedRigid) == CollisionTypes.YAlignedRigid)
                && ((cc.CollisionBody.CollisionType & CollisionTypes.YAlignedRigid) == CollisionTypes.YAlignedRigid) )
            {
                if (verticalOnly)
                {
                    float dY = collSkinPart2.Center.Y - collSkinPart.Center.Y;
                    float absdY = Math.Abs(dY);
                    // A vertical offset near zero would divide by absdY below, so the horizontal
                    // push is used instead.
                    if (absdY < 0.0001f)
                    {
                        CylinderRadiusKick(cb, cc, collSkinPart, collSkinPart2);
                        return;
                    }
                    // Each body takes the other's share of the total mass, so the lighter one
                    // moves more. Masses 1 and 3 give the first body 0.75 of the correction and
                    // the second 0.25.
                    float cbFac = (float)cc.CollisionBody.Mass / (cb.CollisionBody.Mass + cc.CollisionBody.Mass);
                    // dY / absdY supplies only the sign, and the rest is the vertical overlap.
                    // Example: height 2, sphere radius 1 and dY 1.5 give 1.5 - 1 - 1 = -0.5, so
                    // with equal masses the cylinder drops 0.25 and the sphere rises 0.25.
                    cb.CollisionBody.PredictOnWorld.Y += cbFac * dY * (absdY - collSkinPart.Height / 2 - (collSkinPart2.Radius)) / absdY;
                    cc.CollisionBody.PredictOnWorld.Y += (1 - cbFac) * (-dY) * (absdY - collSkinPart.Height / 2 - (collSkinPart2.Radius)) / absdY;
                }
                else
                {
                    CylinderRadiusKick(cb, cc, collSkinPart, collSkinPart2);
                }
            }
        }

        private static void CylinderRadiusKick(ICollBody cb, ICollBody cc, Cylinder collSkinPart, Sphere collSkinPart2)
        {
            Vector3 dist = collSkinPart2.Center - collSkinPart.Center;
            // Coincident centers get an arbitrary horizontal direction. A purely vertical offset
            // longer than the threshold still has zero flat length once Y is cleared, and the NaN
            // checks below catch that division.
            if (dist.LengthSquared() < 0.001f)
                dist = Vector3.UnitZ; //so we do not have divisions by 0
            
            dist.Y = 0;
            float planeDist = dist.Length();
            // The 1.1 factor pushes 10% past the overlap. With equal masses each body takes 0.55
            // of it, which leaves a small gap instead of exact contact.
            float cbFac = 1.1f * (float)cc.CollisionBody.Mass / (cb.CollisionBody.Mass + cc.CollisionBody.Mass);
            cb.CollisionBody.PredictOnWorld += cbFac * dist * (planeDist - collSkinPart.Radius - collSkinPart2.Radius) / planeDist;
            cc.CollisionBody.PredictOnWorld += -(1.1f - cbFac) * dist * (planeDist - collSkinPart2.Radius - collSkinPart.Radius) / planeDist;
            // A NaN from a zero flat length fills every component, so testing X is enough. The
            // reset discards the body's whole pending prediction, not just this push.
            if (float.IsNaN(cb.CollisionBody.PredictOnWorld.X))
                cb.CollisionBody.PredictOnWorld = Vector3.Zero;
            if (float.IsNaN(cc.CollisionBody.PredictOnWorld.X))
                cc.CollisionBody.PredictOnWorld = Vector3.Zero;
        }

        /// <summary>Handles a collision between two spheres</summary>
        /// <param name="cb">First collision body</param>
        /// <param name="cc">Second collision body</param>
        /// <param name="collSkinPart">Transformed skin sphere of the first collision body</param>
        /// <param name="collSkinPart2">Transformed skin sphere of the second collision body</param>
        public static void HandleSphereSphereCollision(ICollBody cb, ICollBody cc, Sphere collSkinPart, Sphere collSkinPart2, ICollisionHandler handler, ZGameTime zTime, CoordinateSystem coordinates)
        {
            if ( ((cb.CollisionBody.CollisionType & CollisionTypes.YAlignedRigid) == CollisionTypes.YAlignedRigid)
                && ((cc.CollisionBody.CollisionType & CollisionTypes.YAlignedRigid) == CollisionTypes.YAlignedRigid) )
            {
                bool predicted = false;
                Vector3 distance = (collSkinPart2.Center - collSkinPart.Center);
                // Coincident centers give no direction, so one is taken from the centers with the
                // predicted moves removed. UnitZ is the last resort.
                if (distance.LengthSquared() < 0.001f)
                {
                    distance = (collSkinPart2.Center - cb.CollisionBody.PredictOnWorld) - (collSkinPart.Center - cc.CollisionBody.PredictOnWorld);
                    predicted = true;
                    if (distance.LengthSquared() < 0.001f)
                        distance = Vector3.UnitZ; //so we do not have divisions by 0
                }
                
                float distanceLength = distance.Length();
                float cbFac = (float)cc.CollisionBody.Mass / (cb.CollisionBody.Mass + cc.CollisionBody.Mass);
                // 0/0 happens only when both masses are zero. If just one mass is zero, the
                // massless body takes the whole push.
                if (float.IsNaN(cbFac))
                    cbFac = 0.5f; //two bodies without mass share the push
                
                if (predicted)
                {
                    // Here the scale is positive. With the UnitZ fallback (length 1) and radii 1
                    // and 1, the bodies are spread by (1 + 1) / 1 = 2 units in total, split by
                    // mass.
                    cb.CollisionBody.PredictOnWorld += cbFac * distance * (distanceLength + (collSkinPart2.Radius + collSkinPart.Radius) * 0.5f) / distanceLength;
                    cc.CollisionBody.PredictOnWorld += (1 - cbFac) * (-distance) * (distanceLength + (collSkinPart.Radius + collSkinPart2.Radius) * 0.5f) / distanceLength;
                }
                else
                {
                    // The scale is the negative overlap, so the bodies move apart. Radii 1 and 1
                    // with centers 1.5 apart overlap by 0.5, and equal masses move each body 0.25.
                    cb.CollisionBody.PredictOnWorld += cbFac * distance * (distanceLength - collSkinPart.Radius - collSkinPart2.Radius) / distanceLength;
                    cc.CollisionBody.PredictOnWorld += (1 - cbFac) * (-distance) * (distanceLength - collSkinPart2.Radius - collSkinPart.Radius) / distanceLength;
                }
                if (float.IsNaN(cc.CollisionBody.PredictOnWorld.X))
                    cc.CollisionBody.PredictOnWorld = Vector3.Zero;
            }
            // Reporting happens whether or not the pair was pushed.
            ReportToHandler(cb, cc, handler, zTime, coordinates);
        }


        private static void ReportToHandler(ICollBody cb, ICollBody cc, ICollisionHandler handler, ZGameTime zTime, CoordinateSystem coordinates)
        {
            if (handler != null)
            {
                // Weighting each body by the other's radius puts the point where the surfaces
                // meet. Radii 1 and 3 with centers 4 apart give weights 0.75 and 0.25, one unit
                // from the first center. Positions include half of each pending prediction, and
                // two zero radii give NaN.
                float cbRFactor = cc.CollisionBody.Radius / (cb.CollisionBody.Radius + cc.CollisionBody.Radius);
                Vector3 handlerPosition = cbRFactor * (cb.CollisionBody.Position + cb.CollisionBody.PredictOnWorld / 2)
                                + (1 - cbRFactor) * (cc.CollisionBody.Position + cc.CollisionBody.PredictOnWorld / 2);
                handler.CollisionDetected(cb, cc, handlerPosition, zTime);
            }
        }

    }
}
