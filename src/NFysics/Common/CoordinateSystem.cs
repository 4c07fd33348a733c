/*
 * Keeps a local frame, a center point plus an orientation, and converts vectors and matrices
 * between world space and that frame. Each Update overload stores a new center and rotation,
 * re-derives the basis vectors, the inverse matrix, the quaternions and the yaw, and sets Changed.
 * The Align and Revert methods move points by subtracting or adding Center, while the Rotate
 * methods only turn directions.
 */
using System;
using Microsoft.Xna.Framework;

namespace NFysics.Common
{
	
	public class CoordinateSystem
	{
		/// <summary>
		/// Yaw reported instead of a computed one whenever Up is nearly horizontal; it is shared by
		/// every instance.
		/// </summary>
		public static float WallAngle = 0;
		
		public Vector3 Center = Vector3.Zero;
		public Vector3 Up = Vector3.Up;
		public Vector3 Forward = Vector3.Forward;
		public Vector3 Left = Vector3.Left;
		
		public static CoordinateSystem Identity
		{
			get { return new CoordinateSystem(); }
		}
		
		public float YawAngle { get; private set; }
		public float RollAngle { get; private set; }
		public float PitchAngle { get; private set; }
		
		public Matrix Orientation
		{
			get { return matrixToWorld; }
		}
		
		private static readonly Matrix upwards =
			Matrix.CreateFromYawPitchRoll(-MathHelper.PiOver2, 0, MathHelper.PiOver2);
		
		/// <summary>
		/// Inverse of matrixToWorld, taking world directions into the frame; the vector, quaternion
		/// and matrix Update overloads rebuild both together so they stay inverses.
		/// </summary>
		private Matrix matrixToPlane          = Matrix.Identity;
		private Matrix matrixToWorld          = Matrix.Identity;
		
		private Quaternion rotateWorld, rotatePlane;
		
		internal bool Changed = true;
		
		/// <summary>
		/// Builds a separate instance from this one's Center, Forward and Up through the vector
		/// Update, so its matrices and quaternions are recomputed rather than shared.
		/// </summary>
		public CoordinateSystem GetInstanceOfCurrent()
		{
			CoordinateSystem ret = new CoordinateSystem();
			ret.Update(this.Center, this.Forward, this.Up);
			return ret;
		}
		
		public CoordinateSystem()
		{
		}
		
		public CoordinateSystem(Vector3 center, Vector3 forward, Vector3 up)
		{
			Center = center;
			Forward = forward;
			Up = up;
			
			Update(Center, forward, up);
		}
		
		public Vector3 RotateToPlane(Vector3 vector)
		{
			return Vector3.Transform(vector, matrixToPlane);
		}
		
		/// <summary>
		/// Treats the input as a world point: subtracting Center first makes the result relative to
		/// the frame origin, and RevertToWorld undoes it by rotating back and adding Center.
		/// </summary>
		public Vector3 AlignToPlane(Vector3 vector)
		{
			vector -= Center;
			return Vector3.Transform(vector, matrixToPlane);
		}
		
		
		public Vector3 RevertToWorld(Vector3 vector)
		{
			return Vector3.Transform(vector, matrixToWorld) + Center;
		}
		
		public void AlignToPlane(ref Vector3 vector, out Vector3 outVector)
		{
			outVector = vector - Center;
			Vector3.Transform(ref outVector, ref matrixToPlane, out outVector);
		}
		
		public void RevertToWorld(ref Vector3 vector,out Vector3 outVector)
		{
			Vector3.Transform(ref vector, ref matrixToWorld, out outVector);
			outVector = outVector + Center;
		}
		
		public void RotateToPlane(ref Vector3 vector, out Vector3 outVector)
		{
			Vector3.Transform(ref vector, ref matrixToPlane,out outVector);
		}
		
		public Vector3 RotateToWorld(Vector3 vector)
		{
			Vector3 outVector;
			Vector3.Transform(ref vector, ref matrixToWorld, out outVector);
			return outVector;
		}
		
		public void RotateToWorld(ref Vector3 vector, out Vector3 outVector)
		{
			Vector3.Transform(ref vector, ref matrixToWorld, out outVector);
		}

		/// <summary>
		/// Composes a matrix with the frame rotation rebuilt from rotatePlane; with XNA's
		/// row-vector order the input transform applies first, and unlike the vector RevertToWorld,
		/// Center is not added.
		/// </summary>
		public void RevertToWorld(ref Matrix matrix, out Matrix outMatrix)
		{
            Matrix.CreateFromQuaternion(ref rotatePlane, out outMatrix);
			Matrix.Multiply(ref matrix, ref outMatrix, out outMatrix);
		}
		
		public Matrix RevertToWorld(Matrix matrix)
		{
			Matrix outMatrix;
			Matrix.CreateFromQuaternion(ref rotatePlane, out outMatrix);
			Matrix.Multiply(ref matrix, ref outMatrix, out outMatrix);

			return outMatrix;
		}
		
		/// <summary>
		/// Uses the given matrix as the rotation without normalizing it, so the inverse and
		/// quaternions only describe a pure rotation when the input is one.
		/// </summary>
		public void Update(Vector3 center, ref Matrix rotationMatrix)
		{
			Changed = true;
			Center = center;
			matrixToWorld = rotationMatrix;
			Forward = matrixToWorld.Forward;
			Up = matrixToWorld.Up;
			Left = -Vector3.Cross(Forward, Up);
			
			Matrix.Invert(ref matrixToWorld, out matrixToPlane);
			Quaternion.CreateFromRotationMatrix(ref matrixToPlane, out rotateWorld);
			
			Quaternion.CreateFromRotationMatrix(ref matrixToWorld, out rotatePlane);
			
			CalculateAngles();
		}
		
		public void Update(Vector3 center, Matrix rotationMatrix)
		{
			Changed = true;
			Center = center;
			matrixToWorld = rotationMatrix;
			Forward = matrixToWorld.Forward;
			Up = matrixToWorld.Up;
			Left = -Vector3.Cross(Forward, Up);
			
			Matrix.Invert(ref matrixToWorld, out matrixToPlane);
			Quaternion.CreateFromRotationMatrix(ref matrixToPlane, out rotateWorld);
			
			Quaternion.CreateFromRotationMatrix(ref matrixToWorld, out rotatePlane);
			
			CalculateAngles();
		}
		
		/// <summary>
		/// Normalizes the axes and builds the matrix at the origin, so translation stays in Center
		/// and never enters the matrices.
		/// </summary>
		public void Update(Vector3 center, Vector3 forward, Vector3 up)
		{
			Changed = true;
			Center = center;
			
			Forward = forward;
			Up = up;
			
			Forward.Normalize();
			Up.Normalize();
			
			matrixToWorld = Matrix.CreateWorld(Vector3.Zero, Forward, Up);
			Left = Vector3.Cross(Forward, Up);
			matrixToPlane = Matrix.Invert(matrixToWorld);
			
			rotateWorld = Quaternion.CreateFromRotationMatrix(matrixToPlane);
			rotatePlane = Quaternion.CreateFromRotationMatrix(matrixToWorld);
			
			CalculateAngles();
		}
		
		/// <summary>
		/// Derives yaw from the heading of Forward in the XZ plane: atan(-Z/X) gives the angle,
		/// near-zero X fixes it to plus or minus Pi/2, and negative X adds Pi to reach the other
		/// half-turn. For Forward (0,0,-1) the branch picks Pi/2, which the final subtraction turns
		/// into yaw 0 when normalization keeps Pi/2.
		/// </summary>
		private void CalculateAngles()
		{
			float eps = 0.001f;
			if (Math.Abs(Up.Y) < eps) { YawAngle = WallAngle; return; }
				
			float angle = (float) Math.Atan(-Forward.Z / Forward.X);
			if (Math.Abs(Forward.X - 0) < eps && Forward.Z > 0)
				angle = -MathHelper.PiOver2;
			else if (Math.Abs(Forward.X - 0) < eps && Forward.Z < 0)
				angle = MathHelper.PiOver2;
			else if (Forward.X < 0)
				angle += MathHelper.Pi;
			
			NMath.NormalizeRotation(ref angle);
				
			YawAngle = angle - MathHelper.PiOver2;
		}
		
		/// <summary>
		/// Spherical interpolation: transition 0 gives lastRotation, 1 gives rotation; the result
		/// becomes rotatePlane and the matrix is built from it.
		/// </summary>
		public void Update(Vector3 center, Quaternion lastRotation, Quaternion rotation, float transition)
		{
			Changed = true;
			Center = center;

			rotatePlane = Quaternion.Slerp(lastRotation, rotation, transition);

			matrixToWorld = Matrix.CreateFromQuaternion(rotatePlane);
			Forward = matrixToWorld.Forward;
			Up = matrixToWorld.Up;
			Left = Vector3.Cross(Forward,Up);
			matrixToPlane = Matrix.Invert(matrixToWorld);
			rotateWorld = Quaternion.CreateFromRotationMatrix(matrixToPlane);
			
			CalculateAngles();
		}
		
		/// <summary>
		/// Copies the other frame's cached fields instead of recomputing them, then only re-derives
		/// the yaw.
		/// </summary>
		public void Update(CoordinateSystem coordinateSystem)
		{
			Center		= coordinateSystem.Center;
			Up			= coordinateSystem.Up;
			Forward		= coordinateSystem.Forward;
			Left		= coordinateSystem.Left;
			matrixToPlane = coordinateSystem.matrixToPlane;
			matrixToWorld = coordinateSystem.matrixToWorld;
			rotateWorld = coordinateSystem.rotateWorld;
			rotatePlane = coordinateSystem.rotatePlane;
			Changed = true;
			
			CalculateAngles();
		}
	}
}
