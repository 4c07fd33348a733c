using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics.Particles;

namespace Raldevel.Graphics
{
    /// <summary>
    /// The particle systems the explosions and weapons share
    /// </summary>
    public static class ExplosionEngine
    {
        /// <summary>
        /// Index of the muzzle flash particle system
        /// </summary>
        public static int FlareIndex;

        /// <summary>
        /// Adds the shared systems to the screen's particle service
        /// </summary>
        public static void LoadContent(ContentManager content)
        {
            IParticle2DService particleService = (IParticle2DService)Z.Services.GetService(typeof(IParticle2DService));
            FlareIndex = particleService.AddParticleSystem(new ParticleSystem2(content, new ParticleSettings2("particles/flare", 300)
            {
                BlendState = BlendState.Additive,
                Duration = TimeSpan.FromSeconds(0.08),
                MaxStartSize = 300,
                MaxEndSize = 300
            }));
        }
    }
}
