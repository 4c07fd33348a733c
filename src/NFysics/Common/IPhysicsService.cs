using System.Collections.Generic;
using Microsoft.Xna.Framework;
using NFysics.Bodies;

namespace NFysics.Common
{
	/// <summary>
	/// The physics engine as a game service.
	/// </summary>
	public interface IPhysicsService
	{
		/// <summary>
		/// Registers an object (an ICollAligned) for movement and collisions.
		/// </summary>
		void AddBodyObject(object obj);

		/// <summary>
		/// Tests a beam against the objects its alignment hits and reports the nearest hit.
		/// </summary>
		void BeamCheck(CollisionBeam beam);

		/// <summary>
		/// Sets the center of the play area.
		/// </summary>
		void SetCenterPosition(Vector3 position);

		/// <summary>
		/// Sets the edges of the play area that decide which bodies are inside the box.
		/// </summary>
		void SetWalls(List<Wall> walls);
	}
}
