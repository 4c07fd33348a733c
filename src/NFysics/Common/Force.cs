/*
 * Describes a push that acts for a limited time or, with a negative expiration, indefinitely, and
 * adds it to a velocity each step.
 */
using Microsoft.Xna.Framework;

namespace NFysics.Common
{
	public struct Force
	{
		public Vector3      ForceVector;
		public double       Expiration;
		public bool         MassAffects;
		public string       ForceName;
		public ForceStackType Stacking;

		public Force (Vector3 forceVector, float expiration, bool massAffects, string forceName, ForceStackType stacking )
		{
			ForceVector     = forceVector;
			Expiration      = expiration;
			MassAffects     = massAffects;
			ForceName       = forceName;
			Stacking        = stacking;
		}

		/// <summary>
		/// The longer vector and the later expiration win independently, so a negative, endless
		/// expiration loses to any positive one.
		/// </summary>
		static public void MergeForce(ref Force f1, Force f2)
		{
			if (f1.ForceVector.LengthSquared() < f2.ForceVector.LengthSquared())
				f1.ForceVector = f2.ForceVector;
			if (f1.Expiration < f2.Expiration)
				f1.Expiration = f2.Expiration;
		}
		
		/// <summary>
		/// Clips the step at expiry: Expiration 0.05 with fTime 0.1 drops to -0.05, so only 0.05 is
		/// applied and true reports it spent.
		/// </summary>
		public static bool Apply(ref Force force,float fTime,ref Vector3 speedVector,float mass)
		{
			bool bWasInfinite = force.Expiration < 0;
			float appliedTime = fTime;
			if (  force.Expiration > 0 )
				force.Expiration -= fTime;
			if (force.Expiration < 0 && !bWasInfinite)
				appliedTime += (float)force.Expiration;
			if (force.MassAffects)
			    speedVector +=(force.ForceVector * appliedTime)/mass;
			else
			    speedVector +=force.ForceVector *appliedTime;

			if ( force.Expiration <= 0 && !bWasInfinite )
				return true;
			return false;
		}
		
		public static float GravityAccel = 200f;
		
		/// <summary>
		/// Endless and not divided by mass, so it acts as a constant downward acceleration.
		/// </summary>
		public static Force Gravity()
		{
			return new Force( new Vector3(0, -Force.GravityAccel, 0), -1, false, "gravity", ForceStackType.Replace );
		}
	}
}
