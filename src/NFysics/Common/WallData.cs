namespace NFysics.Common
{
	/// <summary>
	/// One hitbox row of a boss (boss01hitboxes, boss02hitboxes): a cuboid from P1 to P2, both relative to
	/// Center, with a height and a width.
	/// </summary>
	public class WallData
	{
		/// <summary>First end point.</summary>
		public float P1X, P1Y, P1Z;
		/// <summary>Second end point.</summary>
		public float P2X, P2Y, P2Z;
		/// <summary>Offset added to both end points.</summary>
		public float CenterX, CenterY, CenterZ;
		/// <summary>Height of the cuboid.</summary>
		public float Height;
		/// <summary>Width of the cuboid.</summary>
		public float Width;
	}
}
