using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using Raldevel.Story;

namespace DordeRel.Graphics.Particles
{
    /// <summary>
    /// Updates and draws the particles and sprite bullets of a screen, and the particle systems:
    /// one built-in system per SpecialParticleType, then the ones added through AddParticleSystem
    /// </summary>
    public class ParticleEngine : ZComponent, IParticle2DService, ICanDraw
    {
        /// <summary>
        /// How the particles of a built-in system look
        /// </summary>
        private struct Looks
        {
            public readonly string Texture;
            public readonly float Seconds, StartSize, EndSize;
            public readonly Color StartColor, EndColor;
            public readonly bool Additive;

            public Looks(string texture, float seconds, float startSize, float endSize, Color startColor, Color endColor, bool additive)
            {
                Texture = texture;
                Seconds = seconds;
                StartSize = startSize;
                EndSize = endSize;
                StartColor = startColor;
                EndColor = endColor;
                Additive = additive;
            }
        }

        /// <summary>
        /// Looks of the built-in systems, in SpecialParticleType order
        /// </summary>
        private static readonly Looks[] specialLooks =
        {
            new Looks("smoke", 1.5f, 20f, 60f, new Color(120, 120, 120, 150), new Color(60, 60, 60, 0), false),
            new Looks("smoke", 3f, 60f, 200f, new Color(100, 100, 100, 180), new Color(40, 40, 40, 0), false),
            new Looks("smoke", 3f, 80f, 240f, new Color(90, 90, 90, 180), new Color(40, 40, 40, 0), false),
            new Looks("smoke", 1f, 10f, 40f, new Color(200, 200, 200, 100), new Color(100, 100, 100, 0), false),
            new Looks("snow", 6f, 6f, 6f, Color.White, new Color(255, 255, 255, 0), false),
            new Looks("explosion", 0.8f, 40f, 120f, new Color(255, 200, 120), new Color(255, 60, 0, 0), true),
            new Looks("fire", 0.25f, 20f, 5f, new Color(255, 160, 40), new Color(255, 20, 0, 0), true),
            new Looks("fire", 0.25f, 16f, 4f, new Color(120, 180, 255), new Color(0, 40, 255, 0), true),
            new Looks("fire", 0.2f, 15f, 5f, new Color(150, 200, 255), new Color(40, 80, 255, 0), true),
            new Looks("fire", 0.8f, 60f, 20f, new Color(255, 160, 40), new Color(255, 20, 0, 0), true),
            new Looks("rain", 2f, 4f, 4f, new Color(180, 180, 255, 128), new Color(180, 180, 255, 0), false),
            new Looks("fire", 1f, 80f, 30f, new Color(255, 140, 30), new Color(200, 10, 0, 0), true),
            new Looks("spark", 0.4f, 6f, 2f, new Color(255, 255, 200), new Color(255, 120, 0, 0), true),
            new Looks("spark", 0.3f, 5f, 2f, new Color(255, 255, 220), new Color(255, 100, 0, 0), true),
        };

        private readonly List<ParticleBase> particles = new List<ParticleBase>(4096);
        private readonly List<ParticleSystem2> systems = new List<ParticleSystem2>();
        private readonly List<SpecialParticleType> startedTypes = new List<SpecialParticleType>();
        private SpriteBatch spriteBatch;
        private ICameraService cameraService;
        private Vector3 gravity;
        private float time;

        /// <summary>
        /// Roll added to the rotation of every sprite
        /// </summary>
        public float AbsoluteAngle { get; set; }

        public DrawOrdering DrawOrder
        {
            get { return DrawOrdering.TransparentEffect; }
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

        /// <summary>
        /// Particles and bullets alive, plus the living particles of every system
        /// </summary>
        public int ParticleCount
        {
            get
            {
                int count = particles.Count;
                foreach (ParticleSystem2 system in systems)
                    count += system.Count(time);
                return count;
            }
        }

        /// <summary>
        /// Makes the built-in systems, each holding at most DataModifier.MaxParticles, and registers the particle service
        /// </summary>
        public ParticleEngine(ContentManager content)
        {
            foreach (Looks looks in specialLooks)
            {
                systems.Add(new ParticleSystem2(content, new ParticleSettings2("particles/" + looks.Texture, DataModifier.MaxParticles)
                {
                    Duration = TimeSpan.FromSeconds(looks.Seconds),
                    MaxStartSize = looks.StartSize,
                    MaxEndSize = looks.EndSize,
                    BlendState = looks.Additive ? BlendState.Additive : BlendState.NonPremultiplied
                }));
            }
            Z.Services.AddService(typeof(IParticle2DService), this);
        }

        public override void Initialize()
        {
            spriteBatch = new SpriteBatch(Z.GraphicsDevice);
            cameraService = (ICameraService)Z.Services.GetService(typeof(ICameraService));
            IGraphicsContainerService container = (IGraphicsContainerService)Z.Services.GetService(typeof(IGraphicsContainerService));
            container.AddObject(this);
        }

        public override void Dispose()
        {
            Z.Services.RemoveService(typeof(IParticle2DService));
            if (spriteBatch != null)
                spriteBatch.Dispose();
        }

        public void AddParticle(ParticleBase particle)
        {
            particles.Add(particle);
        }

        public int AddParticleSystem(ParticleSystem2 particleSystem)
        {
            systems.Add(particleSystem);
            return systems.Count - 1;
        }

        public void AddSpecialParticle(SpecialParticleType type, Vector3 position, Vector3 velocity)
        {
            Looks looks = specialLooks[(int)type];
            ParticleStruct particle = new ParticleStruct(position, velocity, looks.StartColor, looks.EndColor, Vector2.One,
                                                         ZRnd.G.NextAngle(), ZRnd.G.NextFloatBetween(0.5f, 1f), 1, (int)type);
            AddSpecialParticle(ref particle);
        }

        public void AddSpecialParticle(ref ParticleStruct particle)
        {
            particle.StartTime = time;
            systems[particle.SystemIndex].Add(ref particle);
        }

        /// <summary>
        /// Adds one spark of a spark line: it sets off after the delay along the line's path, darker the further back it is
        /// </summary>
        public void AddSparkLineParticle(Vector3 position, Vector3 velocity, float delay, float darkening, bool newLine)
        {
            Looks looks = specialLooks[(int)SpecialParticleType.SparkLine];
            ParticleStruct particle = new ParticleStruct(position, velocity, Color.Lerp(looks.StartColor, Color.Black, darkening),
                                                         looks.EndColor, newLine ? new Vector2(1.5f, 1) : Vector2.One, 0, 1, 1,
                                                         (int)SpecialParticleType.SparkLine);
            particle.StartTime = time + delay;
            systems[particle.SystemIndex].Add(ref particle);
        }

        /// <summary>
        /// Gravity pulling the built-in particles
        /// </summary>
        public void SetGravity(Vector3 gravity)
        {
            this.gravity = gravity;
        }

        /// <summary>
        /// Keeps emitting particles of the type over the view, as weather
        /// </summary>
        public void StartParticles(SpecialParticleType type)
        {
            startedTypes.Add(type);
        }

        public override void Update(ZGameTime zTime)
        {
            time += zTime.F;
            for (int i = particles.Count - 1; i >= 0; --i)
            {
                if (!particles[i].Update(zTime))
                {
                    particles[i] = particles[particles.Count - 1];
                    particles.RemoveAt(particles.Count - 1);
                }
            }

            foreach (SpecialParticleType type in startedTypes)
            {
                Camera cam = cameraService.CurrentCamera;
                Vector3 toCamera = cam.Position - cam.LookAt;
                AddSpecialParticle(type, cam.LookAt + toCamera / 2 + ZRnd.G.NextNormalVector() * 1000, -Vector3.Normalize(toCamera) * 300);
            }
        }

        /// <summary>
        /// Draws the particle systems, then the additive, normal and on-top particles
        /// </summary>
        public void Draw(GameTime gameTime, Camera cam)
        {
            for (int i = 0; i < systems.Count; i++)
            {
                systems[i].Draw(spriteBatch, cam, time, i < specialLooks.Length ? gravity : Vector3.Zero, AbsoluteAngle);
            }
            DrawParticles(ParticleType.Additive, cam);
            DrawParticles(ParticleType.Normal, cam);
            DrawParticles(ParticleType.OnTop, cam);
        }

        /// <summary>
        /// Draws the particles of one type: sprites from StupidTextureLinker.Textures, texts in their font
        /// </summary>
        public void DrawParticles(ParticleType type, Camera cam)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, type == ParticleType.Additive ? BlendState.Additive : BlendState.NonPremultiplied);
            foreach (ParticleBase particle in particles)
            {
                if (particle.ParticleType != type)
                    continue;

                Vector2 screen;
                float pixelsPerUnit;
                if (!cam.Project(particle.Position, out screen, out pixelsPerUnit))
                    continue;

                Color color = particle.Color;
                color.A = (byte)(color.A * MathHelper.Clamp(particle.Alpha, 0, 1));
                ParticleText text = particle as ParticleText;
                if (text != null)
                {
                    spriteBatch.DrawString(StupidTextureLinker.Fonts[text.Font], text.UseText ? text.Text : text.TextNumber.ToString(), screen,
                                           color, particle.Rotation + AbsoluteAngle, particle.Offset, particle.Scale * pixelsPerUnit, SpriteEffects.None, 0);
                }
                else
                {
                    spriteBatch.Draw(StupidTextureLinker.Textures[particle.TextureIndex], screen, particle.SourceRect,
                                     color, particle.Rotation + AbsoluteAngle, particle.Offset, particle.Scale * pixelsPerUnit, SpriteEffects.None, 0);
                }
            }
            spriteBatch.End();
        }
    }
}
