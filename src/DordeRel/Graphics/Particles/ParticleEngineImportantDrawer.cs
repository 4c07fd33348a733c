using System;
using Microsoft.Xna.Framework;
using DordeRel.Common;

namespace DordeRel.Graphics.Particles
{
    /// <summary>
    /// Draws the engine's Important particles (glows of the players and rockets) over everything else in the game area
    /// </summary>
    public class ParticleEngineImportantDrawer : ZComponent, ICanDraw
    {
        private readonly ParticleEngine particleEngine;

        public DrawOrdering DrawOrder
        {
            get { return DrawOrdering.TransparentOnTopTop; }
        }

        public bool Visible
        {
            get { return true; }
        }

        public bool HasExpired
        {
            get { return false; }
        }

        public event EventHandler DrawOrderChanged;

        public ParticleEngineImportantDrawer(ParticleEngine particleEngine)
        {
            this.particleEngine = particleEngine;
        }

        public override void Initialize()
        {
        }

        public override void Update(ZGameTime zTime)
        {
        }

        public override void Dispose()
        {
        }

        public void Draw(GameTime gameTime, Camera cam)
        {
            particleEngine.DrawParticles(ParticleType.Important, cam);
        }
    }
}
