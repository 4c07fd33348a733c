/*
 * Configures the base particle system so each particle stays where it was emitted, with zero
 * velocity and gravity, and swells from a start size of 14–15 to an end size of 105–132 over about
 * 0.17 seconds, drawn with additive blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DordeRel.Graphics.Particles
{
    class SparkParticle : ParticleSystem
    {
        public SparkParticle(ContentManager content)
            : base(content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "orangethruster";

            settings.MaxParticles = 150;

            settings.Duration = TimeSpan.FromSeconds(.17f);

            settings.DurationRandomness = .005f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0;

            settings.Gravity = new Vector3(0, 0, 0);

            // The minimum and maximum colours are both opaque white, so particles get no colour
            // variation.
            settings.MinColor = new Color(255, 255, 255, 255);
            settings.MaxColor = new Color(255, 255, 255, 255);

            settings.MinStartSize = 14;
            settings.MaxStartSize = 15;

            settings.MinEndSize = 105;
            settings.MaxEndSize = 132;

            // Use additive blending.
            settings.BlendState = BlendState.Additive;
        }

    }
}
