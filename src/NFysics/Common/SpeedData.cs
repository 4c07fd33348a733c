using Microsoft.Xna.Framework;

namespace NFysics.Common
{
	public class SpeedData
	{
		/// <summary>
		/// MaxSpeed
		/// </summary>
		public float MaxSpeed { get; set; }
		/// <summary>
		/// Acceleration
		/// </summary>
		public float Accel { get; set; }
		/// <summary>
		/// Deceleration
		/// </summary>
		public float Decel { get; set; }
		/// <summary>
		/// MaxRotationSpeed
		/// </summary>
		public float MaxRotationSpeed { get; set; }
		/// <summary>
		/// Rotation Acceleration
		/// </summary>
		public float RotationAccel { get; set; }
		/// <summary>
		/// Rotation Deceleration
		/// </summary>
		public float RotationDecel { get; set; }

		public SpeedData()
		{
			SetData(0, 0, 0, 0);
		}

		/// <summary>
		/// Speed of a bullet: accel and decel 1000 and rotation speed 1, as the other bullet speeds use.
		/// </summary>
		public SpeedData(float maxSpeed)
		{
			SetData(maxSpeed, 1000, 1000, 1);
		}

		public SpeedData(float maxSpeed, float accel, float decel, float maxRotationSpeed)
		{
			SetData(maxSpeed, accel, decel, maxRotationSpeed);
		}

		public SpeedData(float maxSpeed, float accelDecel, float maxRotationSpeed)
		{
			SetData(maxSpeed, accelDecel, accelDecel, maxRotationSpeed);
		}

		private void SetData(float maxSpeed, float accel, float decel, float maxRotationSpeed)
		{
			MaxSpeed = maxSpeed;
			Accel = accel;
			Decel = decel;
			MaxRotationSpeed = maxRotationSpeed;
			RotationAccel = 10;
			RotationDecel = 10;
		}

		public SpeedData(float maxSpeed, float accel, float decel, float maxRotationSpeed, float rotationAccel, float rotationDecel)
		{
			MaxSpeed = maxSpeed;
			Accel = accel;
			Decel = decel;
			MaxRotationSpeed = maxRotationSpeed;
			RotationAccel = rotationAccel;
			RotationDecel = rotationDecel;
		}
	}
}
