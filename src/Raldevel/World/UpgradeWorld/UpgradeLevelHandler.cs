using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Common;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Level;

namespace Raldevel.World.UpgradeWorld
{
    /// <summary>
    /// The still level behind the upgrade screen: no waves, no events, the world stands at its origin.
    /// </summary>
    public class UpgradeLevelHandler : ZComponent, ILevelService
    {
        private float lastTime;
        private float phaseChangedTime;
        private int phase = 1;

        /// <summary>
        /// Represents the relative coordinate system of the level.
        /// </summary>
        public CoordinateSystem Coordinates { get; private set; }

        public Vector3 CurrentPosition { get { return Vector3.Zero; } }
        public Vector3 CurrentProgressSpeed { get { return Vector3.Zero; } }
        public Vector3 LastProgressSpeed { get { return Vector3.Zero; } }

        public float EndTime { get; set; }

        public float CurrentPhaseTime { get { return lastTime - phaseChangedTime; } }

        public int Phase
        {
            get { return phase; }
            set
            {
                phase = value;
                phaseChangedTime = lastTime;
            }
        }

        /// <summary>
        /// Registers the level service and gives the bodies its coordinate system.
        /// </summary>
        /// <param name="content">The content of the upgrade screen.</param>
        public UpgradeLevelHandler(ContentManager content)
        {
            Z.Services.AddService(typeof(ILevelService), this);
            Coordinates = new CoordinateSystem();
            BodyFactory.coordinates = Coordinates;
        }

        public override void Initialize()
        {
            Coordinates.Update(Vector3.Zero, new Vector3(0, 0, 1f), Vector3.Up);
        }

        public override void Dispose()
        {
            Z.Services.RemoveService(typeof(ILevelService));
        }

        public override void Update(ZGameTime zTime)
        {
            lastTime = zTime.TotalF;
        }

        /// <summary>
        /// The upgrade level has no waves of its own; the ships on it are drawn by their engines.
        /// </summary>
        public void DrawAll(GameTime time, Camera cam)
        {
        }
    }
}
