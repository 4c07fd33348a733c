/*
 * Straight wall segment with a height, used as a Solid collidable by default. Its endpoints are
 * stored raised by half the height, together with the midpoint and length.
 */
using Microsoft.Xna.Framework;

namespace NFysics.Common
{
	public class Wall : ICollidable
	{
		public float Height;
		public float Lenght;
		public float HalfLenght;
		private CollisionTypes cType;
		public Vector3[] p = new Vector3[2];
		public Vector3 Center;
		private Color debugcolor = new Color(new Vector4(1f, 1f, 1f, 0.5f));

		public Wall(Vector3 p0, Vector3 p1, float h)
		{
			Height = h;
			CType = CollisionTypes.Solid;
			// Height is set before Relocate because Relocate raises both points by Height / 2.
			Relocate(p0, p1);
		}

		public void Relocate(Vector3 p0, Vector3 p1)
		{
			p[0] = p0;
			// Example: p0.Y = 0 and h = 4 give p[0].Y = 2.
			p[0].Y += Height / 2f;
			p[1] = p1;
			p[1].Y += Height / 2f;
			Center.X = (p[0].X + p[1].X) / 2f;
			Center.Y = (p[0].Y + p[1].Y) / 2f;
			Center.Z = (p[0].Z + p[1].Z) / 2f;
			// Both points are raised by the same amount, so the length equals that of the given
			// segment.
			Lenght = (p[0] - p[1]).Length();
			HalfLenght = Lenght / 2f;
		}

		public Vector3 GetPos()
		{
			return Center;
		}

		public CollisionTypes CType
		{
			get { return cType; }
			set { cType = value; }
		}
	}
}
