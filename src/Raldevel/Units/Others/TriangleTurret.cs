/*
 * Defines a turret whose pattern weapon reads the triangle turret pattern file at a level picked
 * by difficulty, firing triangle bullets and their shards. The constructor replaces the sounds
 * with one attack sound from the weapon. It then sets the body's tangent position and facing from
 * the given yaw angle before the first update.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;
using DordeRel.Audio;


namespace Raldevel.Units.Others
{
	public class TriangleTurret : BaseTurret
	{
		const string patternFileName = "triangleturretpattern";

		#region Internal private fields and properties

		/// <summary>
		/// Bullets leave 60 units along negative Z from the turret origin.
		/// </summary>
		Vector3 mountPosition = new Vector3(0, 0f, -60);
		string gunSound = "laser";

		#endregion Internal private fields and properties

		#region Constructor

		public TriangleTurret(ZModel model, int difficulty, ContentManager content, EnemyShip owner, Vector3 position, float angle)
			: base(model, difficulty, content, owner, angle, MathHelper.ToRadians(120))
		{
			this.Sounds.Clear();
			// Depends on Difficulty.mainGun already existing when the constructor body runs.
			this.Sounds.Add(new SoundConnector(SoundOccurence.Attack, this.Difficulty.mainGun.Sound, false, gunVolume));

			this.CollisionBody.TangentPosition = position;
			this.CollisionBody.Direction = NMath.NormalVectorFromYawAngle(angle);
			this.CollisionBody.InstantTurn();
		}

		public override CollisionSkin CreateCollisionSkin()
		{
			// Hit sphere of radius 35, larger than the wall turret's 25 and the turret ship
			// turret's 20.
			return new CollisionSkin(new Sphere(Vector3.Zero, 35f)); ;
		}

		#endregion Constructor

		#region Different difficulty

		protected override DifficultyProperty Easy(ContentManager content)
		{
			// The four difficulties differ only in the pattern level read from the file, 1 to 4.
			// The turret itself is passed as the weapon's owner.
			return new DifficultyProperty(999999,
										  new PatternWeapon(content, this.gunSound, this,
											  BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
											  CreateBulletData())
										      {
										          MountPosition = this.mountPosition
										      });
		}

		protected override DifficultyProperty Normal(ContentManager content)
		{
			return new DifficultyProperty(999999,
										  new PatternWeapon(content, this.gunSound, this,
											  BulletPatternFactory.ReadPatterns(content, 2, patternFileName), 
											  CreateBulletData())
										      {
										          MountPosition = this.mountPosition
										      });
		}

		protected override DifficultyProperty Hard(ContentManager content)
		{
			return new DifficultyProperty(999999,
										  new PatternWeapon(content, this.gunSound, this,
											  BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
											  CreateBulletData())
										      {
										          MountPosition = this.mountPosition
										      });
		}

		protected override DifficultyProperty Insane(ContentManager content)
		{
			return new DifficultyProperty(999999,
										  new PatternWeapon(content, this.gunSound, this,
											  BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
											  CreateBulletData())
										      {
										          MountPosition = this.mountPosition
										      });
		}

		#endregion Different difficulty

		#region Misc

		/// <summary>
		/// Two bullet data entries, triangle first and then shard. PatternWeapon receives them as a
		/// list alongside the patterns.
		/// </summary>
		protected static List<BulletData> CreateBulletData()
		{
			return new List<BulletData>() {
					BulletFactory.CreateData(BulletTypeEnum.EvilTriangle),
					BulletFactory.CreateData(BulletTypeEnum.EvilTriangleShard)	};
		}

		#endregion Misc

	}
}
