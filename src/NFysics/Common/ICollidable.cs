using Microsoft.Xna.Framework;

namespace NFysics.Common
{
	/// <summary>
	/// A static obstacle of the play area.
	/// </summary>
	public interface ICollidable
	{
		/// <summary>
		/// Position of the obstacle.
		/// </summary>
		Vector3 GetPos();

		/// <summary>
		/// How the obstacle collides.
		/// </summary>
		CollisionTypes CType { get; set; }
	}
}
