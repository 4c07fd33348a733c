/*
 * Shows the New Game menu: one button per NewGameButtonEnum entry, plus a combo choosing between
 * one player and two-player co-op. Pressing a mode writes the game mode and co-op choice into the
 * shared game data, and records them as "last" values in the saved state. Selected reads those
 * "last" values back to restore the combo and the focused button.
 */
namespace Raldevel.Gui.MainMenu
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using DordeRel.GUI;
    using System;

    #region New game

    public class NewGameMenu : QuickMainMenu
    {
        /// <summary>
        /// The order of these entries sets both the button order and the indexes that ButtonPressed
        /// receives and that LastGameModeIndex stores. Button text comes from the entry names, with
        /// underscores turned into spaces.
        /// </summary>
        private enum NewGameButtonEnum
        {
            Story_Mode,
            Survival,
            Arcade,
            Tutorial,
            Practice,
            Back
        }

        #region menu

        ComboButton playerCountComboButton;

        public NewGameMenu(SpriteBatch spriteBatch, ContentManager content)
            : base(spriteBatch, content)
        { }

        #region Input and update

        public override void Initialize()
        {
            menuIndexShift = 1;
            base.Initialize();
            playerCountComboButton = new MainMenuComboButton(screenArea,
                new Vector2(.25f, buttonTop), new Vector2(.75f, .474f),
                buttonNormal, buttonSelected, comboTextureList,
                buttonFont, buttonActiveFont) { MaxValue = 1 };
            AddElement(playerCountComboButton);
        }

        public override void HandleInput(DordeRel.Input.IInputService input, int userIndex)
        {
            base.HandleInput(input, userIndex);
            playerCountComboButton.HandleInput(input, userIndex);
        }

        /// <summary>
        /// The caption follows the combo every frame. With MaxValue 1, value 0 means one player and
        /// value 1 means co-op.
        /// </summary>
        public override void Update(DordeRel.Common.ZGameTime zTime)
        {
            base.Update(zTime);
            if (playerCountComboButton.Value == 0)
            {
                playerCountComboButton.Text = "Single Player";
            }
            else
            {
                playerCountComboButton.Text = "Two Player Co-op";
            }
        }
        #endregion

        protected override void ButtonPressed(int i)
        {
            switch ((NewGameButtonEnum)i)
            {
                case NewGameButtonEnum.Story_Mode:
                    Story.GameData.GetData.GameMode = Story.GameModeEnum.StoryMode;
                    Result.ResultManager.GetData.StateOfGame.LastGameModeIndex = (int)NewGameButtonEnum.Story_Mode;
                    GoNext();
                    break;
                case NewGameButtonEnum.Survival:
                    Story.GameData.GetData.GameMode = Story.GameModeEnum.Survival;
                    Result.ResultManager.GetData.StateOfGame.LastGameModeIndex = (int)NewGameButtonEnum.Survival;
                    GoNext();
                    break;
                case NewGameButtonEnum.Arcade:
                    Story.GameData.GetData.GameMode = Story.GameModeEnum.Arcade;
                    Result.ResultManager.GetData.StateOfGame.LastGameModeIndex = (int)NewGameButtonEnum.Arcade;
                    GoNext();
                    break;
                // The tutorial stores the Story_Mode index, so the next visit focuses Story Mode
                // and not Tutorial.
                case NewGameButtonEnum.Tutorial:
                    MenuPosition = Screen.MainMenuPosition.Tutorial;
                    Result.ResultManager.GetData.StateOfGame.LastGameModeIndex = (int)NewGameButtonEnum.Story_Mode;
                    break;
                // Practice goes straight to its own screen instead of through GoNext, so it sets
                // and records the co-op choice itself.
                case NewGameButtonEnum.Practice:
                    Story.GameData.GetData.Coop = playerCountComboButton.Value == 1;
                    Result.ResultManager.GetData.StateOfGame.LastCoop = Story.GameData.GetData.Coop;
                    Story.GameData.GetData.GameMode = Story.GameModeEnum.Practise;
                    Result.ResultManager.GetData.StateOfGame.LastGameModeIndex = (int)NewGameButtonEnum.Practice;
                    MenuPosition = Screen.MainMenuPosition.Practise;
                    break;
                case NewGameButtonEnum.Back:
                    GoBack();
                    break;
            }
        }

        protected override string GetTipsKey2()
        {
            if (playerCountComboButton.Selected)
                return "coop";
            return "";
        }

        protected override string MenuTitle
        {
            get
            {
                return "New Game";
            }
        }

        public override void Selected()
        {
            if (Result.ResultManager.GetData.StateOfGame.LastCoop)
                playerCountComboButton.Value = 1;
            else playerCountComboButton.Value = 0;

            // The stored index is kept within 0 to Length - 2, which is 0 to 4 for six entries, so
            // Back can never be the restored focus.
            int lastIndex = DordeRel.Common.ZMath.KeepInsideBounds(Result.ResultManager.GetData.StateOfGame.
                LastGameModeIndex, 0, GetButtonIndexes().Length - 2);
            Select(buttons[lastIndex]);
        }

        /// <summary>
        /// Shared by the three play modes: applies and saves the co-op choice, then moves to
        /// difficulty selection.
        /// </summary>
        private void GoNext()
        {
            Story.GameData.GetData.Coop = playerCountComboButton.Value == 1;
            Result.ResultManager.GetData.StateOfGame.LastCoop = Story.GameData.GetData.Coop;
            MenuPosition = Screen.MainMenuPosition.DifficultySelect;
        }

        protected override System.Array GetButtonIndexes()
        {
            return Enum.GetValues(typeof(NewGameButtonEnum));
        }

        protected override string GetText(int index)
        {
            NewGameButtonEnum button = (NewGameButtonEnum)index;
            return button.ToString().Replace("_", " ");
        }
    #endregion
    }
    #endregion
}
