/*
 * Registers itself as the physics service in the given container when constructed, and removes
 * that registration on dispose. It keeps a wall list and a center point set by the caller, and
 * passes bodies, collision rules and a handler on to an alignment-based collision system. Each
 * update runs that system in a fixed order: forces, inside checks against center and walls,
 * collision detection, then movement.
 */
using System;
using System.Collections.Generic;
using NFysics.Bodies;
using NFysics.Collisions;
using DordeRel.Common;
using Saviors.Common;
using Saviors.Services.GameState;
using Saviors.Services.LevelElements;
using Saviors.Services.NetObject;
using Saviors.Services.Player;
using Saviors.Services.Projectiles;
using Saviors.Services.SpawnHandler;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NFysics.Common
{
    public class PhysicsEngineBox : ZComponent, IPhysicsService
    {
        List<Wall> walls;

        private readonly CollisionSystemAlignmentInsideBox collisionSystem = new CollisionSystemAlignmentInsideBox();
        private ICollisionHandler handler;

        private readonly GameServiceContainer services;

        private Vector3 center;

        public PhysicsEngineBox(GameServiceContainer services)
        {
            this.services = services;
            services.AddService(typeof(IPhysicsService), this);

            walls = new List<Wall>();
        }

        public override void Initialize()
        {
        }

        public override void Dispose()
        {
            services.RemoveService(typeof(IPhysicsService));
        }

        public override void Update(ZGameTime zTime)
        {
            // Movement comes last, so detection works on positions from before this step's move.
            collisionSystem.ApplyForces(zTime.F);
            collisionSystem.UpdateInsides(center, walls);
            collisionSystem.DetectCollisions(zTime);
            collisionSystem.MoveObjects();
        }

        public void SetBodyObjects(List<object> bodies)
        {
            // The foreach casts each element to ICollBody, so an element of another type throws; a
            // body that isn't ICollAligned reaches AddObject as null.
            foreach (ICollBody bod in bodies)
            {
                collisionSystem.AddObject(bod as ICollAligned);
            }
        }

        public void SetWalls(List<Wall> walls)
        {
            // Stores the caller's list itself, so later changes to it show up in Update and
            // RayCheck.
            this.walls = walls;
        }

        public void SetCenterPosition(Vector3 position)
        {
            center = position;
        }

        public void SetCollisionHandler(ICollisionHandler handler)
        {
            this.handler = handler;
            collisionSystem.Handler = handler;
        }

        public void AddBodyObject(object obj)
        {
            if (obj == null) return;
            collisionSystem.AddObject(obj as ICollAligned);
        }

        public void AddCollisionRule(Alignment hits, Alignment with)
        {
            collisionSystem.AddCollisionRule(hits, with);
        }

        public Wall RayCheck(Vector3 l1, Vector3 l2)
        {
            foreach (var wall in walls)
            {
                // Walls are tested in list order and the first match wins; an empty list gives
                // null.
                if (NMath.FlatLineSegmentSegmentDistanceCheckNoEnds(l1, l2, wall.p[0], wall.p[1], 0))
                {
                     return wall;
                }
            }
            return null;
        }
    }
}
