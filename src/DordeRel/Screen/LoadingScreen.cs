/*
 * Replaces the current screens with a transitional screen that loads the target screens' content
 * on a background thread and then swaps them in. The static Load exits every screen that does not
 * ignore focus and adds the loading screen. Update starts the worker on its first call, and Draw
 * detects when the exited screens are gone. Once both that and loading are done, Update removes
 * this screen and adds the loaded ones. When loading is marked slow, it also draws an animated,
 * centred Loading text.
 */
#region using statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Threading;
using DordeRel.Graphics;
#endregion

namespace DordeRel.Screen
{
    public class LoadingScreen : GameScreen
    {
        #region Declaration Section
        /// <summary>
        /// Seconds into the current one-second text animation cycle.
        /// </summary>
        double timeD = 0;
        readonly bool loadingIsSlow;
        /// <summary>
        /// Set by Draw, while loadCompleted is set by the worker thread; Update needs both before
        /// swapping screens.
        /// </summary>
        bool otherScreensAreGone;
        bool loadCompleted;
        readonly GameScreen[] screensToLoad;
        Thread screenloader;
        #endregion

        #region Constructor

        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
        }
        #endregion

        #region Load Method
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                                              PlayerIndex? controllingPlayer,
                                                              params GameScreen[] screensToLoad)
        {
            foreach (GameScreen screen in screenManager.GetScreens())
            {
                // Screens flagged IgnoreFocus stay alive across the load; every other screen is
                // asked to exit.
                if (screen.IgnoreFocus)
                    continue;
                screen.ExitScreen();
            }
            
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad);

            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // After the worker finishes, loadCompleted is true, so this branch does not start a
            // second worker.
            if (screenloader == null && !loadCompleted)
            {
                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen == null)
                        continue;
                    // SetupPreload runs on the game thread for each non-null screen before
                    // LoadContent runs on the worker.
                    screen.SetupPreload();
                }
                screenloader = new Thread(Load);
                screenloader.Start();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (loadCompleted && otherScreensAreGone)
            {
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                }
                // Resetting elapsed time stops the new screens' first update from seeing the
                // loading time as one large step.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Worker-thread body: gives each screen this ScreenManager before LoadContent, because the
        /// screens have not yet been added to the manager.
        /// </summary>
        public void Load()
        {
            foreach (GameScreen screen in screensToLoad)
            {
                screen.ScreenManager = ScreenManager;
                screen.LoadContent();
            }
            screenloader = null;
            loadCompleted = true;
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            if (ScreenState == ScreenState.Active)
            {
                // The other screens count as gone when this is the only screen, or when the single
                // other screen is an IgnoreFocus screen; the index picks whichever of slots 0 and
                // 1 is not this screen.
                if (ScreenManager.GetScreens().Length == 1 ||
                    (ScreenManager.GetScreens().Length == 2 &&
                        ScreenManager.GetScreens()[ScreenManager.GetScreens()[0] == this ? 1 : 0].IgnoreFocus))
                {
                    otherScreensAreGone = true;
                }
            }

            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                int newFont = ScreenManager.Font;

                timeD += gameTime.ElapsedGameTime.TotalSeconds;
                // Wraps after passing one second, and each quarter second adds a dot; for example,
                // timeD 0.6 shows "Loading..".
                if (timeD > 1.0)
                    timeD = 0.0;

                string text;
                if (timeD < 0.25)
                    text = "Loading";
                else if (timeD < 0.5)
                    text = "Loading.";
                else if (timeD < 0.75)
                    text = "Loading..";
                else
                    text = "Loading...";

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = StupidTextureLinker.Fonts[newFont].MeasureString(text);
                // Centres the text by halving the viewport space left around it.
                Vector2 textPosition = (viewportSize - textSize) / 2;
                Color color = Color.White * TransitionAlpha;

                spriteBatch.Begin();
                spriteBatch.DrawString(StupidTextureLinker.Fonts[newFont], text, textPosition, color);
                spriteBatch.End();
            }
        }

        #endregion

        public override void GameWindowResized()
        {
        }

        public override void ExitScreen()
        {
            base.ExitScreen();

            // Exiting also unloads the content of every screen this loader was given.
            foreach (GameScreen screen in screensToLoad)
                screen.UnloadContent();
        }
    }
}
