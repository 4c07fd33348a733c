/*
 * Runs every enemy and enemy projectile on a level. The constructor builds an enemy factory and
 * registers it, itself and a new pattern factory as services. Initialize then fetches the other
 * services and creates the lists, so it must run before AddEnemy, AddBullet or Update. AddEnemy
 * hooks a ship into physics, graphics and the story manager and keeps it in Things, while
 * AddBullet routes projectiles. Update refreshes the Enemies snapshot, updates and prunes Things,
 * keeps edge warnings for incoming ships, then moves reserve items into Things.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NFysics.Collisions;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Raldevel.AI;
using Raldevel.Level;
using Raldevel.Player;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;
using Raldevel.World;


namespace Raldevel.Units
{
	/// <summary>
	/// engine that controls all enemies on a level
	/// </summary>
	public class UnitEngine : ZComponent, IUnitEngineService
  {
		readonly EnemyFactory enemyFactory;
    readonly ContentManager levelContent;

		/// <summary>
		/// list of all enemies on the current level
		/// </summary>
		public List<IZUpdateableExpiring> Enemies { get; private set; }

    /// <summary>
    /// Every updated item, enemies and projectiles alike. An item stays until its Update returns
    /// false.
    /// </summary>
    List<IZUpdateableExpiring> Things;
		/// <summary>
		/// Projectiles from AddBullet wait here and join Things at the end of Update, so they are
		/// first updated on the next frame. Initialize replaces this list.
		/// </summary>
		List<IZUpdateableExpiring> reserve = new List<IZUpdateableExpiring>();

		IGraphicsContainerService graphicsService;
		ILevelService levelService;
		IParticle2DService particle2DService;
		IPhysicsService physicsService;
    IRaldevelPlayerService playerService;
    IStoryManagerService storyService;
		IWorldService worldService;


		public UnitEngine(ContentManager levelContent)
		{
			this.levelContent = levelContent;

			this.enemyFactory = new EnemyFactory(levelContent);
			Z.Services.AddService(typeof(IEnemyFactoryService), this.enemyFactory);
			Z.Services.AddService(typeof(IUnitEngineService), this);
		  Z.Services.AddService(typeof (IPatternFactoryService), new PatternFactory());
		}

		public void AddEnemy(Enemy enemy)
		{
			RegisterShip(enemy.Ship);
			this.Things.Add(enemy);
			// Runs after the ship is registered and listed, passing this engine so the ship can
			// add its children through it.
			enemy.Ship.AddChildrenToSystems(this);
		}

		public void RegisterShip(Ship ship)
		{
			this.physicsService.AddBodyObject(ship);
			this.graphicsService.AddObject(ship);

			// Without a story service, kills are not reported to it.
			if (storyService != null)
			  ship.ShipKilled += this.storyService.UnitKilled;
		}

		public void RemoveRegisters(Enemy enemy)
		{
			if (enemy == null)
				return;

			RemoveRegisters(enemy.Ship);
		}

		public void RemoveRegisters(Ship ship)
		{
			// Only detaches the handler that RegisterShip attached.
			if (storyService != null)
				ship.ShipKilled -= this.storyService.UnitKilled;
		}

		public override void Initialize()
		{
			this.playerService = (IRaldevelPlayerService)Z.Services.GetService(typeof(IRaldevelPlayerService));
			this.physicsService = (IPhysicsService)Z.Services.GetService(typeof(IPhysicsService));
			this.particle2DService = (IParticle2DService)Z.Services.GetService(typeof(IParticle2DService));
			this.levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
			this.graphicsService = (IGraphicsContainerService)Z.Services.GetService(typeof(IGraphicsContainerService));
			this.storyService = (IStoryManagerService)Z.Services.GetService(typeof(IStoryManagerService));
			this.worldService = (IWorldService)Z.Services.GetService(typeof(IWorldService));

			// The factory gets the world service only here, after the services are fetched.
			this.enemyFactory.WorldService = this.worldService;
			
			this.reserve = new List<IZUpdateableExpiring>() { Capacity = 64 };
			this.Things = new List<IZUpdateableExpiring>() { Capacity = 1024 };
			this.Enemies = new List<IZUpdateableExpiring>(100);
		}

		public override void Update(ZGameTime zTime)
		{
			// Rebuilt before updating, so it lists every Enemy present at the start of the frame,
			// including ones that expire during it.
			Enemies.Clear();
			foreach (var thing in Things)
			{
				if (thing is Enemy)
					Enemies.Add(thing);
			}

			// Counts down, so RemoveAt(i) shifts only items that were already visited.
			for (int i = Things.Count - 1; i >= 0; i--)
			{
				if (!Things[i].Update(zTime))
				{
					// Non-enemy items cast to null, which RemoveRegisters ignores.
					RemoveRegisters(Things[i] as Enemy);
					Things.RemoveAt(i);
				}
				else
				{
					DrawWarning(Things[i] as Enemy);
				}
			}

			if (reserve.Count > 0)
			{
				for (int i = 0; i < reserve.Count; i++)
				{
					Things.Add(reserve[i]);
				}
				reserve.Clear();
			}
		}

		/// <summary>
		/// Keeps a screen-edge warning for an enemy ship that is outside the box and has never been
		/// inside it. On the first such frame, unless WarningIndex is -1, it places the warning,
		/// adds it to the particle service and records the ship's distance from the game area as
		/// SpawnDistance. Later frames fade it in: with SpawnDistance 200 and a current distance of
		/// 50, Alpha becomes 1 - 50/200 = 0.75. Once the ship is or has been inside, the warning is
		/// marked expired.
		/// </summary>
		void DrawWarning(Enemy enemy)
		{
			if (enemy == null)
				return;

			var ship = enemy.Ship as EnemyShip;
			if (!ship.InsideBox && !ship.BeenInsideBox)
			{
				// Computed before Alpha is updated, so the margin uses the previous frame's Alpha.
				var pos = GetWarningPosition(ship);

				if (!ship.Spawned)
				{
					if (ship.WarningIndex == -1)
						return;

					ship.Warning.Position = pos;
					GetWarningRotation(ship);
					this.particle2DService.AddParticle(ship.Warning);
					ship.Warning.SpawnDistance = this.worldService.DistanceFromGameArea(ship.CollisionBody.PositionOnPlane);
					ship.Spawned = true;
				}
				else
				{
					ship.Warning.Alpha = 1 - this.worldService.DistanceFromGameArea(ship.CollisionBody.PositionOnPlane) / ship.Warning.SpawnDistance;
					GetWarningRotation(ship);
					ship.Warning.Position = pos;
				}
			}
			else
			{
				if (ship.Warning != null && !ship.Warning.HasExpired)
				{
					ship.Warning.HasExpired = true;
				}
			}
		}

		void GetWarningRotation(EnemyShip ship)
		{
			// Ship yaw relative to its own coordinate frame, re-expressed in the level's frame.
			ship.Warning.Rotation = ship.CollisionBody.YawAngle - ship.CollisionBody.Coordinates.YawAngle
																	+ this.levelService.Coordinates.YawAngle;
		}

		/// <summary>
		/// Clamps the ship's plane position into the play area, inset by a margin toGo of 40 times
		/// Alpha. Z is clamped between the top and bottom edges. The X bounds are interpolated
		/// between the top and bottom corners by how far down Z lies, inset by toGo plus 46 and
		/// shifted by a tenth of CombinedTangentX. Example: Alpha 1 and Z halfway down give persent
		/// 0.5 and an X range inset 86 from the midpoint of each side edge.
		/// </summary>
		Vector3 GetWarningPosition(EnemyShip ship)
		{
			Vector3 pos;
			pos = new Vector3();

			float toGo;

			if (ship.Warning != null)
				toGo = 40f * ship.Warning.Alpha;
			else
				toGo = 0;

			pos.Z = ZMath.KeepInsideBounds(
			  this.levelService.Coordinates.AlignToPlane(ship.CollisionBody.Position).Z,
			  this.worldService.TopLeft.Z + toGo,
			  this.worldService.BottomLeft.Z - toGo);

			float persent = (pos.Z - this.worldService.TopLeft.Z) / MathHelper.Distance(this.worldService.TopLeft.Z, this.worldService.BottomLeft.Z);

		  pos.X = ZMath.KeepInsideBounds(
			  this.levelService.Coordinates.AlignToPlane(ship.CollisionBody.Position).X,
			  this.worldService.TopLeft.X * (1 - persent) + this.worldService.BottomLeft.X * persent + toGo + 46 + this.playerService.CombinedTangentX / 10f,
			  this.worldService.TopRight.X * (1 - persent) + this.worldService.BottomRight.X * persent - toGo - 46 + this.playerService.CombinedTangentX / 10f);
			// Converts the plane-space result back to world space for the particle.
			pos = this.levelService.Coordinates.RevertToWorld(pos);

			return pos;
		}

		public override void Dispose()
		{
			// Things is null if Initialize never ran.
			if (Things != null)
				foreach (var item in Things)
				{
					RemoveRegisters(item as Enemy);
				}

			Z.Services.RemoveService(typeof(IEnemyFactoryService));
			Z.Services.RemoveService(typeof(IUnitEngineService));
      Z.Services.RemoveService(typeof(IPatternFactoryService));
		}

		public void AddBullet(IZUpdateableExpiring particle)
		{
			// Missiles load their content and energy bullets are prepared before any service
			// receives them.
			if (particle is Missile)
				((Missile)particle).LoadContent(this.levelContent, false);

			if (particle is EnergyBullet)
				((EnergyBullet)particle).Prepare();

			// Particles go to the particle service and friendly missiles to the player; anything
			// else waits in reserve. Every projectile is also added to graphics and physics, cast
			// with as, which yields null for a type that lacks the interface.
			if (particle is ParticleBase)
				this.particle2DService.AddParticle(particle as ParticleBase);
			else if (particle is Missile && (particle as Missile).Alignment == Alignment.Friendly)
				playerService.AddRocket(particle as Missile);
			else
				this.reserve.Add(particle);

			graphicsService.AddObject(particle as ICanDraw);
			physicsService.AddBodyObject(particle as ICollAligned);
		}
	}
}
