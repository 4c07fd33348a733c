/*
 * Shows the "Game Results" menu page. The NewGameButtonEnum values supply both the button indexes,
 * through GetButtonIndexes, and their captions, through GetText with underscores turned into
 * spaces. ButtonPressed casts a pressed index back to the enum to set MenuPosition or call GoBack.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using Raldevel.Screen;
using Raldevel.Story;

namespace Raldevel.Gui.MainMenu
{
    public class ResultsGui: QuickMainMenu
    {
        /// <summary>
        /// Member order fixes the index each button uses; reordering changes which screen an index
        /// opens.
        /// </summary>
        private enum NewGameButtonEnum
        {
            Local_Scores,
            Online_High_Scores,
            Replays,
            Medals_And_Stats,
            Back
        }

        public ResultsGui(
            SpriteBatch spriteBatch, 
            ContentManager content
            )
            : base(spriteBatch, content)
        {
        }

        public override void Initialize()
        {
            // Assigned before base.Initialize is called, so it is already in place while the base
            // runs.
            menuIndexShift = 1;
            base.Initialize();
        }
        protected override void ButtonPressed(int i)
        {
            switch ((NewGameButtonEnum)i)
            {
                case NewGameButtonEnum.Local_Scores:
                    MenuPosition =  MainMenuPosition.Scores;
                    break;
                case NewGameButtonEnum.Online_High_Scores:
                    MenuPosition = MainMenuPosition.High_Scores;
                    break;
                case NewGameButtonEnum.Replays:
                    MenuPosition = MainMenuPosition.Replays;
                    break;
                case NewGameButtonEnum.Medals_And_Stats:
                    MenuPosition = MainMenuPosition.Medals;
                    break;
                case NewGameButtonEnum.Back:
                    GoBack();
                    break;
            }
        }

        protected override string GetTipsKey2()
        {
            return "";
        }

        protected override string MenuTitle { get { return "Game Results"; } }
        /// <summary>
        /// Nothing on this page depends on current data, so no refresh is done on selection.
        /// </summary>
        public override void Selected()
        {
        }
        protected override System.Array GetButtonIndexes()
        {
            return System.Enum.GetValues(typeof(NewGameButtonEnum));
        }

        protected override string GetText(int index)
        {
            var i = (NewGameButtonEnum)index;
            // For example, Online_High_Scores is shown as "Online High Scores".
            return i.ToString().Replace("_", " ");
        }
    }
}
