using System;
using System.Collections.Generic;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Raldevel.Graphics;
using Raldevel.Story;
using SkinnedModel;
using Xunit;

namespace Saviors.Tests
{
    public class GraphicsTests
    {
        private static ZGameTime Seconds(float seconds)
        {
            return new ZGameTime(0, TimeSpan.FromSeconds(seconds).Ticks);
        }

        [Fact]
        public void PooledParticlesExpireAndRestart()
        {
            DumbAlphaParticle glow = new DumbAlphaParticle();
            Assert.True(glow.HasExpired);

            glow.Restart(Vector3.Zero, ParticleType.Normal, Vector2.One, 3, 1f, Vector2.Zero, Color.White, 0.5f, Rectangle.Empty);
            Assert.True(glow.Update(Seconds(0.6f)));
            Assert.False(glow.Update(Seconds(0.6f)));

            glow.Restart(Vector3.Zero, ParticleType.Normal, Vector2.One, 3, 1f, Vector2.Zero, Color.White, 0.5f, Rectangle.Empty);
            Assert.False(glow.HasExpired);
            glow.HasExpired = true;
            Assert.False(glow.Update(Seconds(0)));
        }

        /// <summary>
        /// Runs the body with services of its own, so that the screens' services do not clash with the test's
        /// </summary>
        private static void WithOwnServices(Action<ZContentManager> body)
        {
            ZContentManager content = new ZContentManager(TestGame.Game.Services, "Content");
            GameServiceContainer gameServices = Z.Services;
            int maxParticles = DataModifier.MaxParticles;
            Z.Services = new GameServiceContainer();
            try
            {
                body(content);
            }
            finally
            {
                Z.Services = gameServices;
                DataModifier.MaxParticles = maxParticles;
            }
        }

        [Fact]
        public void ParticleEngineDropsExpiredParticlesAndKeepsSystemsWithinTheCap()
        {
            WithOwnServices(content =>
            {
                DataModifier.MaxParticles = 5;
                ParticleEngine engine = new ParticleEngine(content);
                for (int i = 0; i < 225; i++)
                    engine.AddSpecialParticle(SpecialParticleType.Smoke, Vector3.Zero, Vector3.Up);
                Assert.Equal(5, engine.ParticleCount);

                engine.AddParticle(new DumbAlphaParticle(Vector3.Zero, ParticleType.Normal, Vector2.One, 0, 1f, Vector2.Zero));
                engine.AddParticle(new DumbAlphaParticle(Vector3.Zero, ParticleType.Important, Vector2.One, 0, 3f, Vector2.Zero));
                Assert.Equal(7, engine.ParticleCount);

                engine.Update(Seconds(2));
                Assert.Equal(1, engine.ParticleCount);
                engine.Update(Seconds(2));
                Assert.Equal(0, engine.ParticleCount);
                engine.Dispose();
            });
        }

        [Fact]
        public void SceneDrawnThroughBloomReachesTheScreen()
        {
            WithOwnServices(content =>
            {
                GraphicsContainer container = new GraphicsContainer(Z.GraphicsDevice, null, content, true);
                CameraManager cameras = new CameraManager();
                ParticleEngine particles = new ParticleEngine(content);
                cameras.Initialize();
                particles.Initialize();
                container.Initialize();
                Vector2 offset;
                int texture = StupidTextureLinker.LoadTexture("glow", TextureType.Particle, out offset);
                DumbAlphaParticle red = new DumbAlphaParticle(Vector3.Zero, ParticleType.Normal, new Vector2(4), texture, 10f, offset);
                red.Color = Color.Red;
                particles.AddParticle(red);

                container.Draw(new GameTime());
                Rectangle screen = Z.GraphicsDevice.PresentationParameters.Bounds;
                Color[] centre = new Color[1];
                Z.GraphicsDevice.GetBackBufferData(new Rectangle(screen.Center.X, screen.Center.Y, 1, 1), centre, 0, 1);
                Assert.True(centre[0].R > 0);
                Assert.Equal(0, centre[0].G + centre[0].B);

                particles.Dispose();
                cameras.Dispose();
                container.Dispose();
            });
        }

        [Fact]
        public void CameraSeesTheWholeMenuStarFieldAndNothingBehind()
        {
            if (Z.Services == null)
                Z.Services = new GameServiceContainer();
            Camera camera = new Camera { Position = new Vector3(0, 0, 1000), LookAt = Vector3.Zero };
            camera.Update();

            Assert.Equal(ContainmentType.Contains, camera.Frustum.Contains(new Vector3(0, 0, -8000)));
            Assert.Equal(ContainmentType.Contains, camera.Frustum.Contains(new Vector3(2000, -2000, -7900)));
            Assert.Equal(ContainmentType.Disjoint, camera.Frustum.Contains(new Vector3(0, 0, 1500)));
        }

        [Fact]
        public void TwoWayAnimationPlaysBackInsteadOfWrapping()
        {
            Matrix first = Matrix.CreateTranslation(1, 0, 0);
            Matrix second = Matrix.CreateTranslation(2, 0, 0);
            AnimationClip clip = new AnimationClip(TimeSpan.FromSeconds(1), new List<Keyframe>
            {
                new Keyframe(0, TimeSpan.Zero, first),
                new Keyframe(0, TimeSpan.FromSeconds(0.5), second)
            });
            SkinningData data = new SkinningData(new Dictionary<string, AnimationClip> { { "walk", clip } },
                new List<Matrix> { Matrix.Identity }, new List<Matrix> { Matrix.Identity }, new List<int> { -1 });

            AnimationPlayer wrapping = new AnimationPlayer(data);
            AnimationPlayer twoWay = new AnimationPlayer(data) { TwoWayAnimationLoop = true };
            foreach (AnimationPlayer player in new[] { wrapping, twoWay })
            {
                player.StartClip(clip);
                player.Update(TimeSpan.FromSeconds(0.6), true, Matrix.Identity);
                Assert.Equal(second, player.GetWorldTransforms()[0]);
                player.Update(TimeSpan.FromSeconds(0.6), true, Matrix.Identity);
            }
            Assert.Equal(first, wrapping.GetSkinTransforms()[0]);
            Assert.Equal(second, twoWay.GetSkinTransforms()[0]);

            twoWay.Update(TimeSpan.FromSeconds(0.5), true, Matrix.Identity);
            Assert.Equal(first, twoWay.GetSkinTransforms()[0]);
        }

        [Fact]
        public void SoundServiceClampsVolumeAndPanAndKeepsImportantSounds()
        {
            SoundService sounds = (SoundService)TestGame.Game.Services.GetService(typeof(ISoundService));
            System.Threading.SpinWait.SpinUntil(() => sounds.Playing == 0, 2000);
            int laser = sounds.RegisterSounds("laser");
            Assert.Equal(laser, sounds.RegisterSounds("laser"));
            Assert.Equal(-1, sounds.RegisterSounds(""));

            sounds.PlaySound(laser, 1.6f * 0.65f, -3f);
            sounds.PlaySound(-1, 1f);
            Assert.Equal(1, sounds.Playing);

            for (int i = 0; i < SoundService.MaxVoices + 5; i++)
                sounds.PlaySound(laser, 1f, 0.5f);
            Assert.Equal(SoundService.MaxVoices, sounds.Playing);
            int important = sounds.RegisterImportantSounds("levelup");
            sounds.PlayImportantSound(important, 2f, 2f);
            Assert.Equal(SoundService.MaxVoices, sounds.Playing);
        }

        [Fact]
        public void SoundsBeyondTheDevicesVoicesAreDropped()
        {
            SoundService sounds = new SoundService(TestGame.Game.Content);
            int laser = sounds.RegisterSounds("laser");
            System.Reflection.PropertyInfo available = typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool")
                .GetProperty("SoundsAvailable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            List<SoundEffectInstance> loops = new List<SoundEffectInstance>();
            while ((bool)available.GetValue(null))
            {
                loops.Add(sounds.CreateLoopingInstance(laser));
                loops[loops.Count - 1].Play();
            }
            sounds.PlaySound(laser, 1f);
            Assert.Equal(0, sounds.Playing);
            loops.ForEach(l => l.Dispose());
        }

        [Fact]
        public void MusicServiceSwitchesSongsByNameAfterTheFade()
        {
            MusicService music = (MusicService)TestGame.Game.Services.GetService(typeof(IMusicService));
            music.KillMusic();
            music.PlaySong("zbriefing", 0.1f, true);
            Assert.Equal("zbriefing", music.CurrentSong);

            music.PlaySong("zfanfaari", 1f, false);
            music.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5)));
            Assert.Equal("zbriefing", music.CurrentSong);
            music.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.6)));
            Assert.Equal("zfanfaari", music.CurrentSong);

            music.PlaySong("", 0.5f, false);
            music.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.6)));
            Assert.Null(music.CurrentSong);

            music.ResumeMenuMusic();
            Assert.Equal(MusicService.MenuSong, music.CurrentSong);
        }
    }
}
