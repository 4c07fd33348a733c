/*
 * Shows the statistics and per-stage entries of ReplayRecord.CurrentReplay and starts playback of
 * a chosen stage. Initialize builds a header, a controls tip, eighteen stage buttons, nine stat
 * labels and a Back button. Selected then fills the labels through FillStats and writes each stage
 * button's text and enabled state from the replay's score. HandleInput copies the replay's coop
 * flag, difficulty and mode into GameData and loads a RaldevelGameScreen for the pressed stage.
 * Initialize must run before Selected or HandleInput, because both index replayButton and labels
 * and use cancelButton.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.Input;
using DordeRel.Screen;
using Raldevel.Descriptions;
using Raldevel.Result;
using Raldevel.Screen;
using Raldevel.Story;

namespace Raldevel.Gui.MainMenu
{
    public class ReplayStageSelect : BaseMainMenuGui
    {
        /// <summary>
        /// Fraction of each row's height that a button or label fills; 0.8 leaves a 20% gap between
        /// rows.
        /// </summary>
        private const float comboBtnHeight = 0.8f; //relative to stage buttons

        private readonly ScreenManager screenManager;

        #region Gui values

        #region Flow control buttons

        private CombinedButton cancelButton;

        #endregion Flow control buttons

        /// <summary>
        /// Top-left and bottom-right corners of the layout area in relative screen units; the left
        /// 40% of its width holds labels, the rest holds stage buttons.
        /// </summary>
        private readonly Vector2[] comboBorders = {
            new Vector2(0.1f, 0.14f),
            new Vector2(0.9f, 0.84f) };

        /// <summary>
        /// Index i is the button for stage i + 1.
        /// </summary>
        private readonly List<MenuTextButton> replayButton = new List<MenuTextButton>();
        /// <summary>
        /// FillStats writes these by fixed index 0 to 8, so all nine must exist before it runs.
        /// </summary>
        private readonly List<ZLabel> labels = new List<ZLabel>();

        #endregion Gui values

        public ReplayStageSelect(
            ScreenManager screenManager,
            SpriteBatch spriteBatch,
            ContentManager content,
            bool addToGraphics)
            : base(spriteBatch, content, addToGraphics)
        {
            this.screenManager = screenManager;
        }

        protected override string GetTipsKey()
        {
            return "x";
        }

        #region Screen GUI functions

        public override void HandleInput(IInputService input, int userIndex)
        {
            // Every button that reports a press starts a load; the loop index alone decides which
            // level name is used.
            for (int i = 0; i < replayButton.Count; i++)
            {
                MenuTextButton t = replayButton[i];
                if (t.HandleInput(input, userIndex))
                {
                    GameData.GetData.Coop = ReplayRecord.CurrentReplay.Coop;
                    // Stage index i becomes the text of i + 1 passed through ZLib.AddNulls,
                    // prefixed with "level".
                    GameData.GetData.NextLevel = "level" + ZLib.AddNulls((i + 1).ToString());
                    // Difficulty is taken from the first stage replay, so StageReplays must not be
                    // empty.
                    GameData.GetData.Difficulty = ReplayRecord.CurrentReplay.StageReplays[0].Difficulty;
                    // & binds tighter than |, so this keeps only the Survival and Arcade bits of
                    // the recorded mode, drops any other flag, and always adds Replay.
                    GameData.GetData.GameMode =
                        ReplayRecord.CurrentReplay.GameMode & GameModeEnum.Survival |
                        ReplayRecord.CurrentReplay.GameMode & GameModeEnum.Arcade |
                        GameModeEnum.Replay;
                    LoadingScreen.Load(screenManager, true, PlayerIndex.One, new RaldevelGameScreen(screenManager.Game.Content));
                }
            }
            if (cancelButton.HandleInput(input, userIndex))
            {
                GoBack();
            }
            // The base class handles input only after this screen's own buttons.
            base.HandleInput(input, userIndex);
        }

        public override void Selected()
        {
            FillStats();
            // The sum carries across stages, so each button shows a cumulative value: level scores
            // 100 and 250 display as 100 and 350.
            long totalTime = 0;
            for (int i = 0; i < replayButton.Count; i++)
            {
                // Stages past the recorded LevelScore count get a dash and are disabled; reached
                // stages are re-enabled on every visit.
                if (ReplayRecord.CurrentReplay.Score.LevelScore.Count <= i)
                {
                    replayButton[i].Text = "Stage " + (i + 1) + ": -";
                    replayButton[i].Enabled = false;
                    continue;
                }
                totalTime += ReplayRecord.CurrentReplay.Score.LevelScore[i];
                replayButton[i].Text = "Stage " + (i + 1) + ": " +
                    ZLib.IntToText(totalTime) + " (" + ZLib.FloatToText(ReplayRecord.CurrentReplay.Score.LevelMultiplier[i]) + " X)";
                replayButton[i].Enabled = true;
            }
        }

        /// <summary>
        /// Fills labels 0 to 8 in order: player, mode, difficulty, ship, total score, multiplier,
        /// stage reached, average fps and pauses.
        /// </summary>
        private void FillStats()
        {
            // Set only for arcade replays, where label 5 reads "Max" instead of "Average".
            bool arcade = false;
            //Player
            labels[0].Text = ReplayRecord.CurrentReplay.Score.PlayerName;
            //gamemode
            if (ReplayRecord.CurrentReplay.Score.GameMode == (GameModeEnum.Survival | GameModeEnum.ScoreAttack))
            {
                // Only the exact combinations Survival|ScoreAttack and Arcade|ScoreAttack are
                // recognised; any extra or missing flag falls through to the illegal text.
                labels[1].Text = "Survival";
            }
            else if (ReplayRecord.CurrentReplay.Score.GameMode == (GameModeEnum.Arcade | GameModeEnum.ScoreAttack))
            {
                labels[1].Text = "Arcade";
                arcade = true;
            }
            else
            {
                labels[1].Text = "Illegal gamemode";
            }

            //Difficulty
            labels[2].Text = DataModifier.DifficultyToString(ReplayRecord.CurrentReplay.Score.OverallDifficulty);
            //Ship
            labels[3].Text = "Ship: ";
            // Coop replays list both ships joined by " + "; each name gets the story flag, which
            // is true only when the StoryMode bit is set.
            if (ReplayRecord.CurrentReplay.Coop)
            {
                labels[3].Text += ShipDescriptions.ShipName(ReplayRecord.CurrentReplay.Score.ShipIndex,
                                                            ShipDescriptions.DescriptionLenght.Minimum,
                                                            (ReplayRecord.CurrentReplay.Score.GameMode &
                                                             GameModeEnum.StoryMode) == GameModeEnum.StoryMode) +
                                  " + " +
                                  ShipDescriptions.ShipName(ReplayRecord.CurrentReplay.Score.Ship2Index,
                                                            ShipDescriptions.DescriptionLenght.Minimum,
                                                            (ReplayRecord.CurrentReplay.Score.GameMode &
                                                             GameModeEnum.StoryMode) == GameModeEnum.StoryMode);
            }
            else
            {
                labels[3].Text += ShipDescriptions.ShipName(ReplayRecord.CurrentReplay.Score.ShipIndex,
                                                            ShipDescriptions.DescriptionLenght.Minimum,
                                                            (ReplayRecord.CurrentReplay.Score.GameMode &
                                                             GameModeEnum.StoryMode) == GameModeEnum.StoryMode);
            }
            //Total score
            labels[4].Text = ZLib.IntToText(ReplayRecord.CurrentReplay.Score.TotalScore);
            //Average score multiplier
            if (arcade)
            {
                labels[5].Text = "Max: " + ZLib.FloatToText(ReplayRecord.CurrentReplay.Score.AverageMultiplier) + " x";
            }
            else
            {
                labels[5].Text = "Average: " + ZLib.FloatToText(ReplayRecord.CurrentReplay.Score.AverageMultiplier) + " x";
            }

            //Level & All clear
            if (ReplayRecord.CurrentReplay.Score.AllClear)
            {
                labels[6].Text = "All Clear";
            }
            else
            {
                // The stage shown is the number of stages that have a recorded score.
                labels[6].Text = "Stage: " + ReplayRecord.CurrentReplay.Score.LevelScore.Count;
            }

            float fpsAvg = 0;
            int pauses = 0;
            // Starting at -1 forces the first input to be sampled, whatever its fps.
            float currentFps = -1;
            int fpsCount = 0;
            // Not reset per stage, so the time gap is measured across stage boundaries too.
            long lastInput = -1;
            foreach (StageReplay sr in ReplayRecord.CurrentReplay.StageReplays)
            {
                for (int i = 0; i < sr.Inputs.Count; i++)
                {
                    float fps = sr.Inputs[i].Fps;
                    // An input becomes a sample only when its fps differs from the last sample or
                    // its Time is more than 8540000 past the last sample.
                    if (currentFps != fps || sr.Inputs[i].Time - lastInput > 8540000)
                    {
                        // A sampled fps under 10 is counted as a pause.
                        if (fps < 10)
                        {
                            pauses++;
                        }
                        fpsCount++;
                        // Running mean: after a first sample of 60, a second of 30 gives (60 * 1 +
                        // 30) / 2 = 45. With no samples the average stays 0.
                        fpsAvg = (fpsAvg * (fpsCount - 1) + fps) / fpsCount;
                        currentFps = fps;
                        lastInput = sr.Inputs[i].Time;
                    }
                }
            }
            //Fps
            labels[7].Text = "Average Fps: " + ZLib.FloatToText(fpsAvg) + " / " + ReplayRecord.CurrentReplay.MaxFps;
            labels[8].Text = "Pauses: " + pauses;
        }

        public override void Initialize()
        {
            base.Initialize();

            // -- create gui --
            ZLabel h = new ZLabel(screenArea, floatHeaderTextFont)
            {
                PosTopLeft = new Vector2(comboBorders[0].X, 0.02f),
                PosBotRight = new Vector2(comboBorders[1].X, 0.09f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                Text = "Load Replay"
            };
            AddElement(h);

            // Right edge is the 40% split minus 0.1: 0.1 + 0.8 * 0.4 - 0.1 = 0.32, so the tip
            // stays left of the buttons.
            ZLabel tips = new ZLabel(screenArea, tipFont)
            {
                PosTopLeft = new Vector2(0.05f, 0.7f),
                PosBotRight = new Vector2(comboBorders[0].X + (comboBorders[1].X - comboBorders[0].X) * 0.4f - 0.1f, 0.9f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                Text = "Shoot - normal speed \nSecondary - fast forward \nSwap fire mode - slow motion"
            };
            AddElement(tips);

            // 0.84 - 0.14 = 0.70, split into 18 rows of about 0.0389, each control filling about
            // 0.0311 of it.
            float totalBorderLen = comboBorders[1].Y - comboBorders[0].Y; //total
            float childBorderLen = totalBorderLen / 18; //child
            float childBtnLen = childBorderLen * comboBtnHeight; //child

            //18 stages
            for (int i = 0; i < 18; i++)
            {
                // Buttons span x 0.42 to 0.9; row i starts at 0.14 + i * 0.0389, so the last row
                // (i = 17) ends near 0.812, inside the bottom border.
                replayButton.Add(new MenuTextButton(
                    screenArea,
                    new Vector2(comboBorders[0].X + (comboBorders[1].X - comboBorders[0].X) * 0.4f,
                        comboBorders[0].Y + i * childBorderLen),
                    new Vector2(comboBorders[1].X,
                        comboBorders[0].Y + i * childBorderLen + childBtnLen),
                    buttonNormal,
                    buttonSelected,
                    buttonPressed,
                    buttonFont2,
                    buttonActiveFont,
                    "",
                    Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio));
                AddElement(replayButton[replayButton.Count - 1]);
            }

            // The nine labels use the same row pitch in the left column (x 0.1 to 0.42), so each
            // lines up with stage buttons 1 to 9.
            for (int i = 0; i < 9; i++)
            {
                labels.Add(new ZLabel(screenArea, buttonFont2)
                {
                    PosTopLeft = new Vector2(comboBorders[0].X, comboBorders[0].Y + i * childBorderLen),
                    PosBotRight = new Vector2(comboBorders[0].X + (comboBorders[1].X - comboBorders[0].X) * 0.4f, comboBorders[0].Y + i * childBorderLen + childBtnLen),
                    Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
                });
                AddElement(labels[labels.Count - 1]);
            }

            //Back button
            cancelButton = new MenuTextButton(
                screenArea,
                new Vector2(comboBorders[0].X + (comboBorders[1].X - comboBorders[0].X) / 3, comboBorders[1].Y + childBorderLen),
                new Vector2(comboBorders[0].X + (comboBorders[1].X - comboBorders[0].X) * 2 / 3, comboBorders[1].Y + childBorderLen + childBtnLen),
                buttonNormal,
                buttonSelected, 
                buttonPressed, 
                buttonFont2,
                buttonActiveFont,
                "Back");
            // The Back button covers the middle third of the width, 0.367 to 0.633, one row pitch
            // below the bottom border, and plays the cancel sound on click.
            cancelButton.SetClickSound("menucancelsound");
            AddElement(cancelButton);
        }

        #endregion Screen GUI functions

        #region Commands

        protected override void GoBack()
        {
            // Returns to the replay list, not the main menu root.
            MenuPosition = MainMenuPosition.Replays;
        }

        #endregion Commands
    }
}
