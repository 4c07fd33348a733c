/*
 * Lets the player pick a score attack mode, Survival or Arcade, and a one- or two-player setting,
 * then moves on to difficulty selection. Selected restores the last player count and mode from the
 * saved game state, and Update keeps the combo text matched to its value. ButtonPressed maps the
 * chosen button to a game mode flag combination. GoNext then stores the co-op choice and switches
 * the menu position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.GUI;
using Raldevel.Result;
using Raldevel.Screen;
using Raldevel.Story;

namespace Raldevel.Gui.MainMenu
{
    public class NewScoreAttackMenu : QuickMainMenu
    {
        /// <summary>
        /// Player count selector: value 0 is single player and 1 is two player co-op, as read by
        /// Update and GoNext.
        /// </summary>
        ComboButton playerCountComboButton;

        public NewScoreAttackMenu(SpriteBatch spriteBatch, ContentManager content) : base(spriteBatch, content)
        {
        }

        public override void Initialize()
        {
            // Assigned before base.Initialize runs so the base setup reads the value 1.
            menuIndexShift = 1;

            base.Initialize();

            // Occupies one 0.054-high row starting at buttonTop; MaxValue 1 limits it to the
            // values 0 and 1.
            playerCountComboButton = new MainMenuComboButton(screenArea, new Vector2(0.25f, buttonTop),
                                                             new Vector2(0.75f, buttonTop + 1 * 0.054f), buttonNormal,
                                                             buttonSelected, comboTextureList, buttonFont,
                                                             buttonActiveFont) { MaxValue = 1 };
            AddElement(playerCountComboButton);
        }

        public override void HandleInput(DordeRel.Input.IInputService input, int userIndex)
        {
            base.HandleInput(input, userIndex);

            playerCountComboButton.HandleInput(input, userIndex);
        }

        public override void Update(ZGameTime zTime)
        {
            base.Update(zTime);

            if(playerCountComboButton.Value == 0)
            {
                playerCountComboButton.Text = "Single Player";
            }
            else
            {
                playerCountComboButton.Text = "Two Player Co-op";
            }
        }

        protected override void ButtonPressed(int i)
        {
            // The index is the enum position: 0 Survival, 1 Arcade, 2 Back.
            NewGameButtonEnum buttonEnum = (NewGameButtonEnum)i;

            switch (buttonEnum)
            {
                case NewGameButtonEnum.Survival:
                    GameData.GetData.GameMode = GameModeEnum.Survival | GameModeEnum.ScoreAttack;
                    // The stored index equals the enum position, so Selected can reselect this
                    // button on the next visit.
                    ResultManager.GetData.StateOfGame.LastScoreAttackModeIndex = 0;
                    GoNext();
                    break;
                case NewGameButtonEnum.Arcade:
                    GameData.GetData.GameMode = GameModeEnum.Arcade | GameModeEnum.ScoreAttack;
                    ResultManager.GetData.StateOfGame.LastScoreAttackModeIndex = 1;

                    GoNext();
                    break;
                case NewGameButtonEnum.Back:
                    GoBack();
                    break;
                default:
                    break;
            }
        }

        protected override string GetTipsKey2()
        {
            // The tip key is "coop" only while the player count combo has focus; otherwise it is
            // empty.
            if(playerCountComboButton.Selected)
            {
                return "coop";
            }
            return "";
        }

        protected override string MenuTitle
        {
            get { return "New Game"; }
        }

        public override void Selected()
        {
            if(ResultManager.GetData.StateOfGame.LastCoop)
            {
                playerCountComboButton.Value = 1;
            }
            else
            {
                playerCountComboButton.Value = 0;
            }
            // Clamps the remembered mode to 0..Length-2, which with three enum values is 0..1, so
            // an out-of-range stored index still selects Survival or Arcade and not Back.
            int index =
                ZMath.KeepInsideBounds(ResultManager.GetData.StateOfGame.LastScoreAttackModeIndex, 0,
                                       GetButtonIndexes().Length - 2);
            Select(buttons[index]);
        }

        private void GoNext()
        {
            // Co-op is set only when the combo reads 1; the choice is also copied to the saved
            // state so Selected restores it.
            GameData.GetData.Coop = playerCountComboButton.Value == 1;

            ResultManager.GetData.StateOfGame.LastCoop = GameData.GetData.Coop;
            this.MenuPosition = MainMenuPosition.DifficultySelect;
        }

        protected override Array GetButtonIndexes()
        {
            return Enum.GetValues(typeof(NewGameButtonEnum));
        }

        protected override string GetText(int index)
        {
            NewGameButtonEnum buttonEnum = (NewGameButtonEnum)index;
            // Underscores in enum names become spaces; the current names have none.
            return buttonEnum.ToString().Replace("_", " ");
        }

        private enum NewGameButtonEnum
        {
            Survival,
            Arcade,
            Back
        }
    }
}
