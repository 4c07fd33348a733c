using System;
using System.Collections.Generic;
using System.Linq;
using DordeRel.Common;
using Microsoft.Xna.Framework;
using NFysics;
using NFysics.Bodies;
using NFysics.Bodies.Acceleration_models;
using NFysics.Collisions;
using NFysics.Common;
using Xunit;

namespace Saviors.Tests
{
    public class PhysicsTests
    {
        private class Unit : ICollAligned
        {
            public int Id { get; set; }
            public Alignment Alignment { get; set; }
            public bool HasExpired { get; set; }
            public bool InsideBox { get; set; }
            public CollisionBodyOnCoordinates CollisionBody { get; set; }
        }

        private class Handler : ICollisionHandler
        {
            public readonly List<(Unit a, Unit b)> Hits = new List<(Unit, Unit)>();
            public readonly List<(ICollAligned obj, Vector3 hit)> BeamHits = new List<(ICollAligned, Vector3)>();

            public void CollisionDetected(object body1, object body2, Vector3 position, ZGameTime zTime)
            {
                Hits.Add(((Unit)body1, (Unit)body2));
            }

            public void BeamHit(CollisionBeam beam, ICollAligned obj, Vector3 hit)
            {
                BeamHits.Add((obj, hit));
            }
        }

        private readonly Handler handler = new Handler();
        private readonly PhysicsEngineCoordinatedBox engine;

        public PhysicsTests()
        {
            engine = new PhysicsEngineCoordinatedBox(new GameServiceContainer());
            engine.SetCollisionHandler(handler);
            engine.Coordinates = new CoordinateSystem();
        }

        private Unit Add(int id, Alignment alignment, ICollSkinPart part, Vector3 position,
            CollisionTypes type = CollisionTypes.Virtual, float mass = 1)
        {
            var unit = new Unit { Id = id, Alignment = alignment };
            unit.CollisionBody = BodyFactory.CreateBody(BodyType.Simple, false, new CollisionSkin(part));
            unit.CollisionBody.Position = position;
            unit.CollisionBody.CollisionType = type;
            unit.CollisionBody.Mass = mass;
            engine.AddBodyObject(unit);
            return unit;
        }

        private void Step(float seconds)
        {
            engine.Update(new ZGameTime(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds))));
        }

        [Fact]
        public void RulesPickThePairsOwnerIgnoreNoneAndExpiredAreLeftOut()
        {
            engine.AddCollisionRule(Alignment.Hostile, Alignment.Player);
            engine.AddCollisionRule(Alignment.Player, Alignment.Player);
            Add(1, Alignment.Player, new Sphere(Vector3.Zero, 5), Vector3.Zero);
            Add(2, Alignment.Player, new Sphere(Vector3.Zero, 5), Vector3.UnitX).CollisionBody.AddToIgnore(12);
            Add(11, Alignment.Hostile, new Sphere(Vector3.Zero, 5), Vector3.UnitZ);
            Add(12, Alignment.Hostile, new Sphere(Vector3.Zero, 5), Vector3.UnitZ);
            Add(13, Alignment.Hostile, new Sphere(Vector3.Zero, 5), Vector3.UnitZ).CollisionBody.Owner = 1;
            Add(14, Alignment.Hostile, new Sphere(Vector3.Zero, 5), Vector3.UnitZ, CollisionTypes.None);
            Add(15, Alignment.Hostile, new Sphere(Vector3.Zero, 5), Vector3.UnitZ).HasExpired = true;

            Step(0.01f);

            var pairs = handler.Hits.Select(h => Math.Min(h.a.Id, h.b.Id) + "-" + Math.Max(h.a.Id, h.b.Id)).OrderBy(p => p, StringComparer.Ordinal);
            Assert.Equal(new[] { "1-11", "1-12", "1-2", "2-11", "2-13" }, pairs);
        }

        [Theory]
        [InlineData(CollisionTypes.YAlignedRigid, 1f, 3f, -3.75f, 16.25f)]
        [InlineData(CollisionTypes.YAlignedRigid, 0f, 0f, -2.5f, 17.5f)]
        [InlineData(CollisionTypes.Virtual, 1f, 3f, 0f, 15f)]
        public void OverlappingSpheresArePushedApartByMass(CollisionTypes type, float mass1, float mass2, float x1, float x2)
        {
            engine.AddCollisionRule(Alignment.Hostile, Alignment.Player);
            Unit a = Add(1, Alignment.Hostile, new Sphere(Vector3.Zero, 10), Vector3.Zero, CollisionTypes.YAlignedRigid, mass1);
            Unit b = Add(2, Alignment.Player, new Sphere(Vector3.Zero, 10), new Vector3(15, 0, 0), type, mass2);

            Step(0.01f);

            Assert.Single(handler.Hits);
            Assert.Equal(x1, a.CollisionBody.Position.X, 3);
            Assert.Equal(x2, b.CollisionBody.Position.X, 3);
        }

        [Theory]
        [InlineData(true, 6f, 7.01f)]
        [InlineData(true, 7.5f, 7.5f)]
        [InlineData(false, 11f, 12.1f)]
        [InlineData(false, 12.5f, 12.5f)]
        public void SphereIsPushedOutOfCuboidAndCylinder(bool cuboid, float sphereX, float expectedX)
        {
            engine.AddCollisionRule(Alignment.Solid, Alignment.Player);
            ICollSkinPart part = cuboid
                ? (ICollSkinPart)new YawAlignedCuboid(new Vector3(0, 0, -20), new Vector3(0, 0, 20), 10, 10)
                : new Cylinder(Vector3.Zero, 10, 20);
            Add(1, Alignment.Solid, part, Vector3.Zero, CollisionTypes.YAlignedRigid, 1e6f);
            Unit ball = Add(2, Alignment.Player, new Sphere(Vector3.Zero, 2), new Vector3(sphereX, 0, 0), CollisionTypes.YAlignedRigid);

            Step(0.01f);

            Assert.Equal(sphereX != expectedX, handler.Hits.Count == 1);
            Assert.Equal(expectedX, ball.CollisionBody.Position.X, 2);
        }

        [Theory]
        [InlineData(-100f, 3, 1, -24f)]
        [InlineData(-100f, -1, 3, -4f)]
        [InlineData(-20f, 3, -1, 0f)]
        public void BeamHitsTheNearestBodyButNotItsOwnerNorPastItsEnd(float endZ, int owner, int hitId, float hitZ)
        {
            engine.AddCollisionRule(Alignment.Friendly, Alignment.Hostile);
            Add(1, Alignment.Hostile, new Sphere(Vector3.Zero, 5), new Vector3(0, 0, -30));
            Add(2, Alignment.Hostile, new Sphere(Vector3.Zero, 5), new Vector3(0, 0, -60));
            Add(3, Alignment.Hostile, new Sphere(Vector3.Zero, 5), new Vector3(0, 0, -10));
            Step(0.01f);

            engine.BeamCheck(new CollisionBeam { Alignment = Alignment.Friendly, Owner = owner, HalfWidth = 1, EndPoint = new Vector3(0, 0, endZ) });

            if (hitId < 0)
            {
                Assert.Empty(handler.BeamHits);
                return;
            }
            Assert.Equal(hitId, handler.BeamHits.Single().obj.Id);
            Assert.Equal(hitZ, handler.BeamHits.Single().hit.Z, 3);
        }

        [Theory]
        [InlineData(0.3f)]
        [InlineData(0.25f)]
        public void FiniteForceGivesItsExactImpulseThenExpires(float step)
        {
            var force = new Force(new Vector3(10, 0, 0), 0.5f, true, "push", ForceStackType.Add);
            var gravity = Force.Gravity();
            Vector3 speed = Vector3.Zero;
            Vector3 fall = Vector3.Zero;

            Assert.False(Force.Apply(ref force, step, ref speed, 2));
            Assert.True(Force.Apply(ref force, step, ref speed, 2));
            Assert.Equal(2.5f, speed.X, 4);
            for (int i = 0; i < 10; i++)
                Assert.False(Force.Apply(ref gravity, step, ref fall, 2));
        }

        [Theory]
        [InlineData(ForceStackType.Add, 30f)]
        [InlineData(ForceStackType.Replace, 10f)]
        [InlineData(ForceStackType.Merge, 40f)]
        [InlineData(ForceStackType.Overwrite, 20f)]
        [InlineData(ForceStackType.Ignore, 10f)]
        public void SameNamedForcesStackByTheirType(ForceStackType stacking, float moved)
        {
            var model = new ShipCrashAccelModel();
            model.AddForce(new Force(new Vector3(10, 0, 0), 1f, false, "push", ForceStackType.Add));
            model.AddForce(new Force(new Vector3(40, 0, 0), 0.5f, false, "push", stacking));

            Assert.Equal(moved, model.ApplyForces(1f, 1f).X, 3);
        }

        [Fact]
        public void BodyMovesOnTheLevelPlaneAndPlaneWorldRoundTrips()
        {
            var forward = Vector3.Normalize(new Vector3(1, 0, -1));
            var level = new CoordinateSystem(new Vector3(100, 20, -300), forward, Vector3.Up);
            var point = new Vector3(3, 4, 5);
            Assert.True(Vector3.Distance(point, level.RevertToWorld(level.AlignToPlane(point))) < 1e-3f);

            engine.Coordinates = level;
            BodyFactory.coordinates = level;
            var unit = new Unit { Id = 1, Alignment = Alignment.Player };
            unit.CollisionBody = BodyFactory.CreateBody(BodyType.Simple, true, new CollisionSkin(new Sphere(Vector3.Zero, 5)));
            unit.CollisionBody.TangentPosition = Vector3.Zero;
            unit.CollisionBody.MaxSpeed = 60;
            unit.CollisionBody.Direction = Vector3.Forward;
            engine.AddBodyObject(unit);

            Step(0.5f);

            Assert.True(Vector3.Distance(level.Center + forward * 30, unit.CollisionBody.Position) < 1e-3f);
            Assert.True(Vector3.Distance(new Vector3(0, 0, -30), unit.CollisionBody.TangentPosition) < 1e-3f);
        }
    }
}
