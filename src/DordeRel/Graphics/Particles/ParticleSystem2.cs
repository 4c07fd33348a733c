using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRel.Graphics.Particles
{
    /// <summary>
    /// A ring of particles sharing one texture; each fades from its start to its end colour and size over its life
    /// </summary>
    public class ParticleSystem2
    {
        private readonly ParticleStruct[] particles;
        private readonly Texture2D texture;
        private readonly Vector2 origin;
        private int next;

        public ParticleSettings2 Settings { get; private set; }

        public ParticleSystem2(ContentManager content, ParticleSettings2 settings)
        {
            Settings = settings;
            texture = content.Load<Texture2D>(settings.TextureName);
            origin = new Vector2(texture.Width, texture.Height) / 2;
            particles = new ParticleStruct[System.Math.Max(settings.MaxParticles, 1)];
        }

        /// <summary>
        /// Particles alive at the given time
        /// </summary>
        public int Count(float time)
        {
            int count = 0;
            for (int i = 0; i < particles.Length; i++)
            {
                if (particles[i].Life > 0 && time - particles[i].StartTime < LifeTime(ref particles[i]))
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Adds a particle, replacing the oldest when the ring is full
        /// </summary>
        public void Add(ref ParticleStruct particle)
        {
            particles[next] = particle;
            next = (next + 1) % particles.Length;
        }

        private float LifeTime(ref ParticleStruct particle)
        {
            return (float)Settings.Duration.TotalSeconds * particle.Life;
        }

        /// <summary>
        /// Draws the living particles; the sprite batch must not be begun
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Camera cam, float time, Vector3 gravity, float angle)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, Settings.BlendState);
            for (int i = 0; i < particles.Length; i++)
            {
                float age = time - particles[i].StartTime;
                float life = LifeTime(ref particles[i]);
                if (particles[i].Life <= 0 || age < 0 || age >= life)
                    continue;

                float t = age / life;
                Vector3 position = particles[i].Position + particles[i].Velocity * age + gravity * (age * age / 2);
                Vector2 screen;
                float pixelsPerUnit;
                if (!cam.Project(position, out screen, out pixelsPerUnit))
                    continue;

                float size = MathHelper.Lerp(particles[i].Size.X * Settings.MaxStartSize, particles[i].Size.Y * Settings.MaxEndSize, t);
                Vector2 scale = new Vector2(1, particles[i].Aspect) * (size * pixelsPerUnit / texture.Width);
                spriteBatch.Draw(texture, screen, null, Color.Lerp(particles[i].StartColor, particles[i].EndColor, t),
                                 particles[i].Rotation + angle, origin, scale, SpriteEffects.None, 0);
            }
            spriteBatch.End();
        }
    }
}
