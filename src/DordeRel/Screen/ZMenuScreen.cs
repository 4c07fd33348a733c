using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DordeRel.Common;
using DordeRel.GUI;
using DordeRel.Input;

namespace DordeRel.Screen
{
    /// <summary>
    /// A popup menu over a darkened game: hosts the menu GUI its subclass creates.
    /// </summary>
    public abstract class ZMenuScreen : GameScreen
    {
        protected ContentManager content;

        /// <summary>
        /// The GUI shown; subclasses may swap it for another one.
        /// </summary>
        protected InputUIManager gUIManager;

        /// <summary>
        /// How dark the screens below get, from 0 to 1.
        /// </summary>
        protected float blackAmount = 0.5f;

        protected ZMenuScreen(ContentManager content)
        {
            this.content = content;
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>
        /// Creates the menu GUI of the screen.
        /// </summary>
        protected abstract InputUIManager CreateGui();

        public override void LoadContent()
        {
            gUIManager = CreateGui();
            gUIManager.Initialize();
        }

        public override void UnloadContent()
        {
            gUIManager.Dispose();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            gUIManager.Update(new ZGameTime(gameTime));
        }

        public override void HandleInput(IInputService input)
        {
            gUIManager.HandleInput(input, -1);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.FadeBackBufferToBlack(blackAmount * TransitionAlpha);
            gUIManager.Draw(gameTime, null);
        }

        public override void GameWindowResized()
        {
            gUIManager.GameWindowResized(Z.DisplayArea);
        }
    }
}
