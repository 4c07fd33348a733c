/*
 * Defines a turret for a turret ship that fires pink trail bullets in pairs from an energy weapon,
 * with values that change by difficulty. The constructor stores the normalized yaw angle and
 * replaces the sound list with the weapon's attack sound. It then puts the body at the given world
 * position, turns it to the angle and tags it with the owning ship's Id.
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
	public class TurretShipTurret : BaseTurret
	{

		#region Internal private fields and properties

		public bool ForceFire = false;

		Vector3 mountPosition = new Vector3(0, 10, -40);
		/// <summary>
		/// Copy of the constructor angle after NMath.NormalizeRotation. It is readonly, so it can
		/// only be normalized in the constructor.
		/// </summary>
		readonly float angle;
		string gunSound = "ufoturretshot";

		#endregion Internal private fields and properties

		#region Constructor

		public TurretShipTurret(ZModel model, int difficulty, ContentManager content, EnemyShip owner, Vector3 position, float angle)
			: base(model, difficulty, content, owner, angle, MathHelper.Pi / 3f)
		{
			// The base still receives the raw angle; only this field is normalized.
			this.angle = angle;
			NMath.NormalizeRotation(ref this.angle);

			this.Sounds.Clear();
			this.Sounds.Add(new SoundConnector(SoundOccurence.Attack, this.Difficulty.mainGun.Sound, false, gunVolume));

			// Sets Position, while the side ship and triangle turrets set TangentPosition.
			this.CollisionBody.Position = position;
			this.CollisionBody.Direction = NMath.NormalVectorFromYawAngle(angle);
			this.CollisionBody.InstantTurn();
			// Records owner.Id on the body, so owner must not be null here.
			this.CollisionBody.Owner = owner.Id;
		}

		public override CollisionSkin CreateCollisionSkin()
		{
			// Hit sphere of radius 20 around the turret's origin.
			return new CollisionSkin(new Sphere(Vector3.Zero, 20f)); ;
		}

		#endregion Constructor

		#region Different difficulty

		/// <summary>
		/// Every difficulty fires two bullets. From Easy to Insane, the first argument drops (0.5,
		/// 0.25, 1/6, 0.125), the third drops (1.2, 0.8, 0.6, 0.45) and the first speed component
		/// rises (380, 450, 520, 600). The turret itself, not the owner ship, is passed as owner.
		/// </summary>
		protected override DifficultyProperty Easy(ContentManager content)
		{
			return new DifficultyProperty(999999,
										  new EnergyWeapon(0.5f, 2, 1.2f, content, this.gunSound, this, BulletData())
										      {
													  BulletCount= 2, 
										          NormalSpeed = new SpeedData(380, 1000, 1000, 1),
										          MountPosition = this.mountPosition
										      });
		}

		protected override DifficultyProperty Normal(ContentManager content)
		{
			return new DifficultyProperty(999999,
										  new EnergyWeapon(0.25f, 2, 0.8f, content, this.gunSound, this, BulletData())
										      {
													  BulletCount= 2,
										          NormalSpeed = new SpeedData(450, 1000, 1000, 1),
										          MountPosition = this.mountPosition
										      });
		}

		protected override DifficultyProperty Hard(ContentManager content)
		{
			return new DifficultyProperty(999999,
										  new EnergyWeapon(1f/6f, 2, 0.6f, content, this.gunSound, this, BulletData())
										      {
													  BulletCount= 2,
										          NormalSpeed = new SpeedData(520, 1000, 1000, 1),
										          MountPosition = this.mountPosition
										      });
		}

		protected override DifficultyProperty Insane(ContentManager content)
		{
			return new DifficultyProperty(999999,
										  new EnergyWeapon(0.125f, 2, 0.45f, content, this.gunSound, this, BulletData())
										      {
													  BulletCount= 2,
										          NormalSpeed = new SpeedData(600, 1000, 1000, 1),
										          MountPosition = this.mountPosition
										      });
		}

		#endregion Different difficulty

		#region Misc

		protected static BulletData BulletData()
		{
			var data = BulletFactory.CreateData(BulletTypeEnum.PinkTrail);

			return data;
		}

		#endregion Misc

	}
}
