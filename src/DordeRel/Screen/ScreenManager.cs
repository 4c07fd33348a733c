using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Input;

namespace DordeRel.Screen
{
    /// <summary>
    /// Keeps the stack of screens: updates them all, gives the input to the top focused screen,
    /// and draws them bottom first.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        private readonly List<GameScreen> screens = new List<GameScreen>();
        private readonly List<GameScreen> screensToUpdate = new List<GameScreen>();
        private bool isInitialized;
        private Texture2D blankTexture;

        /// <summary>
        /// The sprite batch every screen draws with.
        /// </summary>
        public SpriteBatch SpriteBatch { get; private set; }

        /// <summary>
        /// The index of the loading screen's font in StupidTextureLinker.Fonts.
        /// </summary>
        public int Font { get; private set; }

        public ScreenManager(Game game)
            : base(game)
        { }

        public override void Initialize()
        {
            base.Initialize();
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            blankTexture = new Texture2D(GraphicsDevice, 1, 1);
            blankTexture.SetData(new[] { Color.White });
            Font = StupidTextureLinker.LoadFont("fonts/MainMenuFont");

            foreach (GameScreen screen in GetScreens())
            {
                if (!screen.Preloaded)
                    screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in GetScreens())
                screen.UnloadContent();
        }

        public override void Update(GameTime gameTime)
        {
            IInputService input = (IInputService)Z.Services.GetService(typeof(IInputService));

            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.IgnoreFocus)
                    continue;

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        if (input != null)
                            screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }

                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in GetScreens())
            {
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.Draw(gameTime);
            }
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer = null)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized && !screen.Preloaded)
                screen.LoadContent();

            screens.Add(screen);
        }

        /// <summary>
        /// Removes the screen at once and unloads its content.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
                screen.UnloadContent();

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// Darkens the whole back buffer: 0 leaves it as it is, 1 makes it black.
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            GraphicsDevice.Viewport = new Viewport(GraphicsDevice.PresentationParameters.Bounds);
            SpriteBatch.Begin();
            SpriteBatch.Draw(blankTexture, GraphicsDevice.PresentationParameters.Bounds, Color.Black * alpha);
            SpriteBatch.End();
        }

        /// <summary>
        /// A copy of the screens, bottom first.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }
    }
}
