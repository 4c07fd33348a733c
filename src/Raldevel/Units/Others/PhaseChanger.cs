/*
 * Defines an invisible, weaponless enemy ship that only exists for a fixed span and then expires.
 * It gets no model, draws nothing, has an empty collision skin and a null weapon at every
 * difficulty.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;
using Microsoft.Xna.Framework.Graphics;


namespace Raldevel.Units.Others
{
	public class PhaseChanger : EnemyShip
	{
		#region Constructor

		public PhaseChanger(int difficulty, ContentManager content)
			: base(null, difficulty, content)
		{
			// null is passed to the base as the model, so the body is built here from the body
			// factory.
			this.CollisionBody = BodyFactory.CreateBody(BodyType.Simple, false);
			this.MovementSpeed = new SpeedData(0.00000001f,0f,0f,0.01f);
			this.Alignment = Alignment.None;
			this.outsideTimeAlive = 46f;
		}

		#endregion Constructor

		public override void Draw(GameTime gameTime, Camera cam)
		{
		}

		/// <summary>
		/// Does not call the base Update. It only adds zTime.F to outsideTime; once that reaches
		/// outsideTimeAlive (46), it marks itself expired and returns false from then on.
		/// </summary>
		public override bool Update(ZGameTime zTime)
		{
			this.outsideTime += zTime.F;
			
			if (outsideTime >= outsideTimeAlive)
				HasExpired = true;

			return !HasExpired;
		}

		public override CollisionSkin CreateCollisionSkin()
		{
			return new CollisionSkin();
		}

		protected override DifficultyProperty Easy(ContentManager content)
		{
			return new DifficultyProperty(1,null);
		}

		protected override DifficultyProperty Normal(ContentManager content)
		{
			return new DifficultyProperty(1, null);
		}

		protected override DifficultyProperty Hard(ContentManager content)
		{
			return new DifficultyProperty(1, null);
		}

		protected override DifficultyProperty Insane(ContentManager content)
		{
			return new DifficultyProperty(1, null);
		}

	}
}
