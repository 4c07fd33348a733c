/*
 * Game component that registers itself as the IPhysicsService and passes body registration,
 * collision rules, the collision handler and beam checks to one CollisionSystemAlignmentInsideBox.
 * Callers supply the walls and a center point. Each Update runs four steps in a fixed order: it
 * rebuilds what lies inside the box around the center and walls, applies forces over the frame
 * time, detects collisions, then moves objects. RayCheck is separate and tests a segment against
 * the stored walls.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NFysics.Bodies;
using NFysics.Common;
using DordeRel.Common;

namespace NFysics.Common
{
	public class PhysicsEngineCoordinatedBox : ZComponent, IPhysicsService
	{
		private readonly Collisions.CollisionSystemAlignmentInsideBox collisionSystem = new Collisions.CollisionSystemAlignmentInsideBox();
		public CoordinateSystem Coordinates { get { return collisionSystem.Coordinates; } set { collisionSystem.Coordinates = value; } }

		#region Stuff
		private int coreCount = 3;
		public float FTime;
		private volatile int thread1State;
		private volatile int thread2State;
		private BasicEffect effect;
		private List<Wall> walls;
		private ICollisionHandler handler;
		private readonly GameServiceContainer services;
		#endregion

		public PhysicsEngineCoordinatedBox(GameServiceContainer services)
		{
			this.services = services;
			// The service is added at construction and removed in Dispose, so one engine should be
			// registered per container at a time.
			services.AddService(typeof(IPhysicsService), this);
			this.walls = new List<Wall>();
		}

		public override void Initialize()
		{
			effect = new BasicEffect(Z.GraphicsDevice);
			effect.VertexColorEnabled = true;
		}

		public override void Dispose()
		{
			services.RemoveService(typeof(IPhysicsService));
		}

		Vector3 center;

		public override void Update(ZGameTime zTime)
		{
			// Threading is turned off again on every update, whatever a caller set.
			collisionSystem.AllowThreads = false;

			// Insides are refreshed first so that force, collision and movement steps work on the
			// current center and wall list.
			collisionSystem.UpdateInsides(center, walls);

			collisionSystem.ApplyForces(zTime.F);

			collisionSystem.DetectCollisions(zTime);

			collisionSystem.MoveObjects();
		}

		public void SetBodyObjects(List<object> bodies)
		{
			// Each element is cast to ICollBody, so an element that is not one throws; an
			// ICollBody that is not ICollAligned reaches AddObject as null.
			foreach (ICollBody ent in bodies)
			{
				collisionSystem.AddObject(ent as Collisions.ICollAligned);
			}
		}

		public void SetWalls(List<Wall> walls)
		{
			// Stores the caller's list itself, so later changes to that list show up in Update and
			// RayCheck.
			this.walls = walls;
		}

		public void SetCenterPosition(Vector3 position)
		{
			center = position;
		}

		public void BeamCheck(CollisionBeam beam)
		{
			collisionSystem.BeamCheck(handler, beam);
		}

		public void SetCollisionHandler(ICollisionHandler handler)
		{
			// Kept here as well because BeamCheck passes the handler explicitly.
			this.handler = handler;
			collisionSystem.Handler = handler;
		}

		public void AddBodyObject(object obj)
		{
			if (obj == null)
				return;
			collisionSystem.AddObject(obj as Collisions.ICollAligned);
		}

		public void AddCollisionRule(Alignment hits, Alignment with)
		{
			collisionSystem.AddCollisionRule(hits, with);
		}

		public Wall RayCheck(Vector3 l1, Vector3 l2)
		{
			// Both endpoints are aligned to the plane first. The method returns the first wall in
			// list order that passes the distance check with tolerance 0, or null when none does.
			Coordinates.AlignToPlane(ref l1, out l1);
			Coordinates.AlignToPlane(ref l2, out l2);

			foreach (Wall w in walls)
			{
				if (NMath.FlatLineSegmentSegmentDistanceCheckNoEnds(l1, l2, w.p[0], w.p[1], 0))
				{
					return w;
				}
			}
			return null;
		}
	}
}
