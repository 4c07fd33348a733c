using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Screen;
using Raldevel.Result;
using Raldevel.Screen;

namespace Raldevel.Gui.Popup
{
    /// <summary>
    /// Asks at the end of a score attack game whether to save its replay, then goes on to the game over menu
    /// (or to the main menu when the game was cleared).
    /// </summary>
    public class SaveReplayGui : ZMenuGui
    {
        enum ButtonFunctions { Yes, No }

        private readonly bool fromGameOver;

        public SaveReplayGui(SpriteBatch spriteBatch, ContentManager content, ScreenManager screenManager, GameScreen owner, bool fromGameOver)
            : base(spriteBatch, content, "Save replay?", screenManager, owner, false)
        {
            this.fromGameOver = fromGameOver;
        }

        protected override int ButtonCount
        {
            get { return 2; }
        }

        protected override void GoBack()
        {
            QuitScreen();
        }

        protected override void ButtonPressed(int i)
        {
            if (i == (int)ButtonFunctions.Yes)
            {
                ReplayRecord.CurrentReplay.SaveReplay(ReplayRecord.CurrentReplay.Score);
            }
            QuitScreen();
        }

        private void QuitScreen()
        {
            if (fromGameOver)
            {
                screenManager.AddScreen(new GameOverScreen(content), null);
                screenManager.RemoveScreen(owner);
            }
            else
            {
                LoadingScreen.Load(screenManager, false, null, new MainMenuScreen(content));
            }
        }

        protected override void ButtonTextures(out string normal, out string selected, out string pressed)
        {
            normal = "buttons/emptytexture";
            selected = "buttons/menubuttonselected";
            pressed = "buttons/menubuttonpressed";
        }

        protected override void Fonts(out string normal, out string selected, out string header, out string tooltipFont)
        {
            normal = "upgrademenufont";
            selected = "menuselect";
            header = "MainMenuHeader";
            tooltipFont = "description-font";
        }

        protected override void ButtonValues(int index, out string text, out int functionValue, out string tooltipText)
        {
            functionValue = index;
            if (index == (int)ButtonFunctions.Yes)
            {
                text = "Yes";
                tooltipText = "Save the replay of this game";
            }
            else
            {
                text = "No";
                tooltipText = "Continue without saving the replay";
            }
        }

        protected override Vector2[] ButtonArea()
        {
            return new[] { new Vector2(0.15f, 0.4f), new Vector2(0.65f, 0.52f) };
        }
    }
}
