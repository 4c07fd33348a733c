using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DordeRel.Common;
using DordeRel.Graphics;
using NFysics.Common;
using Raldevel.Level;

namespace Raldevel.World
{
    /// <summary>
    /// The scenery of a stage and the play area: the part of the level plane the camera sees
    /// </summary>
    public class WorldEngine : ZComponent, IWorldService
    {
        private readonly ContentManager content;
        private readonly List<IZUpdateableExpiring> updatedObjects = new List<IZUpdateableExpiring>();
        private ILevelService levelService;
        private ICameraService cameraService;
        private IGraphicsContainerService graphicsService;
        private readonly Vector3[] corners = new Vector3[4];
        private readonly List<Wall> walls = new List<Wall>();

        /// <summary>
        /// The lights every model of the stage is lit with
        /// </summary>
        public LightSettings LightSettings { get; private set; }

        public Vector3 TopLeft { get { return corners[0]; } }
        public Vector3 TopRight { get { return corners[1]; } }
        public Vector3 BottomLeft { get { return corners[2]; } }
        public Vector3 BottomRight { get { return corners[3]; } }

        public WorldEngine(ContentManager content)
        {
            this.content = content;
            LightSettings = LightSettings.Default();
            Z.Services.AddService(typeof(IWorldService), this);
        }

        public override void Initialize()
        {
            levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            cameraService = (ICameraService)Z.Services.GetService(typeof(ICameraService));
            graphicsService = (IGraphicsContainerService)Z.Services.GetService(typeof(IGraphicsContainerService));
            // the player manager places its camera only in its first Update, after it keeps the ships inside the play area
            Camera cam = cameraService.CurrentCamera;
            cam.Up = levelService.Coordinates.Forward;
            cam.Position = levelService.CurrentPosition + levelService.Coordinates.Up * 700f - levelService.Coordinates.Forward * 125f;
            cam.LookAt = levelService.CurrentPosition - levelService.Coordinates.Forward * 20;
            cam.Update();
            for (int i = 0; i < 4; i++)
                walls.Add(new Wall(Vector3.Zero, Vector3.Zero, 0));
            ((IPhysicsService)Z.Services.GetService(typeof(IPhysicsService))).SetWalls(walls);
            UpdateGameArea();
        }

        public override void Dispose()
        {
            Z.Services.RemoveService(typeof(IWorldService));
        }

        /// <summary>
        /// Makes a scenery object from its model path; the first folder says what kind it is:
        /// skybox, water, atmosphere, portal, anything else is a shadered terrain object
        /// </summary>
        public void GenerateWorldObject(string objectName, Vector3 position)
        {
            DrawableObject worldObject;
            switch (objectName.Split(Path.DirectorySeparatorChar)[0].ToLowerInvariant())
            {
                case "skybox":
                    worldObject = new SkyBox(position, objectName, content);
                    break;
                case "water":
                    worldObject = new WaterObject(position, objectName, content);
                    break;
                case "atmosphere":
                    worldObject = new WorldAtmosphereObject(position, objectName, content);
                    break;
                case "portal":
                    worldObject = new RotatingPortal(position, objectName, objectName + "ring", objectName + "ring2", content, LightSettings);
                    break;
                default:
                    worldObject = new WorldShaderedObject(position, objectName, content);
                    break;
            }
            graphicsService.AddObject(worldObject);
            if (worldObject is IZUpdateableExpiring)
                updatedObjects.Add((IZUpdateableExpiring)worldObject);
        }

        public override void Update(ZGameTime zTime)
        {
            for (int i = updatedObjects.Count - 1; i >= 0; i--)
            {
                if (!updatedObjects[i].Update(zTime))
                    updatedObjects.RemoveAt(i);
            }
            UpdateGameArea();
        }

        /// <summary>
        /// How far a point on the level plane (in plane coordinates) is outside the play area; 0 inside
        /// </summary>
        public float DistanceFromGameArea(Vector3 vector)
        {
            float z = MathHelper.Clamp(vector.Z, TopLeft.Z, BottomLeft.Z);
            float along = (z - TopLeft.Z) / (BottomLeft.Z - TopLeft.Z);
            float left = MathHelper.Lerp(TopLeft.X, BottomLeft.X, along);
            float right = MathHelper.Lerp(TopRight.X, BottomRight.X, along);
            float dx = Math.Max(Math.Max(left - vector.X, vector.X - right), 0);
            float dz = vector.Z - z;
            return (float)Math.Sqrt(dx * dx + dz * dz);
        }

        /// <summary>
        /// Casts the corners of the view onto the level plane and sorts them into top/bottom and left/right
        /// </summary>
        private void UpdateGameArea()
        {
            Camera cam = cameraService.CurrentCamera;
            CoordinateSystem coordinates = levelService.Coordinates;
            Plane plane = new Plane(coordinates.Up, -Vector3.Dot(coordinates.Up, coordinates.Center));
            Matrix toWorld = Matrix.Invert(cam.ViewProjectionMatrix);
            Vector3[] points = new Vector3[4];
            for (int i = 0; i < 4; i++)
            {
                Vector4 near4 = Vector4.Transform(new Vector4(i % 2 == 0 ? -1 : 1, i < 2 ? 1 : -1, 0, 1), toWorld);
                Vector4 far4 = Vector4.Transform(new Vector4(i % 2 == 0 ? -1 : 1, i < 2 ? 1 : -1, 1, 1), toWorld);
                Vector3 near = new Vector3(near4.X, near4.Y, near4.Z) / near4.W;
                Vector3 far = new Vector3(far4.X, far4.Y, far4.Z) / far4.W;
                Ray ray = new Ray(near, Vector3.Normalize(far - near));
                float? distance = ray.Intersects(plane);
                points[i] = coordinates.AlignToPlane(distance.HasValue ? ray.Position + ray.Direction * distance.Value : far);
            }
            Array.Sort(points, (a, b) => a.Z.CompareTo(b.Z));
            corners[0] = points[0].X < points[1].X ? points[0] : points[1];
            corners[1] = points[0].X < points[1].X ? points[1] : points[0];
            corners[2] = points[2].X < points[3].X ? points[2] : points[3];
            corners[3] = points[2].X < points[3].X ? points[3] : points[2];
            for (int i = 0; i < walls.Count; i++)
                walls[i].Relocate(corners[i], corners[i == 0 ? 1 : i == 1 ? 3 : i == 3 ? 2 : 0]);
        }
    }
}
