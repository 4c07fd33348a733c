/*
 * Shows a warning popup before a mode starts. The constructor picks the message text from the
 * layout, and CreateGui passes that text, the layout and the survivalShips flag to a new
 * TutorialWarningGui. The constructor also sets blackAmount to 0.85.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Screen;
using DordeRel.Graphics;
using DordeRel.Common;
using DordeRel.Input;
using Raldevel.Gui.Popup;
using DordeRel.GUI;
using Raldevel.Gui;

namespace Raldevel.Screen
{
    public class TutorialWarningScreen : ZMenuScreen
    {
        TutorialWarningGui.TutorialWarningLayout layout;
        readonly bool survivalShips;
        string title;

        public TutorialWarningScreen(TutorialWarningGui.TutorialWarningLayout layout,bool survivalShips,ContentManager content)
            : base(content)
        {
            this.layout = layout;
            this.survivalShips = survivalShips;
            // Each of the four handled layouts has its own message. Any other layout value leaves
            // title null when it reaches the GUI.
            switch (layout)
            {
                case TutorialWarningGui.TutorialWarningLayout.NoTutorial:
                    title = "It is highly recommended to play through the tutorial first."; break;
                case TutorialWarningGui.TutorialWarningLayout.NoStoryMode:
                    title = "It is recommended to start with story mode instead if you are new to the game.";break;
                case TutorialWarningGui.TutorialWarningLayout.NoClear:
                    title = "It is recommended to finish one playthrough of the game before playing practise mode."; break;
                case TutorialWarningGui.TutorialWarningLayout.OldGameInProgress:
                    title = "An old game is already in progress. Starting a new game will overwrite your previously saved one."; break;
            }
            // blackAmount is an inherited field; this screen sets it to 0.85.
            blackAmount = 0.85f;
        }


        #region GUI Management

        protected override InputUIManager CreateGui()
        {
            return new TutorialWarningGui(ScreenManager.SpriteBatch, content,title, ScreenManager, this, false, layout, survivalShips);
        }
        #endregion
    }
}
