/*
 * A full-viewport image screen that loads one menu texture and fades it over half a second in each
 * direction.
 */
#region using statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
#endregion

namespace DordeRel.Screen
{
    class BackgroundScreen : GameScreen
    {
        #region Declaration Section
        ContentManager content;
        Texture2D backgroundTexture;
        #endregion

        #region Constructor

        public BackgroundScreen()
            : base()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region LoadContent and UnloadContent

        public override void LoadContent()
        {
            // The ContentManager is created once and reused if LoadContent runs again;
            // UnloadContent releases everything it loaded.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            backgroundTexture = content.Load<Texture2D>(@"menu\mainmenu");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }
        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen whatever the caller says, so the base update
            // never treats this screen as covered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            spriteBatch.Begin();
            // Grey tint with all three channels equal to TransitionAlpha: the image shows at full
            // colour at 1 and darkens toward black as the value falls.
            spriteBatch.Draw(backgroundTexture, fullscreen, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
            spriteBatch.End();
        }

        public override void GameWindowResized()
        {
        }

        #endregion
    }
}
