/*
 * Defines a mini-boss wall turret whose single pattern weapon reads the wall pattern file at a
 * level chosen by difficulty. Its bullets are set to hit only the player. The constructor index
 * splits turrets into two groups. ChangeToPattern then moves every turret to a pattern pair in
 * which the group picks the odd or the even sequence.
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


namespace Raldevel.Units.Others
{
	public class MiniBossWallTurret : BaseTurret
	{
		const string patternFileName = "minibosswallpattern";

		#region Internal private fields and properties

		Vector3 mountPosition = new Vector3(0, 0f, -15);
		/// <summary>
		/// 0 for most turrets and 1 for those built with index 0 or 3. It is added to the sequence
		/// in ChangeToPattern.
		/// </summary>
		int add;

		#endregion Internal private fields and properties

		#region Constructor

		public MiniBossWallTurret(ZModel model, int difficulty, ContentManager content, EnemyShip owner, int index)
			: base(model, difficulty, content, owner, 0f, 10f)
		{
			this.Sounds.Clear();
			this.CollisionBody.SetSpeeds(new SpeedData(0f, 0f, 0f, 2f, 1f, 2f));
			// Turrets 0 and 3 start on sequence 1; the others keep the weapon's starting sequence.
			if (index == 0 || index == 3)
			{
				(this.mainGun as PatternWeapon).Sequence = 1;
				add = 1;
			}

			this.mainGun.BulletAlignment = DordeRel.Common.Alignment.HitPlayerOnly;
		}

		public override CollisionSkin CreateCollisionSkin()
		{
			// Hit sphere of radius 25 around the turret's origin.
			return new CollisionSkin(new Sphere(Vector3.Zero, 25f)); ;
		}

		/// <summary>
		/// Maps one pattern index to two sequences, one per group. For example, ChangeToPattern(2)
		/// sets sequence 4 on turrets with add 0 and sequence 5 on turrets 0 and 3. The cast holds
		/// because every difficulty method builds a PatternWeapon.
		/// </summary>
		public void ChangeToPattern(int index)
		{
			(this.mainGun as PatternWeapon).Sequence = index * 2 + add;
		}

		#endregion Constructor

		#region Different difficulty

		protected override DifficultyProperty Easy(ContentManager content)
		{
			return new DifficultyProperty(1, new PatternWeapon(
				content, "laser", this,
				BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
				CreateBulletData())
			{ MountPosition = mountPosition });
		}

		protected override DifficultyProperty Normal(ContentManager content)
		{
			return new DifficultyProperty(1, new PatternWeapon(
				content, "laser", this,
				BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
				CreateBulletData())
			{ MountPosition = mountPosition });
		}

		protected override DifficultyProperty Hard(ContentManager content)
		{
			return new DifficultyProperty(1, new PatternWeapon(
				content, "laser", this,
				BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
				CreateBulletData())
			{ MountPosition = mountPosition });
		}

		protected override DifficultyProperty Insane(ContentManager content)
		{
			return new DifficultyProperty(1, new PatternWeapon(
				content, "laser", this,
				BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
				CreateBulletData())
			{ MountPosition = mountPosition });
		}

		#endregion Different difficulty

		#region Misc

		protected static List<BulletData> CreateBulletData()
		{
			return new List<BulletData>() { 
					BulletFactory.CreateData(BulletTypeEnum.GreenBullet),
					BulletFactory.CreateData(BulletTypeEnum.BlueBullet)	};
		}

		#endregion Misc

	}
}
