/*
 * Shows an online high-score table. Five combo filters and a page selector decide what an
 * IHighScoreServerService loads in the background, and selecting a row shows that run's per-level
 * breakdown in a side panel. Initialize builds every control and must run before Update or
 * HandleInput, because both index the row and label lists directly. Update polls the service's
 * State each frame, copies a completed load into filteredHighScores, rankList, rank and the page
 * fields, and compares the filter and page values with the previous frame's to decide when
 * FilterChanged sends a new request. ShowResults fills the table rows and ShowData fills the
 * detail panel for one row, while HandleInput moves selection between filters, rows and their
 * Download buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Saviors.Saviors.Common;
using DordeRel.Common;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.Graphics;
using DordeRel.Input;
using Steamworks;
using Raldevel.Common;
using Raldevel.Descriptions;
using Raldevel.Result;
using Raldevel.Screen;
using Raldevel.Story;

namespace Raldevel.Gui.MainMenu {
    /// <summary>
    /// Data row i (0 to 14) is drawn by resultButton[i] and replayButton[i] but by index i + 1 in
    /// every label column list, because index 0 of each column is its header row.
    /// </summary>
    public class HighScoresGui : BaseMainMenuGui {
        /// <summary>
        /// Number of score rows shown per page. ShowResults fills this many rows, and FilterChanged
        /// requests resultCount + 3 (18) entries outside arcade mode.
        /// </summary>
        protected const int resultCount = 15;
        /// <summary>
        /// Fraction of a filter-column line slot that a button fills, leaving a gap below it. With
        /// a slot of about 0.0433, each button is about 0.039 tall.
        /// </summary>
        protected const float comboBtnHeight = 0.9f;
        protected const float labelHeightP = 0.95f;
        /// <summary>
        /// Fraction of each score-table line slot that a label or row button fills.
        /// </summary>
        protected const float gameHeightP = 0.95f;
        /// <summary>
        /// Number of line slots in the detail panel, which holds resultLabelCount + 1 labels. It is
        /// also the entry count FilterChanged requests in arcade mode.
        /// </summary>
        protected const int resultLabelCount = 20;

        protected DordeRel.GUI.ComboButton boardTypeButton;
        protected DordeRel.GUI.ComboButton gameModeButton;
        protected DordeRel.GUI.ComboButton difficultyButton;
        protected DordeRel.GUI.ComboButton shipTypeButton;
        protected DordeRel.GUI.ComboButton playerButton;
        protected DordeRel.GUI.CombinedButton cancelButton;

        protected DordeRel.GUI.ZLabel header;


        /// <summary>
        /// Font handles for the medal tiers that ShowData and ShowResults pick through the
        /// DataModifier tier checks. They are loaded in AddScoreLabels, so they are only valid
        /// after Initialize.
        /// </summary>
        protected int commonScoreFont;
        protected int goldScoreFont;
        protected int stoneScoreFont;
        protected int platinumScoreFont;
        protected int copperScoreFont;
        protected int bronzeScoreFont;

        /// <summary>
        /// MyIndex from the last completed load. Row i is styled as the player's own row when i ==
        /// rank - 1, so a rank of 0 or -1 styles no row that way.
        /// </summary>
        protected int rank;
        protected int goldMenuFont;
        protected int goldMenuSelectFont;
        /// <summary>
        /// The page selector; its MaxValue is widened from the service's page count once a load
        /// completes.
        /// </summary>
        protected DordeRel.GUI.ComboButton pageButton;
        /// <summary>
        /// Page count reported by the service for the current filters; reset to 1 whenever a filter
        /// changes.
        /// </summary>
        protected int pageAmount;
        /// <summary>
        /// Zero-based page that is requested and shown; it is passed to the service and compared
        /// with 0 to style the top row.
        /// </summary>
        protected int page;
        /// <summary>
        /// Page button value from the previous frame. Update compares it with pageButton.Value to
        /// notice when the player picks another page.
        /// </summary>
        protected int lastPageValue;
        protected bool friendOrSelf;
        /// <summary>
        /// Becomes true once the Self filter has sent its first LoadSpecificScoreAsync, so later
        /// page changes under Self use LoadScoresAsync with a page index. Update clears it whenever
        /// any filter changes.
        /// </summary>
        protected bool selfScore;

        /// <summary>
        /// Fetched from the service container in Initialize. Update polls its State and ScoreData,
        /// and FilterChanged and HandleInput send requests through it.
        /// </summary>
        private IHighScoreServerService highScoreService;
        /// <summary>
        /// Shows the animated loading text or the error message, depending on the service state.
        /// </summary>
        private DordeRel.GUI.ZLabel loadingLabel;

        /// <summary>
        /// Top-left and bottom-right corners of the filter column, in the same coordinate space as
        /// PosTopLeft/PosBotRight. The header and loading label reuse its X range.
        /// </summary>
        protected readonly Vector2[] comboBorders = {
                                                        new Vector2(0.15f, 0.14f),
                                                        new Vector2(0.61f, 0.4f)
                                                    };

        /// <summary>
        /// Corners of the score table: 0.66 wide and 0.52 tall, split by AddScoreLabels into 16
        /// lines of 0.0325 each.
        /// </summary>
        protected readonly Vector2[] scoreSetBorders = {
                                                           new Vector2(0.02f, 0.4f),
                                                           new Vector2(0.68f, 0.92f)
                                                       };

        /// <summary>
        /// Corners of the detail panel that ShowData fills: 0.75 tall, split into 20 slots of
        /// 0.0375.
        /// </summary>
        protected readonly Vector2[] gameBorders = {
                                                       new Vector2(0.7f, 0.1f),
                                                       new Vector2(0.95f, 0.85f)
                                                   };

        protected List<ScoreResult> filteredScores = new List<ScoreResult>();
        protected readonly List<DordeRel.GUI.CombinedButton> resultButton = new List<DordeRel.GUI.CombinedButton>();

        protected readonly List<DordeRel.GUI.ZLabel> rankLabels = new List<DordeRel.GUI.ZLabel>();
        protected readonly List<DordeRel.GUI.ZLabel> nameLabels = new List<DordeRel.GUI.ZLabel>();

        protected readonly List<DordeRel.GUI.ZLabel> scoreLabels = new List<DordeRel.GUI.ZLabel>();
        protected readonly List<DordeRel.GUI.ZLabel> multiplierLabels = new List<DordeRel.GUI.ZLabel>();
        protected readonly List<DordeRel.GUI.ZLabel> levelReachedLabels = new List<DordeRel.GUI.ZLabel>();
        protected readonly List<DordeRel.GUI.ZLabel> shipTypeLabels = new List<DordeRel.GUI.ZLabel>();
        protected readonly List<DordeRel.GUI.ZLabel> difficultyLabels = new List<DordeRel.GUI.ZLabel>();
        protected readonly List<DordeRel.GUI.ZLabel> dateLabels = new List<DordeRel.GUI.ZLabel>();
        protected readonly List<DordeRel.GUI.ZLabel> resultDataLabels = new List<DordeRel.GUI.ZLabel>();
        /// <summary>
        /// Filter values from the previous frame in the order board type, game mode, difficulty,
        /// ship type, player. Update compares against them to detect a change.
        /// </summary>
        protected int[] lastValue = new int[5];
        /// <summary>
        /// Rank numbers for the shown rows, as supplied by the service. ShowResults reads
        /// rankList[i] for each filled row, so it needs at least as many entries as the rows shown.
        /// </summary>
        protected int[] rankList = new int[0];

        protected readonly List<DordeRel.GUI.CombinedButton> replayButton = new List<DordeRel.GUI.CombinedButton>();
        protected readonly List<DordeRel.GUI.ZLabel> replayLabels = new List<DordeRel.GUI.ZLabel>();
        /// <summary>
        /// Entries of the current page. Index i matches resultButton[i] and replayButton[i]. The
        /// list is replaced by the service's list when a load completes and cleared while loading
        /// or after a fault.
        /// </summary>
        protected List<HighScoreServer.WcfData> filteredHighScores = new List<HighScoreServer.WcfData>();

        public HighScoresGui(SpriteBatch spriteBatch, Microsoft.Xna.Framework.Content.ContentManager content, bool addToGraphics)
            : base(spriteBatch, content, addToGraphics) {}

        /// <summary>
        /// Arrow-key wiring that the base class does not provide. It wraps vertically between the
        /// top filter and the first row's Download button, and moves sideways between a row and its
        /// Download button. It also reacts to activation of each control.
        /// </summary>
        public override void HandleInput(IInputService input, int userIndex) {
            // Pressing Up on the top filter jumps to the first Download button, and Up from there
            // goes to the first row. The else-if stops a single Up press from passing through both
            // jumps in one frame.
            if (boardTypeButton.Selected && input.IsMenuUp(userIndex)) {
                Select(replayButton[0]);
            } else if (replayButton[0].Selected && input.IsMenuUp(userIndex)) {
                Select(resultButton[0]);
            }
            // The Up jumps run before the base handling and the Down jump runs after it, so each
            // reacts to the selection as it stands at that point in the frame.
            base.HandleInput(input, userIndex);
            // Down from the first row's Download button wraps back to the top filter.
            if (replayButton[0].Selected && input.IsMenuDown(userIndex)) {
                Select(boardTypeButton);
            }
            // Activating Back leaves for the Results menu through GoBack.
            if (cancelButton.HandleInput(input, userIndex)) {
                GoBack();
            }
            if (boardTypeButton.HandleInput(input, userIndex)) {
                Select(boardTypeButton);
            }
            if (gameModeButton.HandleInput(input, userIndex)) {
                Select(gameModeButton);
            }
            if (difficultyButton.HandleInput(input, userIndex)) {
                Select(difficultyButton);
            }
            if (shipTypeButton.HandleInput(input, userIndex)) {
                Select(shipTypeButton);
            }
            if (playerButton.HandleInput(input, userIndex)) {
                Select(playerButton);
            }
            // Each result row takes focus when activated. Pressing Right on it moves to the same
            // row's Download button.
            for (int i = 0; i < resultButton.Count; i++) {
                CombinedButton button = resultButton[i];
                if (button.HandleInput(input, userIndex)) {
                    Select(button);
                }
                if (button.Selected && input.IsMenuRight(userIndex)) {
                    Select(replayButton[i]);
                }
            }
            if (pageButton.HandleInput(input, userIndex)) {
                Select(pageButton);
            }
            // Download button i starts a replay download for entry i of the current page. This
            // needs filteredHighScores to hold at least i + 1 entries when the button is
            // activated.
            for (int i = 0; i < replayButton.Count(); i++) {
                if (replayButton[i].HandleInput(input, userIndex)) {
                    Select(replayButton[i]);
                    highScoreService.TryReplayDownload(filteredHighScores[i].ReplayFilePath);
                }
                // Left from a Download button returns to the result row beside it.
                if (replayButton[i].Selected && input.IsMenuLeft(userIndex)) {
                    Select(resultButton[i]);
                }
            }
        }

        /// <summary>
        /// Back returns the main menu to the Results position.
        /// </summary>
        protected override void GoBack() {
            MenuPosition = MainMenuPosition.Results;
        }

        /// <summary>
        /// Entering the screen selects the first element and sends a request with the current
        /// filter values, so the table reloads each time the screen is shown.
        /// </summary>
        public override void Selected() {
            Select(0);
            FilterChanged();
        }

        protected override string GetTipsKey() {
            return "";
        }

        /// <summary>
        /// True for Score Attack Arcade (game mode value 1). It switches the per-level multiplier
        /// maths in ShowData and the tier checks.
        /// </summary>
        public bool IsArcade { get { return gameModeButton.Value > 0; } }

        /// <summary>
        /// Runs every frame. It reacts to the service's load state, relabels the filters, detects
        /// filter or page changes that need a new request, and restyles the rows according to which
        /// row or Download button is selected.
        /// </summary>
        public override void Update(ZGameTime zTime) {
            base.Update(zTime);

            // The service state drives the table: Started blanks it, Completed fills it once, and
            // Faulted keeps it empty with an error text.
            switch (highScoreService.State) {
                case ScoreLoadStateEnum.None:
                    loadingLabel.Visible = false;
                    break;
                // While a load is running, every frame hides the detail panel, empties the list
                // and blanks all rows through ShowResults(false), which leaves the page button
                // untouched.
                case ScoreLoadStateEnum.Started:
                    HideData();
                    filteredHighScores.Clear();
                    ShowResults(false);
                    // The dot count cycles through 0 to 3 and steps every 0.2 of TotalF. For
                    // example, TotalF 1.3 gives 6.5 % 4 = 2.5, truncated to 2.
                    loadingLabel.Text = ZLib.Addstrings("Loading", ".", (int) (zTime.TotalF*5%4));
                    loadingLabel.Visible = true;
                    break;
                // State is set back to None first, so the results are copied and ShowResults runs
                // only once per completed load. Later frames fall into the None branch.
                case ScoreLoadStateEnum.Completed:
                    highScoreService.State = ScoreLoadStateEnum.None;
                    filteredHighScores = highScoreService.ScoreData.FilteredHighScores;
                    page = highScoreService.ScoreData.PageIndex;
                    lastPageValue = page;
                    pageAmount = highScoreService.ScoreData.PageCount;
                    rankList = highScoreService.ScoreData.RankList;
                    rank = highScoreService.ScoreData.MyIndex;

                    // ShowResults(true) also widens the page button to the new page count and
                    // moves it to the returned page.
                    ShowResults(true);
                    loadingLabel.Visible = false;
                    break;
                // State is left as Faulted, so this branch repeats every frame until the service's
                // State changes. The page is reset to 0 together with lastPageValue so that the
                // page check below does not fire.
                case ScoreLoadStateEnum.Faulted:
                    loadingLabel.Text = "Error loading scores.";
                    page = 0;
                    lastPageValue = page;
                    HideData();
                    filteredHighScores.Clear();
                    ShowResults(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }


            // Board type 1 (Co-op) hides and disables the ship filter. Its value is kept and still
            // goes into lastValue and into each request.
            if (boardTypeButton.Value == 1) {
                shipTypeButton.Enabled = false;
                shipTypeButton.Visible = false;
            } else {
                shipTypeButton.Enabled = true;
                shipTypeButton.Visible = true;
            }

            // The page text uses page and MaxValue as they stand before this frame's change
            // checks. For example, page 0 with MaxValue 2 reads "Page 1 / 3".
            pageButton.Text = "Page " + (page + 1) + " / " + (pageButton.MaxValue + 1);
            // Any filter that differs from the previous frame restarts from the first page. The
            // page button shrinks to a single page until the next completed load widens it.
            if (lastValue[0] != boardTypeButton.Value || lastValue[1] != gameModeButton.Value ||
                lastValue[2] != difficultyButton.Value || lastValue[3] != shipTypeButton.Value ||
                lastValue[4] != playerButton.Value) {
                // pageButton.Value and lastPageValue are both set to 0 here, so the page check
                // below sees no change and does not send a second request in the same frame.
                page = 0;
                pageAmount = 1;
                pageButton.MaxValue = 0;
                pageButton.Value = 0;
                lastPageValue = 0;
                selfScore = false;
                FilterChanged();
            }

            // Snapshot the current filter values for the next frame's comparison.
            lastValue[0] = boardTypeButton.Value;
            lastValue[1] = gameModeButton.Value;
            lastValue[2] = difficultyButton.Value;
            lastValue[3] = shipTypeButton.Value;
            lastValue[4] = playerButton.Value;

            // A new page picked on the page button sends a request for that page with the same
            // filters.
            if (lastPageValue != pageButton.Value) {
                page = pageButton.Value;
                FilterChanged();
            }
            lastPageValue = pageButton.Value;

            // The button texts are rewritten every frame from the current values. A value outside
            // the listed cases keeps its previous text.
            switch (boardTypeButton.Value) {
                case 0:
                    boardTypeButton.Text = "Single player";
                    break;
                case 1:
                    boardTypeButton.Text = "Co-op";
                    break;
            }

            switch (playerButton.Value) {
                case 0:
                    playerButton.Text = "Everyone";
                    break;
                case 1:
                    playerButton.Text = "Self";
                    break;
                case 2:
                    playerButton.Text = "Friends";
                    break;
            }
            switch (gameModeButton.Value) {
                case 0:
                    gameModeButton.Text = "Score Attack Survival";
                    break;
                case 1:
                    gameModeButton.Text = "Score Attack Arcade";
                    break;
            }

            switch (difficultyButton.Value) {
                case 0:
                    difficultyButton.Text = "Any difficulty";
                    break;
                case 1:
                    difficultyButton.Text = "Easy";
                    break;
                case 2:
                    difficultyButton.Text = "Normal";
                    break;
                case 3:
                    difficultyButton.Text = "Hard";
                    break;
                case 4:
                    difficultyButton.Text = "Insane";
                    break;
            }
            // The ship filter value is shifted down by one before naming, so value 0 passes -1.
            // FilterChanged applies the same shift when it builds the request.
            shipTypeButton.Text = ShipDescriptions.ShipName(shipTypeButton.Value - 1,
                                                            ShipDescriptions.DescriptionLenght.Short, false);
            // Restyles each of the 15 rows. The row whose row button or Download button is
            // selected gets the active fonts and has its details shown in the side panel.
            bool scoreShown = false;
            for (int i = 0; i < resultButton.Count; i++) {
                if (replayButton[i].Selected) {
                    replayLabels[i + 1].SpriteFont = goldMenuSelectFont;
                } else {
                    replayLabels[i + 1].SpriteFont = goldMenuFont;
                }
                if (resultButton[i].Selected || replayButton[i].Selected) {
                    ShowData(i);
                    scoreShown = true;
                    // The top row of page 0 that is also the player's own row gets platinum rank
                    // and name fonts. The next condition parses as (i == 0 && page == 0) || i ==
                    // rank - 1, so either the overall first place or the player's own row gets
                    // gold.
                    if (i == 0 && page == 0 && i == rank - 1) {
                        rankLabels[i + 1].SpriteFont = platinumScoreFont;
                        nameLabels[i + 1].SpriteFont = platinumScoreFont;
                        scoreLabels[i + 1].SpriteFont = goldMenuSelectFont;
                    } else if (i == 0 && page == 0 || i == rank - 1) {
                        rankLabels[i + 1].SpriteFont = goldMenuSelectFont;
                        nameLabels[i + 1].SpriteFont = goldMenuSelectFont;
                        scoreLabels[i + 1].SpriteFont = goldMenuSelectFont;
                    } else {
                        rankLabels[i + 1].SpriteFont = buttonActiveFont;
                        nameLabels[i + 1].SpriteFont = buttonActiveFont;
                        scoreLabels[i + 1].SpriteFont = buttonActiveFont;
                    }
                    levelReachedLabels[i + 1].SpriteFont = buttonActiveFont;
                    shipTypeLabels[i + 1].SpriteFont = buttonActiveFont;
                    difficultyLabels[i + 1].SpriteFont = buttonActiveFont;
                    dateLabels[i + 1].SpriteFont = buttonActiveFont;
                } else {
                    // The same three-way styling as above, using the unselected fonts.
                    if (i == 0 && page == 0 && i == rank - 1) {
                        rankLabels[i + 1].SpriteFont = platinumScoreFont;
                        nameLabels[i + 1].SpriteFont = platinumScoreFont;
                        scoreLabels[i + 1].SpriteFont = goldMenuFont;
                    } else if (i == 0 && page == 0 || i == rank - 1) {
                        rankLabels[i + 1].SpriteFont = goldMenuFont;
                        nameLabels[i + 1].SpriteFont = goldMenuFont;
                        scoreLabels[i + 1].SpriteFont = goldMenuFont;
                    } else {
                        rankLabels[i + 1].SpriteFont = buttonFont2;
                        nameLabels[i + 1].SpriteFont = buttonFont2;
                        scoreLabels[i + 1].SpriteFont = buttonFont2;
                    }
                    levelReachedLabels[i + 1].SpriteFont = buttonFont2;
                    shipTypeLabels[i + 1].SpriteFont = buttonFont2;
                    difficultyLabels[i + 1].SpriteFont = buttonFont2;
                    dateLabels[i + 1].SpriteFont = buttonFont2;
                }
            }
            // When no row or Download button is selected, the detail panel is hidden.
            if (!scoreShown) {
                HideData();
            }
        }

        /// <summary>
        /// Hides every detail-panel label; ShowData makes them visible again.
        /// </summary>
        protected void HideData() {
            foreach (DordeRel.GUI.ZLabel zLabel in resultDataLabels) {
                zLabel.Visible = false;
            }
        }

        /// <summary>
        /// Fills the detail panel for entry i: the total score, the repair bonus, and one line per
        /// level with its running score, repair points and multiplier. Each level line is coloured
        /// by a medal tier. Entry i must exist in filteredHighScores.
        /// </summary>
        protected void ShowData(int i) {
            long scoreBeforeLevel = 0;
            // Label 0 holds the total, label 1 stays empty as a spacer, and label 2 holds the
            // bonus line, so level lines start at label 3.
            resultDataLabels[0].Text = "Score: " + ZLib.IntToText(filteredHighScores[i].TotalScore);
            resultDataLabels[1].Text = "";
            // Arcade shows the raw RepairBonusPercentage under a different caption and without a
            // percent sign.
            if (gameModeButton.Value == 1) {
                resultDataLabels[2].Text = "no damage bonuses: " +
                                           filteredHighScores[i].RepairBonusPercentage;
            } else {
                resultDataLabels[2].Text = "Repair bonus: " + filteredHighScores[i].RepairBonusPercentage + "%";
            }
            // Labels 3 to 20 show levels 1 to 18 (displayLevelIndex = j - 2). Entries with more
            // than 18 levels have the extra levels left out.
            for (int j = 3; j < resultDataLabels.Count; j++) {
                int levelIndex = j - 3;
                int displayLevelIndex = j - 2;
                if (filteredHighScores[i].LevelScores.Count() > levelIndex) {
                    // The running total first adds the level score without its repair part. For
                    // example, with LevelScores [100, 250] and LevelRepairScores [20, 50], level 1
                    // shows 80 +20 and then the total becomes 100; level 2 shows 300 +50 and the
                    // total becomes 350.
                    scoreBeforeLevel += filteredHighScores[i].LevelScores[levelIndex] -
                                        filteredHighScores[i].LevelRepairScores[levelIndex];
                    float multiplier = filteredHighScores[i].LevelMultipliers[levelIndex];
                    // The two formats differ only in the " R" marker after the repair points,
                    // which appears outside arcade mode.
                    if (IsArcade) {
                        resultDataLabels[j].Text = displayLevelIndex + ": " + ZLib.IntToText(scoreBeforeLevel) +
                                                   " +" +
                                                   ZLib.IntToText(filteredHighScores[i].LevelRepairScores[
                                                       levelIndex]) + " (" +
                                                   ZLib.FloatToText(filteredHighScores[i].LevelMultipliers[levelIndex]) +
                                                   " x)";
                    } else {
                        resultDataLabels[j].Text = displayLevelIndex + ": " + ZLib.IntToText(scoreBeforeLevel) +
                                                   " +" +
                                                   ZLib.IntToText(filteredHighScores[i].LevelRepairScores[
                                                       levelIndex]) + " R" + " (" +
                                                   ZLib.FloatToText(filteredHighScores[i].LevelMultipliers[levelIndex]) +
                                                   " x)";
                    }
                    scoreBeforeLevel += filteredHighScores[i].LevelRepairScores[levelIndex];
                    // In arcade the stored multipliers are cumulative, so the tier check uses this
                    // level's gain. The first level is measured from 10. For example, multipliers
                    // [12.5, 14] give gains of 2.5 and 1.5.
                    if (IsArcade) {
                        if (levelIndex > 0) {
                            multiplier -= filteredHighScores[i].LevelMultipliers[levelIndex - 1];
                        } else {
                            multiplier -= 10f;
                        }
                    }
                    // Tiers are tested from best to worst and the first match picks the font. A
                    // value that matches none falls back to stone.
                    if (DataModifier.PlatinumEnd(multiplier, IsArcade, displayLevelIndex)) {
                        resultDataLabels[j].SpriteFont = platinumScoreFont;
                    } else if (DataModifier.GoldEnd(multiplier, IsArcade, displayLevelIndex)) {
                        resultDataLabels[j].SpriteFont = goldScoreFont;
                    } else if (DataModifier.BlueEnd(multiplier, IsArcade, displayLevelIndex)) {
                        resultDataLabels[j].SpriteFont = commonScoreFont;
                    } else if (DataModifier.BronzeEnd(multiplier, IsArcade, displayLevelIndex)) {
                        resultDataLabels[j].SpriteFont = bronzeScoreFont;
                    } else if (DataModifier.CopperEnd(multiplier, IsArcade, displayLevelIndex)) {
                        resultDataLabels[j].SpriteFont = copperScoreFont;
                    } else {
                        resultDataLabels[j].SpriteFont = stoneScoreFont;
                    }
                } else {
                    resultDataLabels[j].SpriteFont = buttonFont2;
                    resultDataLabels[j].Text = displayLevelIndex + ": -";
                }
            }
            // The panel becomes visible only after every label has its text and font.
            foreach (DordeRel.GUI.ZLabel zLabel in resultDataLabels) {
                zLabel.Visible = true;
            }
        }

        /// <summary>
        /// Sends one asynchronous load for the current filters and page and empties the current
        /// list. The results arrive later through the Completed branch of Update. Filter values map
        /// to request arguments: board type 1 means co-op, the ship value is shifted down by one,
        /// and the player value chooses everyone, self or friends.
        /// </summary>
        protected void FilterChanged() {
            filteredHighScores = new List<HighScoreServer.WcfData>();
            friendOrSelf = false;
            // Both game modes allow ship values up to 9. Only the multiplier column header
            // changes: average in survival, maximum in arcade.
            switch (gameModeButton.Value) {
                case 0:
                    shipTypeButton.MaxValue = 9;
                    multiplierLabels[0].Text = "AVG X";
                    break;
                case 1:
                    shipTypeButton.MaxValue = 9;
                    multiplierLabels[0].Text = "MAX X";
                    break;
            }
            try {

                bool coopscore;
                // Only board type 1 requests co-op scores; every other value requests
                // single-player scores.
                switch (boardTypeButton.Value) {
                    case 1:
                        coopscore = true;
                        break;
                    default:
                        coopscore = false;
                        break;
                }

                int top;
                // Arcade requests resultLabelCount (20) entries, and survival requests resultCount
                // + 3 (18).
                switch (gameModeButton.Value) {
                    case 1:
                        top = resultLabelCount;
                        break;
                    default:
                        top = resultCount + 3;
                        break;
                }

                filteredHighScores = new List<HighScoreServer.WcfData>();
                var playerId = "";
                int version = 0;
                // The player's Steam account ID is sent as an unsigned decimal string, together
                // with the request version 1.
                playerId = ((uint) SteamUser.GetSteamID().GetAccountID()).ToString();
                version = 1;
                // Everyone loads the requested page. Self first loads the page around the player's
                // own score and then pages normally. Friends loads scores for an explicit list of
                // account IDs.
                switch (playerButton.Value) {
                    case 0:
                        selfScore = false;
                        highScoreService.LoadScoresAsync(coopscore, top, shipTypeButton.Value - 1,
                                                         difficultyButton.Value, page, version, playerId);
                        break;
                    case 1:
                        // LoadSpecificScoreAsync takes no page index; the returned ScoreData sets
                        // the page when it completes.
                        if (!selfScore) {
                            highScoreService.LoadSpecificScoreAsync(coopscore, top, shipTypeButton.Value - 1,
                                                                    difficultyButton.Value, version, playerId);
                            selfScore = true;
                            // rank still holds MyIndex from the previous completed load at this
                            // point, so this check reflects that earlier result.
                            if (rank == -1) {
                                filteredHighScores = new List<HighScoreServer.WcfData>();
                            }
                        } else {
                            highScoreService.LoadScoresAsync(coopscore, top, shipTypeButton.Value - 1,
                                                             difficultyButton.Value, page, version, playerId);
                        }
                        break;
                    // The ID list starts with the player's own account and then adds every Steam
                    // friend, so the player's own scores appear among the friends' scores.
                    case 2:
                        selfScore = false;
                        friendOrSelf = true;
                        var playerIds = new List<string>();
                        playerIds.Add(((uint) SteamUser.GetSteamID().GetAccountID()).ToString());
                        int friendCount = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagAll);
                        for (int i = 0; i < friendCount; i++) {
                            playerIds.Add(((uint) SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagAll).GetAccountID()).ToString
                                ());
                        }
                        if (playerIds.Count > 0) {
                            highScoreService.LoadScoresByIdsAsync(coopscore, top, shipTypeButton.Value - 1,
                                                                  difficultyButton.Value, page, version, playerIds.ToArray());
                        }
                        break;
                }
            } catch (SystemException) {
                filteredHighScores = new List<HighScoreServer.WcfData>();
            }
        }

        /// <summary>
        /// Writes filteredHighScores into the 15 rows. Rows past the end of the list are blanked
        /// and their buttons disabled. With updatePage true it also resizes and moves the page
        /// button to match the last load.
        /// </summary>
        void ShowResults(bool updatePage) {
            if (updatePage) {
                // The page button's maximum is the last page index. For example, 3 pages give
                // MaxValue 2, and a page count of 0 is clamped to 0.
                pageButton.MaxValue = Math.Max(pageAmount - 1, 0);
                pageButton.Value = page;
            }
            for (int i = 0; i < resultCount; i++) {
                // Empty rows lose their row and Download buttons, so only filled rows can be
                // selected for details or a replay download.
                if (i >= filteredHighScores.Count) {
                    resultButton[i].Enabled = false;
                    replayButton[i].Enabled = false;
                    rankLabels[i + 1].Text = "";
                    nameLabels[i + 1].Text = "";
                    scoreLabels[i + 1].Text = "";
                    multiplierLabels[i + 1].Text = "";
                    levelReachedLabels[i + 1].Text = "";
                    shipTypeLabels[i + 1].Text = "";
                    difficultyLabels[i + 1].Text = "";
                    dateLabels[i + 1].Text = "";
                    replayLabels[i + 1].Text = "";
                } else {
                    resultButton[i].Enabled = true;
                    replayButton[i].Enabled = true;
                    replayButton[i].Enabled = true;
                    // The rank shown comes from rankList rather than from the row position, so
                    // pages after the first and filtered views show the true rank numbers.
                    rankLabels[i + 1].Text = rankList[i] + "";
                    nameLabels[i + 1].Text = filteredHighScores[i].Name;
                    scoreLabels[i + 1].Text = ZLib.IntToText(filteredHighScores[i].TotalScore);
                    // The multiplier is rounded to two decimals and printed with exactly two, so
                    // 3.456 shows as "3.46".
                    multiplierLabels[i + 1].Text = string.Format("{0:0.00}",
                                                                 Math.Round(filteredHighScores[i].Multiplier, 2));
                    replayLabels[i + 1].Text = "Download";
                    bool arcade = IsArcade;
                    // The whole-run multiplier is checked against the tier thresholds as if it
                    // were level 19.
                    if (DataModifier.PlatinumEnd(filteredHighScores[i].Multiplier, arcade, 19)) {
                        multiplierLabels[i + 1].SpriteFont = platinumScoreFont;
                    } else if (DataModifier.GoldEnd(filteredHighScores[i].Multiplier, arcade, 19)) {
                        multiplierLabels[i + 1].SpriteFont = goldScoreFont;
                    } else if (DataModifier.BlueEnd(filteredHighScores[i].Multiplier, arcade, 19)) {
                        multiplierLabels[i + 1].SpriteFont = commonScoreFont;
                    } else if (DataModifier.BronzeEnd(filteredHighScores[i].Multiplier, arcade, 19)) {
                        multiplierLabels[i + 1].SpriteFont = bronzeScoreFont;
                    } else if (DataModifier.CopperEnd(filteredHighScores[i].Multiplier, arcade, 19)) {
                        multiplierLabels[i + 1].SpriteFont = copperScoreFont;
                    } else {
                        multiplierLabels[i + 1].SpriteFont = stoneScoreFont;
                    }
                    // An all-clear run with fewer than 10 recorded levels shows DEMO, any other
                    // all-clear run shows ALL, and an unfinished run shows how many levels it
                    // recorded.
                    if (filteredHighScores[i].AllClear && filteredHighScores[i].LevelScores.Count() < 10) {
                        levelReachedLabels[i + 1].Text = "DEMO";
                    } else if (filteredHighScores[i].AllClear) {
                        levelReachedLabels[i + 1].Text = "ALL";
                    } else {
                        levelReachedLabels[i + 1].Text = filteredHighScores[i].LevelScores.Count() + "";
                    }
                    // Ship names are built with GameModeEnum.Survival for every entry; co-op
                    // entries combine both ship indexes.
                    if (!filteredHighScores[i].Coop) {
                        shipTypeLabels[i + 1].Text = ShipIndexToString(filteredHighScores[i].Ship1Index,
                                                                       GameModeEnum.Survival);
                    } else {
                        shipTypeLabels[i + 1].Text = CoopIndexesToString(filteredHighScores[i].Ship1Index,
                                                                         filteredHighScores[i].Ship2Index,
                                                                         GameModeEnum.Survival);
                    }
                    difficultyLabels[i + 1].Text = DataModifier.DifficultyToString(filteredHighScores[i].Difficulty);
                    // The date is printed in the short date format of the current culture.
                    dateLabels[i + 1].Text = filteredHighScores[i].PlayedDate.ToShortDateString();
                }
            }
        }

        /// <summary>
        /// Short ship name for one ship. The story-mode flag passed on is true only when gameMode
        /// contains every bit of GameModeEnum.StoryMode.
        /// </summary>
        protected static string ShipIndexToString(int value, GameModeEnum gameMode) {
            return ShipDescriptions.ShipName(value, ShipDescriptions.DescriptionLenght.Minimum,
                                             (gameMode & GameModeEnum.StoryMode) == GameModeEnum.StoryMode);
        }

        /// <summary>
        /// Combined name for a co-op ship pair, using the same story-mode flag test as
        /// ShipIndexToString.
        /// </summary>
        protected static string CoopIndexesToString(int value1, int value2, GameModeEnum gameMode) {
            return ShipDescriptions.CoopName(value1, value2,
                                             (gameMode & GameModeEnum.StoryMode) == GameModeEnum.StoryMode);
        }

        /// <summary>
        /// Builds the whole screen once. The order matters: the gold fonts are loaded before
        /// AddScoreLabels uses them, and every list and button exists before HideData and
        /// ShowResults touch them. It ends with an empty table.
        /// </summary>
        public override void Initialize() {
            base.Initialize();

            goldMenuFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenugoldfont");
            goldMenuSelectFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "goldfontselect");
            // The header sits between 0.02 and 0.09 in height. The board type button, placed one
            // filter line above the column, starts just below it at about 0.097.
            header = new DordeRel.GUI.ZLabel(screenArea, floatHeaderTextFont) {
                                                          PosTopLeft = new Vector2(comboBorders[0].X, 0.02f),
                                                          PosBotRight = new Vector2(comboBorders[1].X, 0.09f),
                                                          Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter |
                                                                      Alignment.MaintainAspectRatio,
                                                          Text = "Online High Scores"
                                                      };
            AddElement(header);

            // Placed in the middle of the filter column's X range at 0.52 to 0.59 high, which
            // falls over the upper part of the score table.
            loadingLabel = new DordeRel.GUI.ZLabel(screenArea, tipFont) {
                                                        PosTopLeft = new Vector2(comboBorders[0].X, 0.52f),
                                                        PosBotRight = new Vector2(comboBorders[1].X, 0.59f),
                                                        Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter |
                                                                    Alignment.MaintainAspectRatio,
                                                        Text = "Results"
                                                    };
            AddElement(loadingLabel);

            AddFilterButtons();
            AddBottomButtons();
            AddScoreLabels();
            AddResultDataLabels();
            // The service is looked up after the controls are built but before Update first polls
            // it.
            highScoreService = (IHighScoreServerService) DordeRel.Common.Z.Services.GetService(typeof (IHighScoreServerService));
            HideData();
            filteredHighScores.Clear();
            // ShowResults(true) with an empty list blanks all rows and sets the page button to
            // page 0 out of a single page.
            ShowResults(true);
        }

        /// <summary>
        /// Stacks resultLabelCount + 1 (21) left-aligned labels in the detail panel. Each slot is
        /// 0.75 / 20 = 0.0375 high, so the label tops run from 0.1 to 0.85 and the last label
        /// reaches below the panel's bottom edge.
        /// </summary>
        protected void AddResultDataLabels() {
            float lineHeight = (gameBorders[1].Y - gameBorders[0].Y)/resultLabelCount;
            float height = lineHeight*comboBtnHeight;
            for (int i = 0; i < resultLabelCount + 1; i++) {
                resultDataLabels.Add(
                    new DordeRel.GUI.ZLabel(screenArea, buttonFont2) {
                                                Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                                                PosTopLeft = new Vector2(gameBorders[0].X, gameBorders[0].Y + i*lineHeight),
                                                PosBotRight =
                                                    new Vector2(gameBorders[1].X, gameBorders[0].Y + i*lineHeight + height)
                                            });
                AddElement(resultDataLabels[resultDataLabels.Count - 1]);
            }
        }

        /// <summary>
        /// Lays out seven controls in one column with a slot of (0.4 - 0.14) / 6 ≈ 0.0433. Board
        /// type is one slot above the column top, and the other controls follow at slots 0 to 5:
        /// game mode, difficulty, ship, player, Back and page.
        /// </summary>
        protected void AddFilterButtons() {
            float lineHeight = (comboBorders[1].Y - comboBorders[0].Y)/6;
            float height = lineHeight*comboBtnHeight;

            // Board type starts at about 0.097 because it sits one slot above comboBorders[0].Y.
            // Its values are 0 (single player) and 1 (co-op).
            boardTypeButton = new MainMenuComboButton(screenArea,
                                                      new Vector2(comboBorders[0].X, comboBorders[0].Y - lineHeight),
                                                      new Vector2(comboBorders[1].X,
                                                                  comboBorders[0].Y - lineHeight + height),
                                                      buttonNormal, buttonSelected, comboTextureList,
                                                      buttonFont, buttonActiveFont) {MaxValue = 1};
            gameModeButton = new MainMenuComboButton(screenArea, new Vector2(comboBorders[0].X, comboBorders[0].Y),
                                                     new Vector2(comboBorders[1].X, height + comboBorders[0].Y),
                                                     buttonNormal, buttonSelected, comboTextureList, buttonFont,
                                                     buttonActiveFont) {MaxValue = 1};
            // The difficulty value 0 means any difficulty and 1 to 4 pick a specific one. The
            // value is sent unchanged in each request.
            difficultyButton = new MainMenuComboButton(screenArea,
                                                       new Vector2(comboBorders[0].X, comboBorders[0].Y + lineHeight*1),
                                                       new Vector2(comboBorders[1].X,
                                                                   height + comboBorders[0].Y + lineHeight*1),
                                                       buttonNormal, buttonSelected, comboTextureList,
                                                       buttonFont, buttonActiveFont) {MaxValue = 4};
            // Ship values run from 0 to 9; value 0 reaches the naming and the request as -1.
            shipTypeButton = new MainMenuComboButton(screenArea,
                                                     new Vector2(comboBorders[0].X, comboBorders[0].Y + lineHeight*2),
                                                     new Vector2(comboBorders[1].X,
                                                                 height + comboBorders[0].Y + lineHeight*2),
                                                     buttonNormal, buttonSelected, comboTextureList,
                                                     buttonFont, buttonActiveFont) {MaxValue = 9};
            // The player filter takes three values: everyone, self and friends.
            playerButton = new MainMenuComboButton(screenArea,
                                                   new Vector2(comboBorders[0].X, comboBorders[0].Y + lineHeight*3),
                                                   new Vector2(comboBorders[1].X,
                                                               height + comboBorders[0].Y + lineHeight*3),
                                                   buttonNormal, buttonSelected, comboTextureList,
                                                   buttonFont, buttonActiveFont) {MaxValue = 2};

            AddElement(boardTypeButton);
            AddElement(gameModeButton);
            AddElement(difficultyButton);
            AddElement(shipTypeButton);
            AddElement(playerButton);

            // Back uses the cancel click sound and only triggers GoBack from HandleInput.
            cancelButton = new MenuTextButton(screenArea,
                                              new Vector2(comboBorders[0].X, comboBorders[0].Y + lineHeight*4),
                                              new Vector2(comboBorders[1].X,
                                                          height + comboBorders[0].Y + lineHeight*4),
                                              buttonNormal, buttonSelected, buttonPressed, buttonFont,
                                              buttonActiveFont, "Back");
            cancelButton.SetClickSound("menucancelsound");


            // The page selector starts with a single page and is widened by ShowResults(true)
            // after each completed load.
            pageButton = new MainMenuComboButton(screenArea,
                                                 new Vector2(comboBorders[0].X, comboBorders[0].Y + lineHeight*5),
                                                 new Vector2(comboBorders[1].X,
                                                             height + comboBorders[0].Y + lineHeight*5),
                                                 buttonNormal, buttonSelected, comboTextureList,
                                                 buttonFont, buttonActiveFont) {MaxValue = 0};

            AddElement(cancelButton);

            AddElement(pageButton);
        }

        /// <summary>
        /// Builds the 16-line score table with a header row and 15 data rows, in nine label columns
        /// plus a row button and a Download button per data row. It also loads the medal-tier fonts
        /// used elsewhere.
        /// </summary>
        protected void AddScoreLabels() {
            commonScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenuscore");
            goldScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscoregold");
            stoneScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscorestone");
            platinumScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscoreplatinum");
            bronzeScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscorebronze");
            copperScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscorecopper");
            // The right edge of each column as a fraction of the table width, and each column
            // starts 0.01 past the previous edge. For example, with width 0.66 the rank column
            // ends at 0.02 + 0.66 * 0.06 ≈ 0.06 and the name column runs from about 0.07 to 0.16.
            float[] lineSizeReductions = {
                                             0.06f, //#
                                             0.21f, //Player ID
                                             0.37f, //Score
                                             0.45f, //avg/max x
                                             0.53f, //Stage/level
                                             0.62f, //ship
                                             0.78f, //diff
                                             0.88f //date
                                         };
            float lineHeight = (scoreSetBorders[1].Y - scoreSetBorders[0].Y)/16f;
            float height = lineHeight*gameHeightP;
            for (int i = 0; i < 16; i++) {
                int headerIndex;
                switch (i) {
                    case 0:
                        headerIndex = floatHeaderTextFont;
                        break;
                    case 1:
                        headerIndex = goldMenuFont;
                        break;
                    default:
                        headerIndex = buttonFont2;
                        break;
                }
                rankLabels.Add(new DordeRel.GUI.ZLabel(screenArea, headerIndex) {
                                                            Alignment =
                                                                Alignment.Right | Alignment.VerticalCenter |
                                                                Alignment.MaintainAspectRatio,
                                                            PosTopLeft =
                                                                new Vector2(scoreSetBorders[0].X,
                                                                            scoreSetBorders[0].Y + i*lineHeight),
                                                            PosBotRight =
                                                                new Vector2(
                                                                    scoreSetBorders[0].X +
                                                                    (scoreSetBorders[1].X - scoreSetBorders[0].X)*
                                                                    lineSizeReductions[0]
                                                                    ,
                                                                    scoreSetBorders[0].Y + i*lineHeight + height),
                                                            Text = "rank"
                                                        });
                nameLabels.Add(new DordeRel.GUI.ZLabel(screenArea, headerIndex) {
                                                            Alignment =
                                                                Alignment.Right | Alignment.VerticalCenter |
                                                                Alignment.MaintainAspectRatio,
                                                            PosTopLeft =
                                                                new Vector2(
                                                                    scoreSetBorders[0].X +
                                                                    (scoreSetBorders[1].X - scoreSetBorders[0].X)*
                                                                    lineSizeReductions[0] + 0.01f,
                                                                    scoreSetBorders[0].Y + i*lineHeight),
                                                            PosBotRight =
                                                                new Vector2(
                                                                    scoreSetBorders[0].X +
                                                                    (scoreSetBorders[1].X - scoreSetBorders[0].X)*
                                                                    lineSizeReductions[1]
                                                                    ,
                                                                    scoreSetBorders[0].Y + i*lineHeight + height),
                                                            Text = "Player ID"
                                                        });
                // The name column is switched to left alignment after construction; every other
                // column is right-aligned.
                nameLabels[nameLabels.Count - 1].Alignment = Alignment.Left | Alignment.VerticalCenter |
                                                             Alignment.MaintainAspectRatio;
                scoreLabels.Add(new DordeRel.GUI.ZLabel(screenArea, headerIndex) {
                                                             Alignment =
                                                                 Alignment.Right | Alignment.VerticalCenter |
                                                                 Alignment.MaintainAspectRatio,
                                                             PosTopLeft =
                                                                 new Vector2(
                                                                     scoreSetBorders[0].X +
                                                                     (scoreSetBorders[1].X - scoreSetBorders[0].X)*
                                                                     lineSizeReductions[1] + 0.01f,
                                                                     scoreSetBorders[0].Y + i*lineHeight),
                                                             PosBotRight =
                                                                 new Vector2(
                                                                     scoreSetBorders[0].X +
                                                                     (scoreSetBorders[1].X - scoreSetBorders[0].X)*
                                                                     lineSizeReductions[2],
                                                                     scoreSetBorders[0].Y + i*lineHeight + height),
                                                             Text = "Score"
                                                         });
                multiplierLabels.Add(new DordeRel.GUI.ZLabel(screenArea, i == 0 ? floatHeaderTextFont : buttonFont2) {
                                                                      Alignment =
                                                                          Alignment.Right | Alignment.VerticalCenter |
                                                                          Alignment.MaintainAspectRatio,
                                                                      PosTopLeft =
                                                                          new Vector2(
                                                                              scoreSetBorders[0].X +
                                                                              (scoreSetBorders[1].X -
                                                                               scoreSetBorders[0].X)*
                                                                              lineSizeReductions[2] + 0.01f,
                                                                              scoreSetBorders[0].Y + i*lineHeight),
                                                                      PosBotRight =
                                                                          new Vector2(
                                                                              scoreSetBorders[0].X +
                                                                              (scoreSetBorders[1].X -
                                                                               scoreSetBorders[0].X)*
                                                                              lineSizeReductions[3],
                                                                              scoreSetBorders[0].Y + i*lineHeight +
                                                                              height),
                                                                      Text = "avg x"
                                                                  });
                levelReachedLabels.Add(new DordeRel.GUI.ZLabel(screenArea, i == 0 ? floatHeaderTextFont : buttonFont2) {
                                                                        Alignment =
                                                                            Alignment.Right | Alignment.VerticalCenter |
                                                                            Alignment.MaintainAspectRatio,
                                                                        PosTopLeft =
                                                                            new Vector2(
                                                                                scoreSetBorders[0].X +
                                                                                (scoreSetBorders[1].X -
                                                                                 scoreSetBorders[0].X)*
                                                                                lineSizeReductions[3] + 0.01f
                                                                                ,
                                                                                scoreSetBorders[0].Y + i*lineHeight),
                                                                        PosBotRight =
                                                                            new Vector2(
                                                                                scoreSetBorders[0].X +
                                                                                (scoreSetBorders[1].X -
                                                                                 scoreSetBorders[0].X)*
                                                                                lineSizeReductions[4],
                                                                                scoreSetBorders[0].Y + i*lineHeight +
                                                                                height),
                                                                        Text = "Stage"
                                                                    });
                shipTypeLabels.Add(new DordeRel.GUI.ZLabel(screenArea, i == 0 ? floatHeaderTextFont : buttonFont2) {
                                                                    Alignment =
                                                                        Alignment.Right | Alignment.VerticalCenter |
                                                                        Alignment.MaintainAspectRatio,
                                                                    PosTopLeft =
                                                                        new Vector2(
                                                                            scoreSetBorders[0].X +
                                                                            (scoreSetBorders[1].X - scoreSetBorders[0].X)
                                                                            *
                                                                            lineSizeReductions[4] + 0.01f,
                                                                            scoreSetBorders[0].Y + i*lineHeight),
                                                                    PosBotRight =
                                                                        new Vector2(
                                                                            scoreSetBorders[0].X +
                                                                            (scoreSetBorders[1].X - scoreSetBorders[0].X)
                                                                            *
                                                                            lineSizeReductions[5],
                                                                            scoreSetBorders[0].Y + i*lineHeight + height),
                                                                    Text = "ship"
                                                                });
                difficultyLabels.Add(new DordeRel.GUI.ZLabel(screenArea, i == 0 ? floatHeaderTextFont : buttonFont2) {
                                                                      Alignment =
                                                                          Alignment.Right | Alignment.VerticalCenter |
                                                                          Alignment.MaintainAspectRatio,
                                                                      PosTopLeft =
                                                                          new Vector2(
                                                                              scoreSetBorders[0].X +
                                                                              (scoreSetBorders[1].X -
                                                                               scoreSetBorders[0].X)*
                                                                              lineSizeReductions[5] + 0.01f,
                                                                              scoreSetBorders[0].Y + i*lineHeight),
                                                                      PosBotRight =
                                                                          new Vector2(
                                                                              scoreSetBorders[0].X +
                                                                              (scoreSetBorders[1].X -
                                                                               scoreSetBorders[0].X)*
                                                                              lineSizeReductions[6],
                                                                              scoreSetBorders[0].Y + i*lineHeight + height),
                                                                      Text = "difficulty"
                                                                  });
                dateLabels.Add(new DordeRel.GUI.ZLabel(screenArea, i == 0 ? floatHeaderTextFont : buttonFont2) {
                                                                Alignment =
                                                                    Alignment.Right | Alignment.VerticalCenter |
                                                                    Alignment.MaintainAspectRatio,
                                                                PosTopLeft =
                                                                    new Vector2(
                                                                        scoreSetBorders[0].X +
                                                                        (scoreSetBorders[1].X - scoreSetBorders[0].X)*
                                                                        lineSizeReductions[6] + 0.01f,
                                                                        scoreSetBorders[0].Y + i*lineHeight),
                                                                PosBotRight =
                                                                    new Vector2(
                                                                        scoreSetBorders[0].X +
                                                                        (scoreSetBorders[1].X - scoreSetBorders[0].X)*
                                                                        lineSizeReductions[7],
                                                                        scoreSetBorders[0].Y + i*lineHeight + height),
                                                                Text = "date"
                                                            });
                replayLabels.Add(new DordeRel.GUI.ZLabel(screenArea, i == 0 ? floatHeaderTextFont : goldScoreFont)
                                                          {
                                                                                  Alignment =
                                                                                      Alignment.Right |
                                                                                      Alignment.VerticalCenter |
                                                                                      Alignment.MaintainAspectRatio,
                                                                                  PosTopLeft =
                                                                                      new Vector2(
                                                                                          scoreSetBorders[0].X +
                                                                                          (scoreSetBorders[1].X -
                                                                                           scoreSetBorders[0].X)*
                                                                                          lineSizeReductions[7] + 0.01f,
                                                                                          scoreSetBorders[0].Y +
                                                                                          i*lineHeight),
                                                                                  PosBotRight =
                                                                                      new Vector2(
                                                                                          scoreSetBorders[1].X,
                                                                                          scoreSetBorders[0].Y +
                                                                                          i*lineHeight + height),
                                                                                  Text = "Replay"
                                                                          });
                // Data lines get a row button that spans from the table's left edge to the end of
                // the date column, under all the text columns. The header line gets none.
                if (i > 0) {
                    resultButton.Add(new DordeRel.GUI.CombinedButton(screenArea, buttonNormal, buttonSelected,
                                                                  buttonSelected) {
                                                                                      PosTopLeft =
                                                                                          new Vector2(
                                                                                              scoreSetBorders[0].X,
                                                                                              scoreSetBorders[0].Y +
                                                                                              i*lineHeight),
                                                                                      PosBotRight =
                                                                                          new Vector2(
                                                                                              scoreSetBorders[0].X +
                                                                                              (scoreSetBorders[1].X -
                                                                                               scoreSetBorders[0].X)*
                                                                                              lineSizeReductions[7],
                                                                                              scoreSetBorders[0].Y +
                                                                                              i*lineHeight + height)
                                                                                  });
                    AddElement(resultButton[resultButton.Count - 1]);
                }
                AddElement(rankLabels[rankLabels.Count - 1]);
                AddElement(nameLabels[rankLabels.Count - 1]);
                AddElement(scoreLabels[scoreLabels.Count - 1]);
                AddElement(multiplierLabels[multiplierLabels.Count - 1]);
                AddElement(levelReachedLabels[levelReachedLabels.Count - 1]);
                AddElement(shipTypeLabels[shipTypeLabels.Count - 1]);
                AddElement(difficultyLabels[difficultyLabels.Count - 1]);
                AddElement(dateLabels[dateLabels.Count - 1]);
                AddElement(replayLabels[replayLabels.Count - 1]);
            }
            // After the table is built, every data line gets a Download button over the last
            // column, and each replay label is set to read "Download". Both the row buttons and
            // these buttons are added in line order, so index i of each list is the same line.
            for (int i = 1; i < 16; i++) {
                replayLabels[i].Text = "Download";
                replayButton.Add(new DordeRel.GUI.CombinedButton(screenArea, buttonNormal, buttonSelected,
                                                              buttonSelected) {
                                                                                  PosTopLeft =
                                                                                      new Vector2(
                                                                                          scoreSetBorders[0].X +
                                                                                          (scoreSetBorders[1].X -
                                                                                           scoreSetBorders[0].X)*
                                                                                          lineSizeReductions[7] + 0.01f,
                                                                                          scoreSetBorders[0].Y + i*lineHeight),
                                                                                  PosBotRight =
                                                                                      new Vector2(scoreSetBorders[1].X,
                                                                                                  scoreSetBorders[0].Y +
                                                                                                  i*lineHeight + height)
                                                                              });
                AddElement(replayButton[replayButton.Count - 1]);
            }
        }

        protected void AddBottomButtons() {}

        protected enum NewGameButtonEnum {
            Back = 0
        };
    }
}
