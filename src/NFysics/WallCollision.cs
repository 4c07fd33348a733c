/*
 * Keeps a body from passing through a wall within one frame, working in 2D on the X and Z
 * components only. The body position is taken relative to the wall center, and it and the body's
 * motion vectors are rotated by the wall's angle so that PreventColl can treat local X as the
 * wall's length. PreventColl and PullFromInside may shorten the safe vector and redirect the next
 * vector. For a Solid wall with a blocking hit, Intersects rotates them back and writes their X
 * and Z into the body, keeping each vector's Y.
 */
using System;
using Microsoft.Xna.Framework;
using NFysics.Common;
using NFysics.Collisions;

namespace NFysics
{
    public static class WallCollision
    {
        public static bool Intersects(ICollBody cb, Wall w)
        {
            Vector2 bodyPos = new Vector2(cb.CollisionBody.TangentPosition.X, cb.CollisionBody.TangentPosition.Z);
            Vector2 predictVector = new Vector2(cb.CollisionBody.PredictVector.X, cb.CollisionBody.PredictVector.Z);
            Vector2 safeVector = new Vector2(cb.CollisionBody.SafeVector.X, cb.CollisionBody.SafeVector.Z);
            Vector2 nextVector = new Vector2(cb.CollisionBody.NextVector.X, cb.CollisionBody.NextVector.Z);
            Vector2 wallPos = new Vector2(w.Center.X, w.Center.Z);
            // These if statements only exist to make sure that an object can slide throgh/over a wall within "one frame".
            // it works by trying to move objects from the "other" side of the wall if they dectect a hit...

            Vector2 wallV = new Vector2(w.p[1].X, w.p[1].Z);
            bodyPos -= wallPos;
            wallV -= wallPos;
            // Angle of the wall direction from its center to p[1]. The two negations cancel, so
            // this is -atan(y/x). Example: p[1] at (3,3) from the center gives -π/4.
            double wAngle = -Math.Atan((double)(-wallV.Y / -wallV.X));
            Matrix2x2 rtM = Matrix2x2.CreateRotation(wAngle);
            bodyPos *= rtM;
            predictVector *= rtM;
            safeVector *= rtM;
            nextVector *= rtM;

            // Returns 0 for no hit, 1 when the motion was cut at the wall, and 2 when the body is
            // inside the padded wall but not moving further in.
            int hitted = PreventColl(ref bodyPos, ref predictVector, ref safeVector, ref nextVector, w.HalfLenght, cb.CollisionBody.Radius);

            // Only a blocking hit on a Solid wall changes the body; any other hit is reported
            // without altering its vectors.
            if(hitted == 1 && w.CType == CollisionTypes.Solid) 
            {
                rtM = Matrix2x2.inverseRotationMatrix(rtM);
                safeVector *= rtM;
                cb.CollisionBody.SafeVector = SetToVector3(cb.CollisionBody.SafeVector, safeVector);

                nextVector *= rtM;
                cb.CollisionBody.NextVector = SetToVector3(cb.CollisionBody.NextVector, nextVector);
            }

            return hitted > 0;
        }

        private static int PreventColl(ref Vector2 body0, ref Vector2 bodyP, ref Vector2 bodyS, ref Vector2 bodyN,
            float halfLenght, float radius)
        {
            int hitted = 0;
            // The wall is padded by the body radius: half-width HalfLenght + radius along X, and
            // half-thickness radius along Y.
            float widthS = Math.Abs(halfLenght) + radius;
            float lenghtS = radius;

            // A body already inside the padded rectangle, using strict bounds, is handled by
            // PullFromInside instead of the crossing tests.
            if (body0.X < widthS && body0.X > -widthS && body0.Y < lenghtS && body0.Y > -lenghtS)
            {
                PullFromInside(ref body0, ref bodyP, ref bodyS, ref bodyN, 0, out hitted);
                return hitted;
            }

            Vector2 solution;
            // Each side test runs when the position and the safe vector point in opposite
            // directions along that axis. lamda is the fraction of the predicted move needed to
            // reach that side. Example: body0.X = 5, widthS = 3 and bodyP.X = -4 give a lamda of
            // 0.5.
            if (body0.X > 0 && bodyS.X < 0)
            {
                float lamda =  (body0.X - widthS) / -bodyP.X;

                solution = body0 + bodyP * lamda;

                // The crossing is accepted when it lies within this move, comes before the end of
                // the current safe vector, and falls within the padded side. The safe vector then
                // stops at the side, and the rest of the move becomes the next vector with the
                // blocked component zeroed so the body slides. Later side tests see the shortened
                // bodyS.
                if (lamda <= 1 && lamda >= 0 && bodyS.Length() > (bodyP.Length() * lamda * 1) && solution.Y <= lenghtS && solution.Y >= -lenghtS)
                {
                    bodyS = bodyP * lamda * 1;
                    bodyN = bodyP * (1 - lamda);
                    bodyN.X = 0;
                    hitted = 1;
                }
            }

            if (body0.X < 0 && bodyS.X > 0)
            {
                float lamda =  (body0.X + widthS) / -bodyP.X;

                solution = body0 + bodyP * lamda;

                if (lamda <= 1 && lamda >= 0 && bodyS.Length() > (bodyP.Length() * lamda * 1) && solution.Y <= lenghtS && solution.Y >= -lenghtS)
                {
                    bodyS = bodyP * lamda * 1;
                    bodyN = bodyP * (1 - lamda);
                    bodyN.X = 0;
                    hitted = 1;
                }
            }

            if (body0.Y > 0 && bodyS.Y < 0)
            {
                float lamda =  (body0.Y - lenghtS) / -bodyP.Y;

                solution = body0 + bodyP * lamda;

                if (lamda <= 1 && lamda >= 0 && bodyS.Length() > (bodyP.Length() * lamda * 1) && solution.X <= widthS && solution.X >= -widthS)
                {
                    bodyS = bodyP * lamda * 1;
                    bodyN = bodyP * (1 - lamda);
                    bodyN.Y = 0;
                    hitted = 1;
                }
            }

            if (body0.Y < 0 && bodyS.Y > 0)
            {
                float lamda =  (body0.Y + lenghtS) / -bodyP.Y;

                solution = body0 + bodyP * lamda;

                if (lamda <= 1 && lamda >= 0 && bodyS.Length() > (bodyP.Length() * lamda * 1) && solution.X <= widthS && solution.X >= -widthS)
                {
                    bodyS = bodyP * lamda * 1;
                    bodyN = bodyP * (1 - lamda);
                    bodyN.Y = 0;
                    hitted = 1;
                }
            }
            return hitted;
        }

        private static void PullFromInside(ref Vector2 body0, ref Vector2 bodyP, ref Vector2 bodyS, ref Vector2 bodyN, float aFix, out int hitted)
        {
            // Math.Sign gives 0 at Y = 0, so from the exact centerline any nonzero Y motion counts
            // as moving inward.
            float body0VectorDir = Math.Sign(body0.Y);
            if (Math.Sign(bodyP.Y) != body0VectorDir)
            {
                // When moving inward, the safe step is zeroed and the next vector keeps only the
                // motion along the wall. Moving away, moving parallel or a negligible Y motion
                // gives 2.
                if (Math.Abs(bodyP.Y) > 0.00000001f)
                {
                    bodyN = bodyP;
                    bodyS *= 0;
                    bodyN.Y = 0;
                    bodyS.Y = 0;
                    hitted = 1;
                }
                else
                {
                    hitted = 2;
                }
            }
            else
            {
                hitted = 2;
            }
        }

        /// <summary>
        /// Copies the 2D X and Y into the 3D X and Z, leaving v3's Y unchanged.
        /// </summary>
        private static Vector3 SetToVector3(Vector3 v3, Vector2 v2)
        {
            v3.X = v2.X;
            v3.Z = v2.Y;
            return v3;
        }
    }
}
