/*
 * Builds and runs a boss made of several parts: a main body with a pattern weapon and a dual
 * cannon, three rocket-launcher turrets, two hand turrets and a separately animated leg model. The
 * constructor creates each part, gives every turret its own EnemyAI and loads the hit boxes from
 * content, and AddChildrenToSystems registers the turrets with the unit service. Update, Draw,
 * Shoot, the explosion and the HasExpired and Killed setters pass through to these parts before
 * the base behaviour. The public flags, SetSpeed and AllowRocketFire let outside code switch
 * weapons, walking and rocket turrets during the fight.
 */
using System.Collections.Generic;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using static Raldevel.Common.StupidLinker;
using Raldevel.Common;
using Raldevel.Data;
using Raldevel.Graphics;
using Raldevel.Physics;
using Raldevel.Weapons;
using Raldevel.Weapons.EnemyWeapons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using System.IO;
using Raldevel.Level;
using DordeRel.Graphics.Particles;
using System;
using Microsoft.Xna.Framework.Graphics;
using Raldevel.AI;
using Raldevel.Units.Others;

namespace Raldevel.Units.EnemyShips
{
	/// <summary>
	/// The first boss.  Layered and complicated.
	/// </summary>
	public class Boss01 : BossShip
	{
		/// <summary>
		/// The same health value is used on every difficulty.
		/// </summary>
		private const int baseHealth = 420000;
		/// <summary>
		/// Static offsets; each Vector3 is copied into the MountPosition of the weapon that uses
		/// it.
		/// </summary>
		private static Vector3 mountPosition = new Vector3(0, 0, -162);
		private static Vector3 cannonMountPosition = new Vector3(0, 0, -120);
		private const string soundName = "laser";

		private const int cannonSeparation = 150;
		private const int cannonBulletCount = 2;
		private const string soundNameCannon = "burst";

		//boss-specific stuff:
		public Enemy[] RocketTurrets = new Enemy[3];
		/// <summary>
		/// Index 0 holds the right hand and index 1 the left, as set up in the constructor.
		/// </summary>
		public Enemy[] HandTurrets = new Enemy[2];
		public WeaponSystem DualCannon;
		private const string patternFileName = "boss01pattern";
		/// <summary>
		/// Drawn and animated separately from the body model; its transforms also give the
		/// explosion points in StartExplosion.
		/// </summary>
		private DoubleAnimatedModel legModel;
		private AnimationData dieAnimationData = new AnimationData("die", 1, false, false, 1.75f);
		private AnimationData walkAnimationData = new AnimationData("walk", 1, false, false, 2.5f);
		/// <summary>
		/// SetSpeed adds 2 to this shared object's FadeInTime each time the boss stops.
		/// </summary>
		private AnimationData stopAnimationData = new AnimationData("stop", 0.5f, true, false, 1.5f);

		/// <summary>
		/// Shoot reads these flags: FireCannon gates the dual cannon and FireMain gates the base
		/// weapon.
		/// </summary>
		public bool FireCannon;
		public bool FireMain = true;
		/// <summary>
		/// Built once in LoadSkin; CreateCollisionSkin returns this same instance every time.
		/// </summary>
		private CollisionSkin skin;

		public Boss01(ZModel model, int difficulty, ContentManager content, LightSettings settings)
			: base(model, difficulty, content)
		{
			shipShape = new Vector3(0.7f, 0.5f, 0.7f);
			CollisionBody = BodyFactory.CreateBody(BodyType.AdvancedBody, false, 0.01f);
			percentRewardInterval = 1;
			flashMultiplier = 200;

			CollisionBody.CollisionType = CollisionTypes.YAlignedRigid;
			CollisionBody.Mass = 9.8e7f;

			Explosion = new MultiTargetExplosion(250, 500) { ExplosionType = ExplosionType.Boss };
			MovementSpeed = new SpeedData(100f, 1000, 200, 3, 0.25f, 0.25f);

			((CollisionBodyAdvanced)CollisionBody).RotateToAngle(MathHelper.Pi);

			// DualCannon and mainGun are read here, so they must already have been assigned, or
			// this line throws.
			Sounds.Add(new SoundConnector(SoundOccurence.SecondaryAttack, DualCannon.Sound, false, 0.32175002f));
			Sounds.Add(new SoundConnector(SoundOccurence.Attack, mainGun.Sound, false, 0.0268125f));

			for (int i = 0; i < RocketTurrets.Length; i++)
			{
				RocketTurrets[i] = new Enemy();
				// Turrets sit at x = -80, 0 and 80 for i = 0, 1 and 2, all at y = 95 and z = -50.
				RocketTurrets[i].Ship = new Boss01RocketLauncherTurret(
					new BossCombinationModel(@"bossships" + Path.DirectorySeparatorChar + @"boss01rl", content, settings),
					difficulty, content, this)
					{ PositionVector3 = new Vector3(i * 80 - 80, 95, -50) };
				// Each turret gets its own AI and homing pattern and is not driven by the boss's
				// AI.
				RocketTurrets[i].AI = new EnemyAI(new HomingPattern(RocketTurrets[i].Ship) { HomingType = HomingType.PredictWorld });
				StupidLinker.SoundService.RegisterSounds(ref RocketTurrets[i].Ship.Sounds);
			}
			string modelname;
			for (int i = 0; i < HandTurrets.Length; i++)
			{
				if (i == 0)
				{
					modelname = @"bossships" + Path.DirectorySeparatorChar + @"boss01righthand";
				}
				else
				{
					modelname = @"bossships" + Path.DirectorySeparatorChar + @"boss01lefthand";
				}
				HandTurrets[i] = new Enemy();
				// For i = 0 the right hand goes to x = -255 with a last argument of -0.5. For i =
				// 1 the left hand goes to x = 255 with 0.5.
				HandTurrets[i].Ship = new Boss01HandTurret(new BossCombinationModel(modelname, content, settings),
					difficulty, content, this, new Vector3(i * 510 - 255, 0, -20), i - 0.5f);
				HandTurrets[i].AI = new EnemyAI(new HomingPattern(HandTurrets[i].Ship) { HomingType = HomingType.PredictTurretAngle });
				HandTurrets[i].Ship.MoveDirection = Vector3.Forward;
				HandTurrets[i].Ship.CollisionBody.InstantTurn();
				StupidLinker.SoundService.RegisterSounds(ref HandTurrets[i].Ship.Sounds);
			}
			legModel = new DoubleAnimatedModel(@"bossships" + Path.DirectorySeparatorChar + "boss01legs", content, settings);
			// The half-turn about Y matches the body, which is turned to Pi above, and
			// UpdatePosition applies the same rotation.
			legModel.Rotation(0, MathHelper.Pi, 0);
			legModel.Scale(2.54f);
			legModel.SetAnimClip(walkAnimationData);
			// Bullets from the main gun are set to hit only the player.
			mainGun.BulletAlignment = Alignment.HitPlayerOnly;

			LoadSkin(content);
		}

		public override void AddChildrenToSystems(IUnitEngineService unitService)
		{
			foreach (Enemy e in HandTurrets)
			{
				unitService.RegisterShip(e.Ship);
			}

			foreach (Enemy e in RocketTurrets)
			{
				unitService.RegisterShip(e.Ship);
			}
		}

		/// <summary>
		/// A drop below 1 from a maximum above 1 plays the stop clip, a value above 1 plays the
		/// walk clip, and exactly 1 leaves the clip unchanged.
		/// </summary>
		public void SetSpeed(float speed)
		{
			if (speed < 1 && CollisionBody.MaxSpeed > 1)
			{
				// The shared fade-in time grows with every stop: 1.5, then 3.5, then 5.5.
				stopAnimationData.FadeInTime += 2;
				legModel.SetAnimClip(stopAnimationData);
			}
			else if (speed > 1)
			{
				legModel.SetAnimClip(walkAnimationData);
			}
			CollisionBody.MaxSpeed = speed;
		}

		private void LoadSkin(ContentManager content)
		{
			skin = new CollisionSkin();
			// Each WallData entry becomes one yaw-aligned box in the skin.
			List<WallData> hitboxes = content.Load<List<WallData>>("boss01hitboxes");
			foreach (WallData wall in hitboxes)
			{
				// Both corner points are stored relative to the entry's centre, so the centre is
				// added to each of them.
				skin.AddSkinPart(new YawAlignedCuboid(
					 new Vector3(wall.P1X, wall.P1Y, wall.P1Z) + new Vector3(wall.CenterX, wall.CenterY, wall.CenterZ),
					new Vector3(wall.P2X, wall.P2Y, wall.P2Z) + new Vector3(wall.CenterX, wall.CenterY, wall.CenterZ),
					wall.Height, wall.Width));
			}
		}

		public override bool Update(ZGameTime zTime)
		{
			if (state == ShipState.Normal)
			{
				// In the Normal state the body is held at y = 0 every update.
				CollisionBody.TangentPosition = new Vector3(CollisionBody.TangentPosition.X, 0, CollisionBody.TangentPosition.Z);
			}
			//update turrets
			foreach (Enemy missileTurret in RocketTurrets)
			{
				missileTurret.Update(zTime);
			}
			foreach (Enemy missileTurret in HandTurrets)
			{
				// Only the hand turrets share the boss's hit flash: the flash is updated first,
				// then the boss model's strength is copied over the turret's.
				UpdateBossModelFlash(missileTurret.Ship.Model);
				missileTurret.Update(zTime);
				missileTurret.Ship.Model.FlashStrength = model.FlashStrength;
			}
			// The legs animate while the boss moves, or once health falls to 75% or less. With
			// 420000 maximum, that is 315000 or less.
			if (CollisionBody.SpeedVector.LengthSquared() > 0 || hitPoints / MaxHitPoints <= 0.75f)
			{
				legModel.UpdateAnimation(zTime.ElapsedTime);
			}
			if (!Killed)
			{
				// While alive, the legs follow the body 14 units to the right. After death they
				// stay where they were last placed.
				legModel.UpdatePosition(Position + Vector3.Right * 14, Matrix.CreateRotationY(MathHelper.Pi));
			}
			//die
			else
			{
				// A dead boss is pushed backward by 120 times F on every update.
				CollisionBody.SpeedVector += Vector3.Backward * zTime.F * 120;
			}
			// The cannon timer advances on every update, whether or not FireCannon is set.
			DualCannon.Update(zTime);
			return base.Update(zTime);
		}

		/// <summary>
		/// Lets the rocket turrets fire, or destroys them all when value is false.
		/// </summary>
		public void AllowRocketFire(bool value)
		{
			// True lets each rocket turret shoot and clears its AI.
			if (value)
			{
				foreach (Enemy e in RocketTurrets)
				{
					e.Ship.Shooting = true;
					e.AI.Clear();
				}
			}
			else
			{
				foreach (Enemy e in RocketTurrets)
				{
					// float.MinValue is the most negative float, so every turret's hit points are
					// pushed below zero at once.
					e.Ship.HitPoints = float.MinValue;
				}
			}
		}

		public override bool HasExpired
		{
			get { return base.HasExpired;  }
			set
			{
				// Expiring the boss also expires each turret, before the base value is set.
				foreach (Enemy e in RocketTurrets)
				{
					e.Ship.HasExpired = value;
				}
				foreach (Enemy e in HandTurrets)
				{
					e.Ship.HasExpired = value;
				}
				base.HasExpired = value;
			}
		}

		public override bool Killed
		{
			get { return base.Killed; }			
			set 
			{
				// Only the first change from alive to dead spawns the life and starts the death
				// clip, so setting true again does nothing more.
				if (!Killed && value)
				{
					CreateLife();
					legModel.SetAnimClip(dieAnimationData);
				}
				base.Killed = value; 
			}
		}

		protected override void StartExplosion()
		{
			if (state != ShipState.Exploding)
			{
				// One explosion of size 100 at the origin of each of the leg model's transforms 0
				// through 12, then one of size 150 at each hand, added only once before the
				// Exploding state.
				for (int i = 0; i < 13; i++)
				{
					StupidLinker.UnitService.AddBullet(new ExplosionObject(Vector3.Transform(Vector3.Zero, legModel.GetTransformedMatrix(i)), 100));
				}

				foreach (Enemy e in HandTurrets)
				{
					StupidLinker.UnitService.AddBullet(new ExplosionObject(e.Ship.Position, 150));
				}
			}

			base.StartExplosion();
		}

		public override CollisionSkin CreateCollisionSkin()
		{
			return skin;
		}

		public override void Draw(GameTime gameTime, Camera cam)
		{
			// The legs are drawn before the body.
			legModel.Draw(gameTime, cam);
			base.Draw(gameTime, cam);
		}

		public override void Shoot(ZGameTime zTime)
		{
			// A null Warning counts as expired, the same as in BombingShip.
			if (!Killed && (Warning == null || Warning.HasExpired))
			{
				// Because of the short-circuit, DualCannon.Shoot is not called at all while
				// FireCannon is false.
				if (FireCannon && DualCannon.Shoot(zTime, CollisionBody))
				{
					Play2DSound(SoundOccurence.SecondaryAttack);
				}
				if (FireMain)
				{
					base.Shoot(zTime);
				}
			}
		}

		#region Difficulties
		/// <summary>
		/// The difficulty methods pass pattern levels 1 to 4 to ReadPatterns, and the cannon's
		/// first speed value rises from 300 to 575.
		/// </summary>
		protected override DifficultyProperty Easy(ContentManager content)
		{
			DualCannon = new EnergyWeapon(0.3f, 1, 1.25f, content, soundNameCannon, this, BulletData(), ParticleSystem())
			{
				BulletCount = 2,
				Separation = 150,
				NormalSpeed = new SpeedData(300, 100, 100, 2),
				MountPosition = cannonMountPosition
			};
			return new DifficultyProperty(
						baseHealth,
						new PatternWeapon(content, soundName, this,
							BulletPatternFactory.ReadPatterns(content, 1, patternFileName),
							CreateBulletData()) 
							{ MountPosition = mountPosition }
					);
		}

		protected override DifficultyProperty Normal(ContentManager content)
		{
			DualCannon = new EnergyWeapon(0.4f, 2, 1, content, soundNameCannon, this, BulletData(), ParticleSystem())
			{
				BulletCount = 2,
				Separation = 150,
				NormalSpeed = new SpeedData(400, 100, 100, 2),
				MountPosition = cannonMountPosition
			};
			return new DifficultyProperty(
						baseHealth,
						new PatternWeapon(content, soundName, this,
							BulletPatternFactory.ReadPatterns(content, 2, patternFileName),
							CreateBulletData()) 
							{ MountPosition = mountPosition }
					);
		}

		protected override DifficultyProperty Hard(ContentManager content)
		{
			DualCannon = new EnergyWeapon(0.375f, 3, 0.9f, content, soundNameCannon, this, BulletData(), ParticleSystem())
			{
				BulletCount = 2,
				Separation = 150,
				NormalSpeed = new SpeedData(500, 100, 100, 2),
				MountPosition = cannonMountPosition
			};
			return new DifficultyProperty(
						baseHealth,
						new PatternWeapon(content, soundName, this,
							BulletPatternFactory.ReadPatterns(content, 3, patternFileName),
							CreateBulletData())
							{ MountPosition = mountPosition }
					);
		}

		protected override DifficultyProperty Insane(ContentManager content)
		{
			DualCannon = new EnergyWeapon(0.3f, 3, 0.8f, content, soundNameCannon, this, BulletData(), ParticleSystem())
			{
				BulletCount = 2,
				Separation = 150,
				NormalSpeed = new SpeedData(575, 100, 100, 2),
				MountPosition = cannonMountPosition
			};
			return new DifficultyProperty(
						baseHealth,
						new PatternWeapon(content, soundName, this,
							BulletPatternFactory.ReadPatterns(content, 4, patternFileName),
							CreateBulletData())
							{ MountPosition = mountPosition }
					);
		}
		#endregion Difficulties

		#region BulletData

		protected static BulletData BulletData()
		{
			// Cannon bullets use the BigRedBullet2 type on every difficulty.
			BulletData data = BulletFactory.CreateData(BulletTypeEnum.BigRedBullet2);
			return data;
		}

		private static ParticleSettings2 ParticleSystem()
		{
			// Additive blending, with each particle lasting 0.15 seconds.
			return new ParticleSettings2(@"ammo" + Path.DirectorySeparatorChar + @"redbullet2", 400)
			{
				BlendState = BlendState.Additive,
				Duration = TimeSpan.FromSeconds(0.15)
			};
		}

		private static List<BulletData> CreateBulletData()
		{
			// Three bullet types are listed in a fixed order and given to the pattern weapon.
			return
				new List<BulletData>()
					{
						BulletFactory.CreateData(BulletTypeEnum.GreenBullet),
						BulletFactory.CreateData(BulletTypeEnum.ThreeShotBullet),
						BulletFactory.CreateData(BulletTypeEnum.FlowerBullet),
					};
		}
		#endregion BulletData
	}
}
