using System;
using Microsoft.Xna.Framework;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Input;
using DordeRel.Screen;
using Raldevel.Screen;
using Saviors.Saviors.Common;

namespace Raldevel
{
    /// <summary>
    /// The game: sets up the graphics from the settings, the game-wide services, the input and the screens.
    /// </summary>
    public class SaviorsGame : ZGame
    {
        private readonly GraphicsDeviceManager graphics;
        private readonly ScreenManager screenManager;

        public SaviorsGame()
        {
            Z.Game = this;
            Z.Services = Services;
            Services.AddService(typeof(ISteamService), new SteamService());
            HighScoreClient highScoreClient = new HighScoreClient();
            Services.AddService(typeof(IHighScoreClient), highScoreClient);

            graphics = new GraphicsDeviceManager(this);
            ApplySettings();
            Content = new ZContentManager(Services, "Content");
            TargetElapsedTime = new TimeSpan(169400);
            IsMouseVisible = true;

            Services.AddService(typeof(ISoundService), new SoundService(Content));
            MusicService music = new MusicService(this, Content);
            Components.Add(music);
            Services.AddService(typeof(IMusicService), music);

            Components.Add(new InputManager(this));
            screenManager = new ScreenManager(this);
            Components.Add(screenManager);
            HighScoreServerService highScores = new HighScoreServerService(this, highScoreClient, screenManager);
            Components.Add(highScores);
            Services.AddService(typeof(IHighScoreServerService), highScores);
        }

        protected override void Initialize()
        {
            Z.GraphicsDevice = GraphicsDevice;
            Z.DisplayArea = GraphicsDevice.PresentationParameters.Bounds;
            StupidTextureLinker.Initialize(new ZContentManager(Services, "Content"));
            base.Initialize();
            screenManager.AddScreen(new MainMenuScreen(Content), null);
        }

        /// <summary>
        /// Applies the graphics settings again and tells every screen.
        /// </summary>
        public override void ResetGraphics()
        {
            ApplySettings();
            graphics.ApplyChanges();
            Z.DisplayArea = GraphicsDevice.PresentationParameters.Bounds;
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.GameWindowResized();
        }

        private void ApplySettings()
        {
            GlobalSettings settings = GlobalSettings.GetSettings;
            graphics.PreferredBackBufferWidth = settings.ResolutionWidth;
            graphics.PreferredBackBufferHeight = settings.ResolutionHeight;
            graphics.IsFullScreen = settings.DisplayMode != DisplayModeEnum.Windowed;
            graphics.HardwareModeSwitch = settings.DisplayMode == DisplayModeEnum.Fullscreen;
            graphics.SynchronizeWithVerticalRetrace = settings.VerticalSync;
            graphics.PreferMultiSampling = settings.AntiAliasing;
        }
    }
}
