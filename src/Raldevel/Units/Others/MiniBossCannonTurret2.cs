/*
 * Builds a mini-boss turret with two pattern weapons, a main gun and a side gun, which read the
 * same pattern file at a level chosen by difficulty. Each difficulty method creates the side gun
 * as a field, sets how long phase one lasts, and returns the main gun to the base class. Update
 * drives the side gun and counts elapsed time. Once that time passes maxtimer, it moves both guns
 * to their second-phase sequences, a single time. Shoot fires both guns together, but not while
 * the turret is killed or its warning is still showing.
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
using Microsoft.Xna.Framework.Graphics;


namespace Raldevel.Units.Others
{
	public class MiniBossCannonTurret2 : BaseTurret
	{
		const string patternFileName = "minibosscannonturret2pattern";

		#region Internal private fields and properties

		/// <summary>
		/// Z offsets where bullets leave the model. The side gun sits 40 units less far along
		/// negative Z than the main gun.
		/// </summary>
		readonly Vector3 sideMountPosition = new Vector3(0, 0f, -60);
		readonly Vector3 mountPosition = new Vector3(0, 0f, -100);

		 /// <summary>
		 /// timer adds up zTime.F in Update. maxtimer is set by whichever difficulty method ran and
		 /// ends phase one: 13.5, 12, 10.5 or 9 from Easy to Insane.
		 /// </summary>
		 float timer, maxtimer;
		 /// <summary>
		 /// Guards the phase switch so the sequence changes happen once, not on every frame after
		 /// maxtimer.
		 /// </summary>
		 bool phase2Started = false;
		 /// <summary>
		 /// Not handed to the base class, so this class updates and shoots it itself.
		 /// </summary>
		 PatternWeapon sideGun;

		#endregion Internal private fields and properties

		#region Constructor

		public MiniBossCannonTurret2(ZModel model, int difficulty, ContentManager content, EnemyShip owner)
			: base(model, difficulty, content, owner, 0f, 10f)
		{
			this.Sounds.Clear();
			model.Scale(2f);
			// sideGun is assigned only inside the difficulty methods, so one of them must have run
			// before this line. Phase one runs sequence 1 on the side gun.
			sideGun.Sequence = 1;

			this.CollisionBody.SetSpeeds(new SpeedData(0f, 0f, 0f, 2f, 1f, 2f));
		}

		#endregion Constructor

		#region Public methods

		/// <summary>
		/// Manages the internal logic of the turret.
		/// </summary>
		public override bool Update(ZGameTime zTime)
		{
			// The side gun is updated every frame, whatever the phase and whether or not Shoot is
			// called.
			sideGun.Update(zTime);

			timer += zTime.F;
			// Example on Hard: maxtimer is 10.5, so the first frame where the running total
			// exceeds 10.5 moves the main gun to sequence 2 and the side gun to sequence 3.
			if (timer > maxtimer && !phase2Started)
			{
				phase2Started = true;
				(this.mainGun as PatternWeapon).Sequence = 2;
				sideGun.Sequence = 3;
			}

			return base.Update(zTime);
		}

		public override void Shoot(ZGameTime zTime)
		{
			// No bullets while killed, or while a warning exists and has not yet expired. A null
			// Warning does not block firing.
			if (Killed || (Warning != null && !Warning.HasExpired))
				return;

			sideGun.Shoot(zTime, CollisionBody);
			mainGun.Shoot(zTime, CollisionBody);
		}

		#endregion Public methods

		#region Different difficulty

		protected override DifficultyProperty Easy(ContentManager content)
		{
			maxtimer = 13.5f;

			sideGun = new PatternWeapon(
				content, "laser", this,
				BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
				CreateSideBulletData())
			{ MountPosition = sideMountPosition };

			// Both guns read pattern level 1 from the same file. They differ in bullet data, mount
			// position and the sequence each one runs.
			return new DifficultyProperty(1, new PatternWeapon(
				content, "laser", this,
				BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
				CreateBulletData())
					{ MountPosition = mountPosition });
		}

		protected override DifficultyProperty Normal(ContentManager content)
		{
			maxtimer = 12f;

			sideGun = new PatternWeapon(
				content, "laser", this,
				BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
				CreateSideBulletData())
			{ MountPosition = sideMountPosition };

			return new DifficultyProperty(1, new PatternWeapon(
				content, "laser", this,
				BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
				CreateBulletData())
					{ MountPosition = mountPosition });
		}

		protected override DifficultyProperty Hard(ContentManager content)
		{
			maxtimer = 10.5f;

			sideGun = new PatternWeapon(
				content, "laser", this,
				BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
				CreateSideBulletData())
			{ MountPosition = sideMountPosition };

			return new DifficultyProperty(1, new PatternWeapon(
				content, "laser", this,
				BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
				CreateBulletData())
					{ MountPosition = mountPosition });
		}

		protected override DifficultyProperty Insane(ContentManager content)
		{
			maxtimer = 9f;

			sideGun = new PatternWeapon(
				content, "laser", this,
				BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
				CreateSideBulletData())
			{ MountPosition = sideMountPosition };

			return new DifficultyProperty(1, new PatternWeapon(
				content, "laser", this,
				BulletPatternFactory.ReadPatterns(content, 4,patternFileName),
				CreateBulletData())
					{ MountPosition = mountPosition });
		}

		#endregion Different difficulty

		#region Misc

		/// <summary>
		/// Bullet data for the side gun only; the main gun uses CreateBulletData.
		/// </summary>
		protected static List<BulletData> CreateSideBulletData()
		{
			return new List<BulletData>() { 
					BulletFactory.CreateData(BulletTypeEnum.FlowerBullet),
					BulletFactory.CreateData(BulletTypeEnum.EvilBullet)	};
		}

		protected static List<BulletData> CreateBulletData()
		{
			return new List<BulletData>() { 
					BulletFactory.CreateData(BulletTypeEnum.BlueBullet),
					BulletFactory.CreateData(BulletTypeEnum.BigBlueBullet)	};
		}

		#endregion Misc

	}
}
