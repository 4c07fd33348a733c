/*
 * Defines an enemy ship that drops bombs on every difficulty and, on Normal, Hard and Insane, also
 * fires rockets from the public launcher field. The constructor sets up a rigid physics body, the
 * explosion, movement speed and a twin thruster, then turns the model a quarter turn whose sign
 * depends on the left flag. Update advances the launcher before the base update, and Shoot tries
 * the launcher before the base shot. On Easy the launcher stays null, so every rocket step is
 * skipped.
 */
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using static Raldevel.Common.StupidLinker;
using Raldevel.Graphics;
using Raldevel.Physics;
using Raldevel.Weapons;
using Raldevel.Weapons.EnemyWeapons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Raldevel.Units.EnemyShips
{
	/// <summary>
	/// Drops bombs, and fires rockets on the higher difficulties.
	/// </summary>
	public class BombingShip : EnemyShip
	{
		/// <summary>
		/// All four difficulty methods pass this same value, so the ship's health does not change
		/// with difficulty.
		/// </summary>
		private const int baseHealth = 225;
		private const int damage = 25;
		private const float rocketRadius = 4;
		public WeaponSystem launcher;
		/// <summary>
		/// Rocket spawn offset shared by every launcher variant; as a Vector3 struct it is copied
		/// into each launcher's MountPosition.
		/// </summary>
		private Vector3 mountPosition = new Vector3(0, 0, -30);

		public BombingShip(ZModel model, bool left, int difficulty, ContentManager content)
			: base(model, difficulty, content)
		{
			CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false);
			// launcher is assigned only by Normal, Hard and Insane, so the rocket sound is added
			// only if one of them has already run.
			if (launcher != null)
			{
				Sounds.Add(new SoundConnector(SoundOccurence.SecondaryAttack, launcher.Sound, false, gunVolume));
			}

			CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
			CollisionBody.Mass = 3500;

			ExplodingHealth = 100;
			Explosion = new MultiTargetExplosion(55, 75);
			MovementSpeed = new SpeedData(175, 400, 1000, 5);

			thrusters.Add(new VerticalTwinThruster { EngineParticleInterval = 0.002f, MountPosition = new Vector3(0, 0, 26), Separation = 9, ParticleSpeed = 800, ThrustScatter = 150 });

			// The two variants turn the model by +90 or -90 degrees, so they mirror each other.
			if (left)
			{
				Model.Rotation(0, 0, MathHelper.PiOver2);
			}
			else
			{
				Model.Rotation(0, 0, -MathHelper.PiOver2);
			}
		}

		public override void Shoot(ZGameTime zTime)
		{
			// Nothing fires while the ship is dead or while a warning is still running; a null
			// Warning counts as expired.
			if (Killed || (Warning != null && !Warning.HasExpired))
			{
				return;
			}
			if (launcher != null && launcher.Shoot(zTime, CollisionBody))
			{
				Play2DSound(SoundOccurence.SecondaryAttack);
			}
			// The base shot runs whether or not a rocket was launched.
			base.Shoot(zTime);
		}

		public override bool Update(ZGameTime zTime)
		{
			if (launcher != null)
			{
				// The launcher is updated before the base update, and only when this difficulty
				// created one.
				launcher.Update(zTime);
			}
			return base.Update(zTime);
		}

		public override CollisionSkin CreateCollisionSkin()
		{
			// Two overlapping spheres of radius 22 at z = 15 and z = -15 form one hull reaching
			// from z = -37 to z = 37.
			CollisionSkin skin = new CollisionSkin(new Sphere(new Vector3(0, 0, 15), 22));
			skin.AddSkinPart(new Sphere(new Vector3(0, 0, -15), 22));
			return skin;
		}

		protected override DifficultyProperty Easy(ContentManager content)
		{
			return new DifficultyProperty(
						baseHealth,
						new BombDropper(0.5f, 1, 1.5f, 25, this, content, "dabomb", "")
						{
							BulletCount = 1,
							NormalSpeed = new SpeedData(460, 700, 350, 1.8f),
							Radius = 7
						}
					);
		}

		protected override DifficultyProperty Normal(ContentManager content)
		{
			// Assigning launcher here, as a side effect of picking the difficulty, is what gives
			// Normal and higher their rockets.
			launcher = new SecondaryWeapon(1, 1, 1, 20, this, content, "simplerocket", "rocketlaunch", 1)
			{
				Types = SecondaryTypes.AddOwnerSpeed | SecondaryTypes.GlowingRocket,
				NormalSpeed = new SpeedData(400, 700, 350, 1.8f),
				RocketRadius = rocketRadius,
				Color = RocketData.DefaultColor,
				MountPosition = mountPosition
			};
			return new DifficultyProperty(
						baseHealth,
						new BombDropper(0.5f, 1, 0.9f, 25, this, content, "dabomb", "")
						{
							BulletCount = 1,
							NormalSpeed = new SpeedData(540, 700, 350, 1.8f),
							Radius = 7
						}
					);
		}

		protected override DifficultyProperty Hard(ContentManager content)
		{
			// Hard uses homing rockets instead of plain glowing ones. Its bomb dropper's second
			// argument rises from 1 to 2.
			launcher = new SecondaryWeapon(1, 1, 1, 20, this, content, "simplerocket", "rocketlaunch", 1)
			{
				Types = SecondaryTypes.AddOwnerSpeed | SecondaryTypes.GlowingHomingRocket,
				NormalSpeed = new SpeedData(450, 700, 350, 1.2f, 4, 10),
				RocketRadius = rocketRadius,
				Color = RocketData.DefaultColor,
				MountPosition = mountPosition
			};
			return new DifficultyProperty(
						baseHealth,
						new BombDropper(0.5f, 2, 1, 25, this, content, "dabomb", "")
						{
							BulletCount = 1,
							NormalSpeed = new SpeedData(620, 700, 350, 1),
							Radius = 7
						}
					);
		}

		protected override DifficultyProperty Insane(ContentManager content)
		{
			// Compared with Hard, the third launcher argument drops from 1 to 0.5f, and the bomb
			// dropper uses 0.4f and 4 as its first two arguments.
			launcher = new SecondaryWeapon(1, 1, 0.5f, 20, this, content, "simplerocket", "rocketlaunch", 1)
			{
				Types = SecondaryTypes.AddOwnerSpeed | SecondaryTypes.GlowingHomingRocket,
				NormalSpeed = new SpeedData(500, 700, 350, 1.8f, 8, 10),
				RocketRadius = rocketRadius,
				Color = RocketData.DefaultColor,
				MountPosition = mountPosition
			};
			return new DifficultyProperty(
						baseHealth,
						new BombDropper(0.4f, 4, 1, 25, this, content, "dabomb", "")
						{
							BulletCount = 1,
							NormalSpeed = new SpeedData(650, 700, 350, 2),
							Radius = 7
						}
					);
		}
	}
}
