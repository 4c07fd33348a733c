/*
 * Defines a turret on a side ship that fires small laser bullets from an energy weapon, with
 * stronger settings as difficulty rises. The constructor replaces the sound list with a single
 * attack sound taken from the weapon. It then places the body at the given tangent position and
 * orients it from the yaw angle.
 */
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
	public class SideShipTurret : BaseTurret
	{
		#region Internal private fields and properties

		/// <summary>
		/// Offset from the turret origin where bullets leave: 5 up and 30 along negative Z.
		/// </summary>
		Vector3 mountPosition = new Vector3(0, 5f, -30);
		string gunSound = "laser";

		#endregion Internal private fields and properties

		#region Constructor

		public SideShipTurret(ZModel model, int difficulty, ContentManager content, EnemyShip owner, Vector3 position, float angle)
			: base(model, difficulty, content, owner, angle, MathHelper.PiOver4)
		{
			this.Sounds.Clear();
			// Reads this.Difficulty.mainGun, so the difficulty property must already be set when
			// the constructor body runs.
			this.Sounds.Add(new SoundConnector(SoundOccurence.Attack, this.Difficulty.mainGun.Sound, false, gunVolume));

			this.CollisionBody.TangentPosition = position;
			this.CollisionBody.Direction = NMath.NormalVectorFromYawAngle(angle);
			// Runs after Direction is assigned, so it works on the yaw direction built from angle.
			this.CollisionBody.InstantTurn();
		}

		#endregion Constructor

		#region Different difficulty

		protected override DifficultyProperty Easy(ContentManager content)
		{
			// Here ownerShip, not this, is passed as the weapon's owner. Easy, Normal and Hard
			// each fire one bullet per shot. They differ in the third constructor argument (1,
			// 0.6, 0.4) and the first speed component (300, 350, 375).
			return new DifficultyProperty(999999,
										  new EnergyWeapon(1f, 1, 1f, content, this.gunSound, ownerShip, BulletData())
										      {
													  BulletCount = 1,
										          NormalSpeed = new SpeedData(300, 1000, 1000, 1),
										          MountPosition = this.mountPosition
										      });
		}

		protected override DifficultyProperty Normal(ContentManager content)
		{
			return new DifficultyProperty(999999,
										  new EnergyWeapon(1f, 1, 0.6f, content, this.gunSound, ownerShip, BulletData())
										      {
													  BulletCount = 1,
										          NormalSpeed = new SpeedData(350, 1000, 1000, 1),
										          MountPosition = this.mountPosition
										      });
		}

		protected override DifficultyProperty Hard(ContentManager content)
		{
			return new DifficultyProperty(999999,
										  new EnergyWeapon(1f, 1, 0.4f, content, this.gunSound, ownerShip, BulletData())
										      {
													  BulletCount = 1,
										          NormalSpeed = new SpeedData(375, 1000, 1000, 1),
										          MountPosition = this.mountPosition
										      });
		}

		protected override DifficultyProperty Insane(ContentManager content)
		{
			// Only Insane fires three bullets spread across 65 degrees, converted to radians. It
			// uses speed 400 and a different set of constructor arguments.
			return new DifficultyProperty(999999,
										  new EnergyWeapon(0.3f, 2, 0.8f, content, this.gunSound, ownerShip, BulletData())
										      {
													  AngleSpread = MathHelper.ToRadians(65),
										          BulletCount = 3,
										          NormalSpeed = new SpeedData(400, 1000, 1000, 1),
										          MountPosition = this.mountPosition
										      });
		}

		#endregion Different difficulty

		#region Misc

		/// <summary>
		/// Each call returns fresh SmallLaser data from BulletFactory for one weapon.
		/// </summary>
		protected static BulletData BulletData()
		{
			var data = BulletFactory.CreateData(BulletTypeEnum.SmallLaser);

			return data;
		}

		#endregion Misc

	}
}
