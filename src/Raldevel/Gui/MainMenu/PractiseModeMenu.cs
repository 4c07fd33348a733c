/*
 * Builds the practice setup screen, with combo buttons above Start and Back for game mode,
 * difficulty, stage, first and second ship type, and either ship power level or break multiplier.
 * Selected loads the previous practice choices from the saved game state and lays out the rows for
 * one or two players. Update relabels the combos each frame and keeps the power level inside the
 * range allowed for the chosen stage. Start writes the choices back, prepares game data through
 * DataModifier and loads a new game screen. Back returns to the menu chosen by FromScoreAttack.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Input;
using DordeRel.Screen;
using Raldevel.Result;
using Raldevel.Story;
using Raldevel.Screen;

namespace Raldevel.Gui.MainMenu
{
    public class PractiseModeMenu : QuickMainMenu
    {
        /// <summary>
        /// Used on Start to pass the loading screen its manager and to reach the game's content
        /// manager for the new game screen.
        /// </summary>
        private readonly ScreenManager screenManager;
        /// <summary>
        /// Chooses the menu GoBack returns to: the score attack menu when true, otherwise the new
        /// game menu.
        /// </summary>
        public bool FromScoreAttack = false;

        #region ComboButton

        private MainMenuComboButton gamemodeComboButton;
        private MainMenuComboButton stageComboButton;
        /// <summary>
        /// Power level and multiplier share one row; Update shows exactly one of them, depending on
        /// the game mode.
        /// </summary>
        private MainMenuComboButton shipLevelComboButton;
        private MainMenuComboButton difficultyComboButton;
        private MainMenuComboButton shipTypeComboButton;
        private MainMenuComboButton shipType2ComboButton;
        private MainMenuComboButton multiplierComboButton;

        #endregion

        public PractiseModeMenu(SpriteBatch spriteBatch, ContentManager content, ScreenManager screenManager) : base(spriteBatch, content)
        {
            this.screenManager = screenManager;
        }

        protected override void ButtonPressed(int i)
        {
            PractiseEnums etype = (PractiseEnums) i;
            if(etype == PractiseEnums.Back)
            {
                GoBack();
                return;
            }

            // Mode value 0 means Survival; any other value is Arcade.
            ResultManager.GetData.StateOfGame.PractiseSurvival = gamemodeComboButton.Value == 0;
            ResultManager.GetData.StateOfGame.PractiseDifficulty = difficultyComboButton.Value;
            ResultManager.GetData.StateOfGame.PractiseShipLevel = shipLevelComboButton.Value;
            ResultManager.GetData.StateOfGame.PractiseShipType = shipTypeComboButton.Value;
            ResultManager.GetData.StateOfGame.PractiseShipType2 = shipType2ComboButton.Value;
            ResultManager.GetData.StateOfGame.PractiseStage = stageComboButton.Value;
            // The break combo stores half steps of 65000, e.g. a value of 3 is 1.5*65000 = 97500;
            // Selected divides by the same factor to recover 3.
            ResultManager.GetData.StateOfGame.PractiseItemValue = (long) ((multiplierComboButton.Value/2d)*65000d);

            DataModifier.SetupPractise();

            // Slots 1 and 2 of ShipIndex receive the first and second ship choice; slot 0 is not
            // touched here.
            GameData.GetData.ShipIndex[1] = shipTypeComboButton.Value;
            GameData.GetData.ShipIndex[2] = shipType2ComboButton.Value;
            GetWeapons();

            LoadingScreen.Load(screenManager, true, PlayerIndex.One, new RaldevelGameScreen(screenManager.Game.Content));
        }

        private void GetWeapons()
        {
            // In co-op the rear weapon is looked up from ship form 1 instead of 0.
            int shift = 0;
            if(GameData.GetData.Coop)
            {
                shift = 1;
            }

            List<int> used;
            // The first entry of each used list becomes the starting weapon, so each list must
            // hold at least one item; the call with false supplies the main weapon and the call
            // with true the rear weapon.
            DataModifier.GetAvailableWeapons(content, DataModifier.GetCurrentShipForm(content, GameData.GetData, 0), false, out used);
            GameData.GetData.OriginalMainWeaponIndex[1] = used[0];
            DataModifier.GetAvailableWeapons(content, DataModifier.GetCurrentShipForm(content, GameData.GetData, shift), true, out used);
            GameData.GetData.OriginalRearWeaponIndex[1] = used[0];
            // Current weapon indexes are set equal to the originals before SetSecondary runs.
            GameData.GetData.RearWeaponIndex[1] = GameData.GetData.OriginalRearWeaponIndex[1];
            GameData.GetData.MainWeaponIndex[1] = GameData.GetData.OriginalMainWeaponIndex[1];
            DataModifier.SetSecondary();
        }

        public override void HandleInput(IInputService input, int userIndex)
        {
            // The combos see the input before the base menu buttons do.
            gamemodeComboButton.HandleInput(input, userIndex);
            stageComboButton.HandleInput(input, userIndex);
            shipLevelComboButton.HandleInput(input, userIndex);
            shipTypeComboButton.HandleInput(input, userIndex);
            shipType2ComboButton.HandleInput(input, userIndex);
            difficultyComboButton.HandleInput(input, userIndex);
            multiplierComboButton.HandleInput(input, userIndex);

            base.HandleInput(input, userIndex);
        }

        public override void Update(ZGameTime zTime)
        {
            // Survival shows the power level and clamps it to the per-stage range in
            // LevelPracticePowerLow/High; Arcade hides it, shows the break multiplier and sets the
            // level to LevelPowers for the stage.
            if(gamemodeComboButton.Value == 0)
            {
                gamemodeComboButton.Text = "Survival";
                shipLevelComboButton.Enabled = true;
                shipLevelComboButton.Visible = true;
                multiplierComboButton.Visible = false;
                multiplierComboButton.Enabled = false;
                shipLevelComboButton.Value = ZMath.KeepInsideBounds(shipLevelComboButton.Value,
                                                                    DataModifier.LevelPracticePowerLow[
                                                                        stageComboButton.Value],
                                                                    DataModifier.LevelPracticePowerHigh[
                                                                        stageComboButton.Value]);
            }
            else
            {
                gamemodeComboButton.Text = "Arcade";
                shipLevelComboButton.Enabled = false;
                shipLevelComboButton.Visible = false;
                multiplierComboButton.Visible = true;
                multiplierComboButton.Enabled = true;
                shipLevelComboButton.Value = DataModifier.LevelPowers[stageComboButton.Value];
            }

            // Values 0-3 map to the four difficulty names; any value above 2 is shown as Insane.
            if(difficultyComboButton.Value == 0)
            {
                difficultyComboButton.Text = "Easy";
            }
            else if(difficultyComboButton.Value == 1)
            {
                difficultyComboButton.Text = "Normal";
            }
            else if(difficultyComboButton.Value == 2)
            {
                difficultyComboButton.Text = "Hard";
            }
            else
            {
                difficultyComboButton.Text = "Insane";
            }

            // Stage and power level are stored zero-based and shown one-based, e.g. stage value 17
            // reads "Stage: 18".
            stageComboButton.Text = "Stage: " + (stageComboButton.Value + 1).ToString();

            shipTypeComboButton.Text = ShipTypeText(shipTypeComboButton.Value);
            shipType2ComboButton.Text = ShipTypeText(shipType2ComboButton.Value);
            
            shipLevelComboButton.Text = "Power Level: " + (shipLevelComboButton.Value + 1).ToString();
            // Break is shown as value/2 + 10, capped to 10..99.99: value 0 reads 10, 60 reads 40,
            // and 180 would give 100 but is capped to 99.99.
            multiplierComboButton.Text = "Break: " + ZLib.FloatToText(ZMath.KeepInsideBounds(multiplierComboButton.Value / 2f + 10, 10f, 99.99f));

            base.Update(zTime);
        }

        /// <summary>
        /// Maps the nine ship type values 0-8 to labels, matching MaxValue 8 on both ship combos;
        /// any other value throws.
        /// </summary>
        private string ShipTypeText(int value)
        {
            switch (value)
            {
                case 0:
                    return "A-1";
                case 1:
                    return "B-1";
                case 2:
                    return "P-1";
                case 3:
                    return "A-2";
                case 4:
                    return "B-2";
                case 5:
                    return "P-2";
                case 6:
                    return "A-3";
                case 7:
                    return "B-3";
                case 8:
                    return "P-3";
                default:
                    throw new Exception("fail");
            }
        }

        public override void Initialize()
        {
            // Assigned before base.Initialize runs so the base setup reads the value 5.
            menuIndexShift = 5;
            base.Initialize();

            // Rows are 0.054 high from buttonTop: mode 0, difficulty 1, stage 2, ship types 3 and
            // 4, power level and multiplier both 5; Selected repositions the later rows per player
            // count.
            gamemodeComboButton = new MainMenuComboButton(screenArea, new Vector2(0.25f, buttonTop),
                                                          new Vector2(0.75f, (buttonTop + 1 * 0.054f)), buttonNormal,
                                                          buttonSelected, comboTextureList, buttonFont,
                                                          buttonActiveFont) { MaxValue = 1 };
            int shift = 1;
            difficultyComboButton = new MainMenuComboButton(screenArea, new Vector2(0.25f, buttonTop + shift * 0.054f),
                                                            new Vector2(0.75f, (buttonTop + shift * 0.054f + 0.054f)),
                                                            buttonNormal,
                                                            buttonSelected, comboTextureList, buttonFont,
                                                            buttonActiveFont) { MaxValue = 3 };
            shift = 2;
            // MaxValue 17 gives 18 stages; Update uses the value to index the DataModifier level
            // tables.
            stageComboButton = new MainMenuComboButton(screenArea, new Vector2(0.25f, buttonTop + shift * 0.054f),
                                                       new Vector2(0.75f, (buttonTop + shift * 0.054f + 0.054f)),
                                                       buttonNormal,
                                                       buttonSelected, comboTextureList, buttonFont,
                                                       buttonActiveFont) { MaxValue = 17 };
            shift = 3;
            shipTypeComboButton = new MainMenuComboButton(screenArea, new Vector2(0.25f, buttonTop + shift * 0.054f),
                                                          new Vector2(0.75f, (buttonTop + shift * 0.054f + 0.054f)),
                                                          buttonNormal,
                                                          buttonSelected, comboTextureList, buttonFont,
                                                          buttonActiveFont) { MaxValue = 8 };
            shift = 4;
            shipType2ComboButton = new MainMenuComboButton(screenArea, new Vector2(0.25f, buttonTop + shift * 0.054f),
                                                           new Vector2(0.75f, (buttonTop + shift * 0.054f + 0.054f)),
                                                           buttonNormal,
                                                           buttonSelected, comboTextureList, buttonFont,
                                                           buttonActiveFont) { MaxValue = 8 };
            shift = 5;
            shipLevelComboButton = new MainMenuComboButton(screenArea, new Vector2(0.25f, buttonTop + shift*0.054f),
                                                           new Vector2(0.75f, (buttonTop + shift*0.054f + 0.054f)),
                                                           buttonNormal,
                                                           buttonSelected, comboTextureList, buttonFont,
                                                           buttonActiveFont) { MaxValue = 7 };
            // Range 0-180 in half steps; QuickChange is set on this combo only.
            multiplierComboButton = new MainMenuComboButton(screenArea, new Vector2(0.25f, buttonTop + shift*0.054f),
                                                            new Vector2(0.75f, (buttonTop + shift*0.054f + 0.054f)),
                                                            buttonNormal,
                                                            buttonSelected, comboTextureList, buttonFont,
                                                            buttonActiveFont) { MaxValue = 180, QuickChange = true };

            AddElement(gamemodeComboButton);
            AddElement(difficultyComboButton);
            AddElement(stageComboButton);
            AddElement(shipTypeComboButton);
            AddElement(shipType2ComboButton);
            AddElement(shipLevelComboButton);
            AddElement(multiplierComboButton);
        }

        public override void Selected()
        {
            // Restores each combo from the saved practice state; the second ship type is shown and
            // usable only in co-op.
            gamemodeComboButton.Value = ResultManager.GetData.StateOfGame.PractiseSurvival ? 0 : 1;
            difficultyComboButton.Value = ResultManager.GetData.StateOfGame.PractiseDifficulty;
            shipLevelComboButton.Value = ResultManager.GetData.StateOfGame.PractiseShipLevel;
            shipTypeComboButton.Value = ResultManager.GetData.StateOfGame.PractiseShipType;
            shipType2ComboButton.Enabled = Story.GameData.GetData.Coop;
            shipType2ComboButton.Visible = Story.GameData.GetData.Coop;
            // Co-op keeps ship type 2 at row 4, so power level and multiplier go to row 5 and
            // Start and Back to rows 6 and 7; single player moves them up one row into the hidden
            // slot.
            if(Story.GameData.GetData.Coop)
            {
                int shift = 5;
                shipLevelComboButton.PosTopLeft = new Vector2(0.25f, (buttonTop + shift * 0.054f));
                shipLevelComboButton.PosBotRight = new Vector2(0.75f, (buttonTop + shift * 0.054f + 0.054f));
                multiplierComboButton.PosTopLeft = new Vector2(0.25f, (buttonTop + shift * 0.054f));
                multiplierComboButton.PosBotRight = new Vector2(0.75f, (buttonTop + shift * 0.054f + 0.054f));
                for (int i = 0; i < buttons.Count; i++)
                {
                    shift = 6 + i;
                    buttons[i].PosTopLeft = new Vector2(0.25f, (buttonTop + shift * 0.054f));
                    buttons[i].PosBotRight = new Vector2(0.75f, (buttonTop + shift * 0.054f + 0.054f));
                }   
            }
            else
            {
                int shift = 4;
                shipLevelComboButton.PosTopLeft = new Vector2(0.25f, (buttonTop + shift * 0.054f));
                shipLevelComboButton.PosBotRight = new Vector2(0.75f, (buttonTop + shift * 0.054f + 0.054f));
                multiplierComboButton.PosTopLeft = new Vector2(0.25f, (buttonTop + shift * 0.054f));
                multiplierComboButton.PosBotRight = new Vector2(0.75f, (buttonTop + shift * 0.054f + 0.054f));
                for (int i = 0; i < buttons.Count; i++)
                {
                    shift = 5 + i;
                    buttons[i].PosTopLeft = new Vector2(0.25f, (buttonTop + shift*0.054f));
                    buttons[i].PosBotRight = new Vector2(0.75f, (buttonTop + shift*0.054f + 0.054f));
                }   
            }

            shipType2ComboButton.Value = ResultManager.GetData.StateOfGame.PractiseShipType2;
            stageComboButton.Value = ResultManager.GetData.StateOfGame.PractiseStage;
            // Reverses the conversion in ButtonPressed, truncated to an int, e.g. 97500/65000*2 =
            // 3.
            multiplierComboButton.Value = (int)((ResultManager.GetData.StateOfGame.PractiseItemValue / 65000d) * 2d);

            // Focus starts on Start.
            Select(buttons[0]);
        }

        protected override void GoBack()
        {
            if(FromScoreAttack)
            {
                this.MenuPosition = MainMenuPosition.NewScoreAttack;
                return;
            }
            this.MenuPosition = MainMenuPosition.NewGameMenu;
        }

        protected override string MenuTitle
        {
            get { return "Practice"; }
        }

        protected override Array GetButtonIndexes()
        {
            return Enum.GetValues(typeof (PractiseEnums));
        }

        protected override string GetText(int index)
        {
            PractiseEnums skill = (PractiseEnums) index;
            return skill.ToString().Replace("_", " ");
        }
        
        /// <summary>
        /// Start and Back are the only list buttons; the enum position is the index passed to
        /// ButtonPressed.
        /// </summary>
        private enum PractiseEnums
        {
            Start,
            Back
        }
    }
}
