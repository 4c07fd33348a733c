/*
 * Runs the end-of-game results screen shown after a mode is cleared. It reveals the score, the
 * remaining lives or hull bonus, the multiplier, the rank and a difficulty message one after
 * another on a timer, then any story unlocks gained on this clear. Initialize must run first: it
 * fetches services, computes the bonus pool through SetupScoring, builds and places the labels,
 * and picks the closing message through HandleDifficulties. Each Update then advances ShowScores
 * by the elapsed time until scoresShown is set, and each stage is guarded by its own flag so it
 * fires once. HandleInput's single button fast-forwards the timer, then opens the unlock lines,
 * and at the end sets MenuPosition through GoBack. The bonus stages write extra points straight
 * into GameData, and CheckResults stores the finished result with ResultManager to derive the
 * rank.
 */
namespace Raldevel.Gui.Upgrade
{
    using System;
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Content;

    using DordeRel.Common;
    using DordeRel.Graphics;
    using DordeRel.GUI;
    using Alignment = DordeRel.GUI.Alignment;
    using DordeRel.Audio;
    using DordeRel.Input;

    using Raldevel.Common;
    using Raldevel.Story;
    using Raldevel.Result;
    using Raldevel.Screen;

    /// <summary>
    /// This is the point score screen for raldevel.
    /// </summary>
    public class GameClearedGui : DordeRel.GUI.InputUIManager
    {
        /// <summary>
        /// Delay in seconds between successive life or hull bonus ticks; ShowScores multiplies it
        /// by lifeBonusGiven to space the ticks.
        /// </summary>
        private const float quickInterval = 0.5f;

        /// <summary>
        /// Base step in seconds between reveal stages; for example the score label appears after
        /// 0.65 s and its value after 1.3 s.
        /// </summary>
        private const float interval = 0.65f;

        private const float buttonHeight = 0.058f;

        /// <summary>
        /// Set when ShowScores grants at least one story unlock; it keeps scoresShown false after
        /// the taunt, so a further button press can bring up the unlock lines.
        /// </summary>
        private bool newStoryUnlocks;

        /// <summary>
        /// Guards the story unlock grant so the flags are checked and added only on the first
        /// ShowScores call.
        /// </summary>
        private bool unlocksAdded = false;

        /// <summary>
        /// The next screen to goto.
        /// </summary>
        public GameClearedPosition MenuPosition;

        /// <summary>
        /// Fetched in Initialize; ShowScores plays every reveal sound through it, so Initialize
        /// must run before the first Update.
        /// </summary>
        private ISoundService soundService = null;

        /// <summary>
        /// Handles returned by RegisterSounds for soundsStrings; ShowScores picks them only by
        /// index, such as index 4 on each bonus tick and indexes 0 to 5 for the multiplier tiers.
        /// </summary>
        private int[] sounds;

        /// <summary>
        /// Registered only when new story unlocks exist, and played once for each unlock line
        /// shown.
        /// </summary>
        private int unlockSound;

        /// <summary>
        /// 1-based position of this game in the filtered score list, set by CheckResults; it stays
        /// -1 when no entry matches, which leads to the "Unranked" text.
        /// </summary>
        private int rank = -1;

        /// <summary>
        /// Names registered as one batch in Initialize; ShowScores refers to the registered sounds
        /// only by index into that batch.
        /// </summary>
        private string[] soundsStrings = new string[]
        {
            "endscore",
            "stoneend",
            "copperend",
            "bronzegong",
            "goldend",
            "platinumend"
        };

        /// <summary>
        /// Arcade thresholds for the remaining-lives font: 7 or more picks platinum, 4 gold, 2
        /// common, anything else bronze. In coop the total is halved first, so 9 lives across two
        /// ships count as 4 and pick gold.
        /// </summary>
        private float[] livesCounts = new float[]
        {
            0, 2, 4, 7
        };

        /// <summary>
        /// Hull percentage thresholds for the survival font: 100 platinum, 50 gold, 25 common, 1
        /// bronze, 0 copper. Coop halves the summed hull first, so 120 in total counts as 60 and
        /// picks gold.
        /// </summary>
        private float[] repairPercentages = new float[]
        {
            0, 1, 25, 50, 100
        };

        /// <summary>
        /// Seconds since the screen started updating; every reveal stage compares against it, and
        /// the first button press jumps it far ahead.
        /// </summary>
        private float totalAfterClearTime;
        /// <summary>
        /// Once true, Update stops calling ShowScores and the next button press leaves the screen
        /// through GoBack.
        /// </summary>
        private bool scoresShown;

        /// <summary>
        /// Title line, made visible on the first ShowScores call; its text is set in Initialize
        /// from the mode and difficulty.
        /// </summary>
        private ZLabel gameCleared;
        private ZLabel livesRemainingLabel;
        private ZLabel livesBonusLabel;
        private ZLabel multiplierLabel;
        private ZLabel scoreLabel;
        private ZLabel rankLabel;
        /// <summary>
        /// Up to three unlock lines, one per entry of storyUnlocks, filled in order after the score
        /// labels are hidden.
        /// </summary>
        private ZLabel unlockLabel;
        private ZLabel unlockLabel2;
        private ZLabel unlockLabel3;

        /// <summary>
        /// Each of these is set once the stage that completes its label has run, so that stage
        /// cannot repeat on a later frame.
        /// </summary>
        private bool multiplierLabelFull;
        private bool scoreLabelFull;
        private bool rankLabelFull;
        private ZLabel tauntLabel;

        /// <summary>
        /// Set as each unlock line is filled, so the unlock branch never fills a line twice.
        /// </summary>
        private bool unlock1visible;

        private bool unlock2visible;

        private bool unlock3visible;

        /// <summary>
        /// Set when the last unlock line is shown; it ends the unlock branch.
        /// </summary>
        private bool unlocksFull;
        /// <summary>
        /// Normal, selected and pressed textures for the main button, passed to MenuTextButton in
        /// Initialize.
        /// </summary>
        int buttonNormal;

        int buttonSelected;

        int buttonPressed;
        /// <summary>
        /// Button fonts for the idle and active states.
        /// </summary>
        private int buttonFont;
        private int buttonActiveFont;
        private List<int> comboTextureList;
        /// <summary>
        /// Common score font.
        /// </summary>
        private int commonScoreFont;
        /// <summary>
        /// Tier fonts that ShowScores swaps onto the lives, multiplier and rank labels; the common
        /// score font is also the default font for most labels.
        /// </summary>
        private int goldScoreFont;
        private int stoneScoreFont;
        private int platinumScoreFont;
        private int copperScoreFont;

        private int bronzeScoreFont;

        /// <summary>
        /// Unlocks newly granted on this clear, in the order multirocket, secondary weapons,
        /// character weapons. Each grant step adds at most one, so the count runs from zero to
        /// three and sets how many unlock lines appear.
        /// </summary>
        private List<StoryUnlocks> storyUnlocks = new List<StoryUnlocks>();
        /// <summary>
        /// The only button. It reads "Skip" at first and "Continue" once the scores are complete,
        /// and HandleInput routes every press through it.
        /// </summary>
        private MenuTextButton mainMenuButton;

        /// <summary>
        /// Set by the first press, or by the taunt stage when unlocks are pending. It fast-forwards
        /// the clock and silences the bonus and multiplier sounds.
        /// </summary>
        private bool skip;

        /// <summary>
        /// Set by a press made while skip is already set; it lets ShowScores enter the unlock
        /// branch.
        /// </summary>
        private bool skip2;

        /// <summary>
        /// Number of bonus ticks processed. The first tick only reveals the labels, each later tick
        /// converts part of the pool, and int.MaxValue marks the phase as finished.
        /// </summary>
        private int lifeBonusGiven;
        /// <summary>
        /// Extra seconds reserved for the bonus ticks, computed in SetupScoring; the multiplier,
        /// rank and taunt stages are pushed back by this amount.
        /// </summary>
        private float lifeBonusTime;

        /// <summary>
        /// Lives (arcade) or hull percent (survival) still to be converted into points; the bonus
        /// ticks count it down to zero.
        /// </summary>
        private float lifeBonusAmount;
        /// <summary>
        /// Running total of bonus points added on this screen, shown in livesBonusLabel.
        /// </summary>
        private long bonusScore;

        /// <summary>
        /// Taken from the replay record in replays and from the current results otherwise; it is
        /// read again on later frames before grading.
        /// </summary>
        private float averageMultiplier;

        /// <summary>
        /// Fetched in Initialize; Update passes it the current score every frame.
        /// </summary>
        private IMedalManagerService medals;

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameClearedGui(SpriteBatch spriteBatch, ContentManager content)
            : base(spriteBatch, content, true)
        {
        }

        /// <summary>
        /// Handle input.
        /// </summary>
        public override void HandleInput(IInputService input, int userIndex)
        {
            // The base class is given -1 in place of the user index, while the button below is
            // given the real one.
            base.HandleInput(input, -1);

            // A press does one of three things, depending on progress: leave the screen,
            // fast-forward the sequence, or open the unlock lines.
            if (this.mainMenuButton.HandleInput(input, userIndex))
            {
                if (this.scoresShown)
                {
                    // Everything has been shown, so this press leaves the screen.
                    this.GoBack();
                }
                else if (!this.skip)
                {
                    this.skip = true;
                    // Jumping the clock to 1e8 seconds makes every timed stage due at once.
                    // ShowScores still runs at most one stage per frame, so the remaining stages,
                    // and the remaining bonus ticks, follow on consecutive frames.
                    this.totalAfterClearTime = 100000000;
                }
                else
                {
                    // A further press while the sequence is still pending; the unlock branch takes
                    // over on the next frame.
                    this.skip2 = true;
                }
            }
        }

        /// <summary>
        /// Advances the reveal sequence while it is pending, then runs the medal checks and the
        /// base update.
        /// </summary>
        public override void Update(ZGameTime zTime)
        {
            if (!this.scoresShown)
            {
                this.ShowScores(zTime);
            }

            // These checks sit outside the guard above, so they run every frame, also after
            // scoresShown is set.
            this.medals.ScoreCheck(GameData.GetData.Score);
            this.medals.ConvertCheck();

            base.Update(zTime);
        }

        /// <summary>
        /// Runs one step of the reveal sequence per call. In story mode the first call only grants
        /// unlocks. After that, the unlock branch runs once skip2 is set; otherwise the timed chain
        /// runs, where the else-if order lets at most one stage fire per frame.
        /// </summary>
        private void ShowScores(ZGameTime zTime)
        {
            // Accumulates the elapsed frame time that every stage threshold below is measured
            // against.
            this.totalAfterClearTime += (float)zTime.F;
            // The title shows at once; the other labels wait for their stage.
            this.gameCleared.Visible = true;
            // Grants run on the first story-mode call, before any score is shown. Each flag is
            // OR'd into the saved game state and listed only if it was missing, so a repeat clear
            // lists nothing already owned.
            if (GameData.GetData.GameMode == GameModeEnum.StoryMode && !this.unlocksAdded)
            {
                if ((ResultManager.GetData.StateOfGame.Unlocks & Story.StoryUnlocks.MultiRocket) != Story.StoryUnlocks.MultiRocket)
                {
                    ResultManager.GetData.StateOfGame.Unlocks = ResultManager.GetData.StateOfGame.Unlocks | Story.StoryUnlocks.MultiRocket;
                    this.storyUnlocks.Add(Story.StoryUnlocks.MultiRocket);
                }
                // Difficulty 2 or more also grants the secondary weapons; a normal clear can
                // therefore give at most two unlocks, and a hard or higher clear up to three.
                if (GameData.GetData.Results.OverallDifficulty >= 2 && (ResultManager.GetData.StateOfGame.Unlocks & Story.StoryUnlocks.AllSecondaryWeapons) != Story.StoryUnlocks.AllSecondaryWeapons)
                {
                    ResultManager.GetData.StateOfGame.Unlocks = ResultManager.GetData.StateOfGame.Unlocks | Story.StoryUnlocks.AllSecondaryWeapons;
                    this.storyUnlocks.Add(Story.StoryUnlocks.AllSecondaryWeapons);
                }

                // From difficulty 3, the weapon set of player character 1, 2 or 3 is granted; any
                // other character value adds nothing.
                if (GameData.GetData.Results.OverallDifficulty >= 3)
                {
                    if (GameData.GetData.PlayerCharacter == 1 && (ResultManager.GetData.StateOfGame.Unlocks & Story.StoryUnlocks.AllWeaponsKen) != Story.StoryUnlocks.AllWeaponsKen)
                    {
                        ResultManager.GetData.StateOfGame.Unlocks = ResultManager.GetData.StateOfGame.Unlocks | Story.StoryUnlocks.AllWeaponsKen;
                        this.storyUnlocks.Add(Story.StoryUnlocks.AllWeaponsKen);
                    }
                    else if (GameData.GetData.PlayerCharacter == 2 && (ResultManager.GetData.StateOfGame.Unlocks & Story.StoryUnlocks.AllWeaponsJonas) != Story.StoryUnlocks.AllWeaponsJonas)
                    {
                        ResultManager.GetData.StateOfGame.Unlocks = ResultManager.GetData.StateOfGame.Unlocks | Story.StoryUnlocks.AllWeaponsJonas;
                        this.storyUnlocks.Add(Story.StoryUnlocks.AllWeaponsJonas);
                    }
                    else if (GameData.GetData.PlayerCharacter == 3 && (ResultManager.GetData.StateOfGame.Unlocks & Story.StoryUnlocks.AllWeaponsMona) != Story.StoryUnlocks.AllWeaponsMona)
                    {
                        ResultManager.GetData.StateOfGame.Unlocks = ResultManager.GetData.StateOfGame.Unlocks | Story.StoryUnlocks.AllWeaponsMona;
                        this.storyUnlocks.Add(Story.StoryUnlocks.AllWeaponsMona);
                    }

                }

                // The unlock sound is registered only when something was granted, because only the
                // unlock branch plays it.
                if (this.storyUnlocks.Count > 0)
                {
                    this.unlockSound = this.soundService.RegisterImportantSounds("medalsound");
                    this.newStoryUnlocks = true;
                }

                // Marks the grant as done, so later calls fall through to the branches below.
                this.unlocksAdded = true;
            }
            else if (this.newStoryUnlocks && this.skip2 && !GameData.GetData.IsReplay() && !this.unlocksFull)
            {
                // Unlock branch, never entered in replays. The score labels are hidden so the
                // unlock lines have the screen. Because this test comes before the timed chain, it
                // takes over on the next frame whatever stage that chain had reached.
                this.scoreLabel.Visible = false;
                this.livesRemainingLabel.Visible = false;
                this.livesBonusLabel.Visible = false;
                this.multiplierLabel.Visible = false;
                this.rankLabel.Visible = false;
                this.tauntLabel.Visible = false;

                // The first line appears on the first frame of this branch.
                if (!this.unlock1visible)
                {
                    StoryUnlocks currentUnlock = this.storyUnlocks[0];
                    switch (currentUnlock)
                    {
                        case Story.StoryUnlocks.MultiRocket:
                            this.unlockLabel.Text = "Multirockets unlocked";
                            break;
                        case Story.StoryUnlocks.AllSecondaryWeapons:
                            this.unlockLabel.Text = "All secondary weapons unlocked";
                            break;
                        case Story.StoryUnlocks.AllWeaponsKen:
                            this.unlockLabel.Text = "All weapons unlocked (Ken)";
                            break;
                        case Story.StoryUnlocks.AllWeaponsJonas:
                            this.unlockLabel.Text = "All weapons unlocked (Jonas)";
                            break;
                        case Story.StoryUnlocks.AllWeaponsMona:
                            this.unlockLabel.Text = "All weapons unlocked (Mona)";
                            break;
                        case Story.StoryUnlocks.AllSecondaryWeapons | Story.StoryUnlocks.MultiRocket:
                            break;
                    }

                    this.unlock1visible = true;
                    this.soundService.PlayImportantSound(this.unlockSound, 0.5f);

                    // With a single unlock the screen is finished at once: the button reads
                    // "Continue" and the next press leaves.
                    if (this.storyUnlocks.Count == 1)
                    {
                        this.unlocksFull = true;
                        this.mainMenuButton.Text = "Continue";
                        this.scoresShown = true;
                    }
                }

                // The second and third lines wait for 8.45 s and 9.75 s on the clock. When
                // lifeBonusTime is zero the taunt stage comes at 5.85 s, so these waits space the
                // lines out; after a skip the clock already reads 1e8, and the lines follow on
                // consecutive frames.
                if (this.storyUnlocks.Count > 1 && this.totalAfterClearTime > 8.45f && !this.unlock2visible)
                {
                    StoryUnlocks currentUnlock = this.storyUnlocks[1];
                    switch (currentUnlock)
                    {
                        case Story.StoryUnlocks.AllSecondaryWeapons:
                            this.unlockLabel2.Text = "All secondary weapons unlocked";
                            break;
                        case Story.StoryUnlocks.AllWeaponsKen:
                            this.unlockLabel2.Text = "All weapons unlocked (Ken)";
                            break;
                        case Story.StoryUnlocks.AllWeaponsJonas:
                            this.unlockLabel2.Text = "All weapons unlocked (Jonas)";
                            break;
                        case Story.StoryUnlocks.AllWeaponsMona:
                            this.unlockLabel2.Text = "All weapons unlocked (Mona)";
                            break;
                        case Story.StoryUnlocks.AllSecondaryWeapons | Story.StoryUnlocks.MultiRocket:
                            break;
                    }

                    this.unlock2visible = true;
                    this.soundService.PlayImportantSound(this.unlockSound, 0.5f);

                    if (this.storyUnlocks.Count == 2)
                    {
                        this.unlocksFull = true;
                        this.mainMenuButton.Text = "Continue";
                        this.scoresShown = true;
                    }
                }

                if (this.storyUnlocks.Count > 2 && this.totalAfterClearTime > 9.75f && !this.unlock3visible)
                {
                    StoryUnlocks currentUnlock = this.storyUnlocks[2];

                    // Only a character weapon set can be the third entry, because those are
                    // granted last.
                    switch (currentUnlock)
                    {
                        case Story.StoryUnlocks.AllWeaponsKen:
                            this.unlockLabel3.Text = "All weapons unlocked (Ken)";
                            break;
                        case Story.StoryUnlocks.AllWeaponsJonas:
                            this.unlockLabel3.Text = "All weapons unlocked (Jonas)";
                            break;
                        case Story.StoryUnlocks.AllWeaponsMona:
                            this.unlockLabel3.Text = "All weapons unlocked (Mona)";
                            break;
                    }

                    this.unlock3visible = true;
                    this.soundService.PlayImportantSound(this.unlockSound, 0.5f);
                    // Three is the most unlocks that can be granted, so the third line always
                    // finishes the screen.
                    this.unlocksFull = true;
                    this.mainMenuButton.Text = "Continue";
                    this.scoresShown = true;

                }
            }
            else
            {
                // Timed chain. Each stage waits for its time and its own flag. Without bonus time,
                // the stages fall at 0.65 s (score label), 1.3 s (score value), 1.95 s (bonus
                // phase and multiplier label), 2.6 s (multiplier value), 3.25 s (rank label), 4.55
                // s (rank value) and 5.85 s (taunt).
                if (this.totalAfterClearTime > interval && !this.scoreLabel.Visible)
                {
                    this.scoreLabel.Visible = true;
                    this.soundService.PlaySound(this.sounds[0], 0.75f, 0.5f);
                }
                else if (this.totalAfterClearTime > interval * 2 && !this.scoreLabelFull)
                {
                    // The value is appended to the "Score :  " prefix once; the scoreLabelFull
                    // flag stops a second append.
                    this.scoreLabel.Text += ZLib.IntToText(GameData.GetData.Score);
                    this.soundService.PlaySound(this.sounds[0], 0.75f, 0.5f);
                    this.scoreLabelFull = true;
                }
                else if (this.totalAfterClearTime > interval * 3 + (this.lifeBonusGiven * quickInterval))
                {
                    // Ticks fall at 1.95 s plus 0.5 s per tick already given. With three arcade
                    // lives, tick 1 at 1.95 s reveals the labels, and ticks 2 to 4 at 2.45, 2.95
                    // and 3.45 s each convert one life, the last leaving zero. int.MaxValue pushes
                    // the next due time to about 1.07e9 s, beyond the 1e8 skip value, so this
                    // branch never runs again.
                    this.lifeBonusGiven++;

                    if (this.lifeBonusGiven == 1)
                    {
                        // The first tick only reveals the labels and grades the starting pool by
                        // font.
                        if (GameData.GetData.IsArcade())
                        {
                            this.livesRemainingLabel.Visible = true;
                            this.livesBonusLabel.Visible = true;
                            this.livesRemainingLabel.Text = "Remaining shields: " + this.lifeBonusAmount + "";

                            // In coop the combined pool is halved, and the cast drops any
                            // fraction, before it is compared with the thresholds.
                            int amount = (int)(GameData.GetData.Coop ? this.lifeBonusAmount / 2 : this.lifeBonusAmount);

                            // Thresholds are tested from the highest down, so the best tier
                            // reached wins.
                            if (amount >= this.livesCounts[3])
                            {
                                this.livesRemainingLabel.SpriteFont = this.platinumScoreFont;
                            }
                            else if (amount >= this.livesCounts[2])
                            {
                                this.livesRemainingLabel.SpriteFont = this.goldScoreFont;
                            }
                            else if (amount >= this.livesCounts[1])
                            {
                                this.livesRemainingLabel.SpriteFont = this.commonScoreFont;
                            }
                            else if (amount >= this.livesCounts[0])
                            {
                                this.livesRemainingLabel.SpriteFont = this.bronzeScoreFont;
                            }
                        }
                        else if (GameData.GetData.IfSurvivalShips())
                        {
                            // Survival shows the starting hull percentage, graded the same way
                            // against repairPercentages.
                            this.livesRemainingLabel.Visible = true;
                            this.livesBonusLabel.Visible = true;
                            this.livesRemainingLabel.Text = "Remaining Hull: " + this.lifeBonusAmount + "%";

                            int amount = (int)(GameData.GetData.Coop ? this.lifeBonusAmount / 2 : this.lifeBonusAmount); 
                            
                            if (amount >= this.repairPercentages[4])
                            {
                                this.livesRemainingLabel.SpriteFont = this.platinumScoreFont;
                            }
                            else if (amount >= this.repairPercentages[3])
                            {
                                this.livesRemainingLabel.SpriteFont = this.goldScoreFont;
                            }
                            else if (amount >= this.repairPercentages[2])
                            {
                                this.livesRemainingLabel.SpriteFont = this.commonScoreFont;
                            }
                            else if (amount >= this.repairPercentages[1])
                            {
                                this.livesRemainingLabel.SpriteFont = this.bronzeScoreFont;
                            }
                            else if (amount >= this.repairPercentages[0])
                            {
                                this.livesRemainingLabel.SpriteFont = this.copperScoreFont;
                            }

                        }
                        else
                        {
                            // Modes with neither a lives nor a hull bonus end the phase on this
                            // first tick, so the later stages keep their base times.
                            this.lifeBonusGiven = int.MaxValue;
                        }
                    }
                    else
                    {
                        if (GameData.GetData.IsArcade())
                        {
                            // Each arcade tick converts exactly one life.
                            this.lifeBonusAmount--;

                            // The bonus is looked up with the running ArcadeLifeBonusCount, which
                            // is then advanced, so successive lives use successive counts.
                            long addition = DataModifier.GetArcadeEndLifeBonus(GameData.GetData.ArcadeLifeBonusCount);
                            GameData.GetData.ArcadeLifeBonusCount += 1;
                            // The addition goes to the global score, to the on-screen bonus total
                            // and to the last entry of the per-level score lists.
                            GameData.GetData.Score = GameData.GetData.Score + addition;
                            this.bonusScore += addition;
                            GameData.GetData.Results.LevelScore[GameData.GetData.Results.LevelScore.Count - 1] = GameData.GetData.Results.LevelScore[GameData.GetData.Results.LevelScore.Count - 1] + addition;
                            GameData.GetData.Results.LevelRepairScore[GameData.GetData.Results.LevelScore.Count - 1] = GameData.GetData.Results.LevelRepairScore[GameData.GetData.Results.LevelScore.Count - 1] + addition;
                            this.livesRemainingLabel.Text = "Remaining lives: " + this.lifeBonusAmount;
                            this.livesBonusLabel.Text = " +" + ZLib.IntToText(this.bonusScore);

                            // Bonus tick sounds are silenced once skip is set, since the ticks
                            // then fire on every frame.
                            if (!this.skip)
                            {
                                this.soundService.PlaySound(this.sounds[4], 1.0f);
                            }
                        }
                        else if (GameData.GetData.IfSurvivalShips())
                        {
                            this.livesRemainingLabel.Visible = true;
                            this.livesBonusLabel.Visible = true;

                            // Each survival tick converts 10 hull points, or 20 in coop, and a
                            // final partial step is clipped; for example 25 hull solo converts 10,
                            // 10, then 5, leaving 0.
                            float hullAmount = 0;

                            if (GameData.GetData.Coop)
                            {
                                hullAmount = 20;
                                this.lifeBonusAmount -= 20;

                                if (this.lifeBonusAmount < 0)
                                {
                                    hullAmount += this.lifeBonusAmount;
                                    this.lifeBonusAmount = 0;
                                }
                            }
                            else
                            {
                                hullAmount = 10;
                                this.lifeBonusAmount -= 10;

                                if (this.lifeBonusAmount < 0)
                                {
                                    hullAmount += this.lifeBonusAmount;
                                    this.lifeBonusAmount = 0;
                                }
                            }

                            // Points are RepairBonusMultiplier times the converted hull times
                            // ShipIndex[0]; the cast to long drops any fraction.
                            long addition = (long)(DataModifier.RepairBonusMultiplier * hullAmount * GameData.GetData.ShipIndex[0]);

                            GameData.GetData.AddRepairBonus(hullAmount);
                            GameData.GetData.Score = GameData.GetData.Score + addition;
                            this.bonusScore += addition;
                            GameData.GetData.Results.LevelScore[GameData.GetData.Results.LevelScore.Count - 1] = GameData.GetData.Results.LevelScore[GameData.GetData.Results.LevelScore.Count - 1] + addition;
                            GameData.GetData.Results.LevelRepairScore[GameData.GetData.Results.LevelScore.Count - 1] = GameData.GetData.Results.LevelRepairScore[GameData.GetData.Results.LevelScore.Count - 1] + addition;
                            this.livesRemainingLabel.Text = "Remaining Hull: " + this.lifeBonusAmount + "%";
                            this.livesBonusLabel.Text = " +" + ZLib.IntToText(this.bonusScore);

                            if (!this.skip)
                            {
                                this.soundService.PlaySound(this.sounds[4], 1.0f);
                            }

                        }

                        // The score line is rebuilt on every tick so it shows the score including
                        // the bonus so far.
                        this.scoreLabel.Text = "Score :  " + ZLib.IntToText(GameData.GetData.Score);

                        // An empty pool ends the phase through the same int.MaxValue sentinel as
                        // above.
                        if (this.lifeBonusAmount <= 0)
                        {
                            this.lifeBonusGiven = int.MaxValue;
                        }
                    }
                }
                else
                {
                    // These stages run on any frame where no bonus tick is due, including frames
                    // between ticks. The multiplier is reread and passed to EndMultiplier on each
                    // such frame, not only once.
                    if (GameData.GetData.IsReplay())
                    {
                        this.averageMultiplier = Raldevel.Result.ReplayRecord.CurrentReplay.Score.AverageMultiplier;
                    }
                    else
                    {
                        this.averageMultiplier = GameData.GetData.Results.AverageMultiplier;
                    }

                    this.medals.EndMultiplier(this.averageMultiplier);

                    // The multiplier label appears once the bonus time has passed. Its font is
                    // chosen by testing the DataModifier tiers from platinum down; the first one
                    // that passes wins, and stone is the fallback.
                    if (this.totalAfterClearTime > interval * 3 + this.lifeBonusTime && !this.multiplierLabel.Visible)
                    {
                        bool arcade = GameData.GetData.IsArcade();

                        if (DataModifier.PlatinumEnd(this.averageMultiplier, arcade, 19))
                        {
                            this.multiplierLabel.SpriteFont = this.platinumScoreFont;
                        }
                        else if (DataModifier.GoldEnd(this.averageMultiplier, arcade, 19))
                        {
                            this.multiplierLabel.SpriteFont = this.goldScoreFont;
                        }
                        else if (DataModifier.BlueEnd(this.averageMultiplier, arcade, 19))
                        {
                            this.multiplierLabel.SpriteFont = this.commonScoreFont;
                        }
                        else if (DataModifier.BronzeEnd(this.averageMultiplier, arcade, 19))
                        {
                            this.multiplierLabel.SpriteFont = this.bronzeScoreFont;
                        }
                        else if (DataModifier.CopperEnd(this.averageMultiplier, arcade, 19))
                        {
                            this.multiplierLabel.SpriteFont = this.copperScoreFont;
                        }
                        else
                        {
                            this.multiplierLabel.SpriteFont = this.stoneScoreFont;
                        }

                        if (!this.skip)
                        {
                            this.soundService.PlaySound(this.sounds[0], 0.75f, 0.5f);
                        }
                        
                        this.multiplierLabel.Visible = true;
                    }
                    else if (this.totalAfterClearTime > interval * 4 + this.lifeBonusTime && !this.multiplierLabelFull)
                    {
                        // The value is appended once, and the tier sound is chosen by the same
                        // order of tests as the font above.
                        bool arcade = GameData.GetData.IsArcade();
                        
                        this.multiplierLabel.Text += ZLib.FloatToText(this.averageMultiplier);

                        if (!this.skip)
                        {
                            if (DataModifier.PlatinumEnd(this.averageMultiplier, arcade, 19))
                            {
                                this.soundService.PlaySound(this.sounds[5], 1.0f);
                            }
                            else if (DataModifier.GoldEnd(this.averageMultiplier, arcade, 19))
                            {
                                this.soundService.PlaySound(this.sounds[4], 1.0f);
                            }
                            else if (DataModifier.BlueEnd(this.averageMultiplier, arcade, 19))
                            {
                                this.soundService.PlaySound(this.sounds[0], 1.0f);
                            }
                            else if (DataModifier.BronzeEnd(this.averageMultiplier, arcade, 19))
                            {
                                this.soundService.PlaySound(this.sounds[3], 1.0f);
                            }
                            else if (DataModifier.CopperEnd(this.averageMultiplier, arcade, 19))
                            {
                                this.soundService.PlaySound(this.sounds[2], 1.0f);
                            }
                            else
                            {
                                this.soundService.PlaySound(this.sounds[1], 1.0f);
                            }
                        }

                        this.multiplierLabelFull = true;
                    }
                    else if (this.totalAfterClearTime > interval * 5 + this.lifeBonusTime && !this.rankLabel.Visible && !GameData.GetData.IsReplay())
                    {
                        // The rank stage is skipped entirely in replays, so CheckResults never
                        // stores a replay. Here it runs once, because the rank label's own
                        // visibility flag blocks this stage afterwards.
                        if (!GameData.GetData.IsReplay())
                        {
                            this.CheckResults();
                        }

                        // Rank 1 gets the gold font and rank 0 the bronze font; any other value,
                        // including -1, gets the common font.
                        if (this.rank == 1)
                        {
                            this.rankLabel.SpriteFont = this.goldScoreFont;
                        }
                        else if (this.rank == 0)
                        {
                            this.rankLabel.SpriteFont = this.bronzeScoreFont;
                        }
                        else
                        {
                            this.rankLabel.SpriteFont = this.commonScoreFont;
                        }
                        this.soundService.PlaySound(this.sounds[0], 0.75f, 0.5f);
                        this.rankLabel.Visible = true;
                    }
                    else if (this.totalAfterClearTime > interval * 7 + this.lifeBonusTime && !this.rankLabelFull)
                    {
                        // In replays this stage only sets the flag, and the rank label stays
                        // hidden.
                        this.rankLabelFull = true;

                        if (!GameData.GetData.IsReplay())
                        {
                            if (this.rank == 1)
                            {
                                this.rankLabel.Text += this.rank.ToString();
                                this.soundService.PlaySound(this.sounds[4], 1.0f);
                            }
                            else if (this.rank > 1)
                            {
                                this.rankLabel.Text += this.rank.ToString();
                                this.soundService.PlaySound(this.sounds[0], 1.0f);
                            }
                            else
                            {
                                // Reached for rank -1, when CheckResults found no matching entry.
                                this.rankLabel.Text += "Unranked";
                                this.soundService.PlaySound(this.sounds[3], 1.0f);
                            }

                        }
                    }
                    else if (this.totalAfterClearTime > interval * 9 + this.lifeBonusTime && !this.tauntLabel.Visible)
                    {
                        // Last timed stage: the message appears and the button now reads
                        // "Continue".
                        this.mainMenuButton.Text = "Continue";

                        this.tauntLabel.Visible = true;

                        // With unlocks pending outside replays, scoresShown stays false and skip
                        // is set. The next press therefore sets skip2 and brings up the unlock
                        // lines instead of leaving.
                        if (!this.newStoryUnlocks || GameData.GetData.IsReplay())
                        {
                            this.scoresShown = true;
                        }
                        else
                        {
                            this.skip = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finalises the current result, stores it with ResultManager and derives the rank from the
        /// filtered score list. Each call increments Restarts and adds another score entry, so it
        /// must run only once per clear.
        /// </summary>
        private void CheckResults()
        {
            ScoreResult full = GameData.GetData.Results;
            // These updates are made on the live Results object before it is stored.
            full.Restarts++;
            full.GameEnded();
            full.ShipIndex = GameData.GetData.ShipIndex[1];
            full.Ship2Index = GameData.GetData.ShipIndex[2];
            ResultManager.GetData.AddScore(full);

            // The list is filtered by the coop flag and this game's mode; the other arguments are
            // passed as -1.
            List<ScoreResult> list = ResultManager.GetData.GetFilteredScores(
                GameData.GetData.Coop, -1, full.GameMode, -1);

            // The loop keeps the last index whose GameIndex matches this game; a match at index 0
            // gives rank 1, and no match leaves rank at -1.
            for (int ii = 0; ii < list.Count; ii++)
            {
                if (list[ii].GameIndex == full.GameIndex)
                {
                    this.rank = ii + 1;
                }
            }
        }

        /// <summary>
        /// Picks the closing message by mode and difficulty. Replays use the recorded Difficulty,
        /// and other games use OverallDifficulty truncated to an integer.
        /// </summary>
        private void HandleDifficulties()
        {
            int difficulty;
            if (GameData.GetData.IsReplay())
            {
                difficulty = GameData.GetData.Difficulty;
            }
            else
            {
                difficulty = (int)GameData.GetData.Results.OverallDifficulty;
            }
            // Only difficulties 1 to 4 in arcade, survival or story mode set a message; any other
            // case leaves the label text unchanged.
            if (GameData.GetData.IsArcade())
            {
                switch(difficulty)
                {
                    case 1:
                        this.tauntLabel.Text = "Simple and easy. Normal difficulty might be more suited for you.";
                        break;
                    case 2:
                        this.tauntLabel.Text = "Normal is normal. Hard difficulty is where it's at ace. Can you do it?";
                        break;
                    case 3:
                        this.tauntLabel.Text = "Well that was hard. Now the ultimate challenge awaits. Can you do it with insane difficulty?";
                        break;
                    case 4:
                        this.tauntLabel.Text = "We thought it was impossible to do. Thank you for proving us wrong, master of arcade mode.";
                        break;
                }
            }
            else if (GameData.GetData.IfSurvivalShips())
            {
                switch (difficulty)
                {
                    case 1:
                        this.tauntLabel.Text = "Nice job surviving the easy challenge. Now let's see if you can do it with normal difficulty.";
                        break;
                    case 2:
                        this.tauntLabel.Text = "Well that was. . . normal. Can you survive the hard difficulty?";
                        break;
                    case 3:
                        this.tauntLabel.Text = "You truly are hard to kill. Now let's see if you are insane too. The insane difficulty awaits.";
                        break;
                    case 4:
                        this.tauntLabel.Text = "Insane survival skills. We bow down in front of you, master of survival.";
                        break;
                }
            }
            else if (GameData.GetData.GameMode == GameModeEnum.StoryMode)
            {
                switch (difficulty)
                {
                    case 1:
                        this.tauntLabel.Text = "The easy part is over! Maybe you should try normal difficulty next.";
                        break;
                    case 2:
                        this.tauntLabel.Text = "Congratulations! You are officially normal. Now try it with hard difficulty.";
                        break;
                    case 3:
                        this.tauntLabel.Text = "That wasn't so hard was it? Go for insane difficulty next if you feel insane enough.";
                        break;
                    case 4:
                        this.tauntLabel.Text = "You truly are insane. The master of story mode. Well done!";
                        break;
                }
            }

            // Wrapping is applied to whatever text the label holds after the choice above.
            this.tauntLabel.Text = ZLib.WrapText(this.tauntLabel.Text, 50, 2);
        }

        #region Setup Methods
        /// <summary>
        /// Initialize.
        /// </summary>
        public override void Initialize()
        {
            // The base setup runs first, before any element is added.
            base.Initialize();

            //############ RESULTS #############

            ScoreResult full = GameData.GetData.Results;
            // Results is written back after the change, so the AllClear flag reaches GameData even
            // if ScoreResult is a value type.
            full.AllClear = true;
            GameData.GetData.Results = full;
            this.medals = (IMedalManagerService)Z.Services.GetService(typeof(IMedalManagerService));
            IGraphicsContainerService graphicsContainerService = (IGraphicsContainerService)Z.Services.GetService(typeof(IGraphicsContainerService));
            // The UI area supplies the size of the screen rectangle; its origin is reset further
            // down.
            this.screenArea = graphicsContainerService.UIArea.Bounds;

            this.soundService = (ISoundService)Z.Services.GetService(typeof(ISoundService));
            // Sounds are registered before SetupScoring, and SetupScoring must run before the
            // lives labels are built, because their first text uses the bonus pool it computes.
            this.sounds = this.soundService.RegisterSounds(this.soundsStrings);
            this.SetupScoring();

            this.commonScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenuscore");
            this.goldScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscoregold");
            this.stoneScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscorestone");
            this.platinumScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscoreplatinum");
            this.bronzeScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscorebronze");
            this.copperScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscorecopper");

            // The origin is reset before any element is built, so all labels and the button are
            // placed in a rectangle at 0,0 with the UI area's size.
            this.screenArea.X = 0;
            this.screenArea.Y = 0;

            this.comboTextureList = new List<int>();
            this.comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/leftactionnormal", TextureType.Sprite));
            this.comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/leftactionselected", TextureType.Sprite));
            this.comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/leftactionpressed", TextureType.Sprite));
            this.comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/rightactionnormal", TextureType.Sprite));
            this.comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/rightactionselected", TextureType.Sprite));
            this.comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/rightactionpressed", TextureType.Sprite));

            this.buttonNormal = StupidTextureLinker.LoadTexture("buttons/emptytexture", TextureType.Sprite);
            this.buttonSelected = StupidTextureLinker.LoadTexture("buttons/menubuttonselected", TextureType.Sprite);
            this.buttonPressed = StupidTextureLinker.LoadTexture("buttons/menubuttonpressed", TextureType.Sprite);
            this.buttonFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenufont");
            this.buttonActiveFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenuscore");

            this.AddElement(new ZCursor(this.screenArea, StupidTextureLinker.LoadTexture("cursor", TextureType.Sprite), 0.5f));
            // The button spans from (0.27, 0.87) to (0.67, 0.928) in the same coordinates as the
            // labels and starts out as "Skip".
            this.mainMenuButton = new MenuTextButton(this.screenArea, new Vector2(0.27f, .870f), new Vector2(0.67f, .928f), this.buttonNormal, this.buttonSelected, this.buttonPressed, this.buttonFont, this.buttonActiveFont, "Skip");
            this.mainMenuButton.Alignment = Alignment.FullFill;
            // Row n of the score column runs from 0.22 + 0.07n to 0.275 + 0.07n; for example the
            // score label (n = 1) spans 0.29 to 0.345.
            float extraHeight = .07f;
            float origYheight = .22f;
            float origYHeight2 = .275f;
            float origXwidth = 0.3f;
            this.gameCleared = new ZLabel(this.screenArea, this.commonScoreFont);
            this.gameCleared.PosTopLeft = new Vector2(0.5f, 0.065f);
            this.gameCleared.PosBotRight = new Vector2(0.5f, 0.15f);
            this.gameCleared.Alignment = Alignment.VerticalFillHCenter;
            this.gameCleared.Visible = false;

            string diff = "";
            int difficulty;
            // The difficulty source matches HandleDifficulties: the recorded value in replays, the
            // overall result otherwise.
            if (GameData.GetData.IsReplay())
            {
                difficulty = GameData.GetData.Difficulty;
            }
            else
            {
                difficulty = (int)GameData.GetData.Results.OverallDifficulty;
            }

            // A difficulty of 1 or less reads easy, 2 normal, 3 hard, and 4 or more insane.
            if (difficulty < 2)
            {
                diff = "easy";
            }
            else if (difficulty < 3)
            {
                diff = "normal";
            }
            else if (difficulty < 4)
            {
                diff = "hard";
            }
            else
            {
                diff = "insane";
            }

            // Only arcade, survival and story mode set a title; in any other mode no title text is
            // set here.
            if(GameData.GetData.IsArcade())
            {
                this.gameCleared.Text = "Arcade mode (" + diff + ") cleared!";
            }
            else if (GameData.GetData.IfSurvivalShips())
            {
                this.gameCleared.Text = "Survival mode (" + diff + ") cleared!";
            }
            else if (GameData.GetData.GameMode == GameModeEnum.StoryMode)
            {
                this.gameCleared.Text = "Story mode (" + diff + ") cleared!";
            }

            // Unlock lines start at 0.465, 0.565 and 0.665 and are each 0.07 tall; all are added
            // as elements but stay empty until ShowScores fills them.
            this.unlockLabel = new ZLabel(this.screenArea, this.goldScoreFont);
            this.unlockLabel.PosTopLeft = new Vector2(0.5f, 0.465f);
            this.unlockLabel.PosBotRight = new Vector2(0.5f, 0.535f);
            this.unlockLabel.Alignment = Alignment.VerticalFillHCenter;
            this.unlockLabel2 = new ZLabel(this.screenArea, this.goldScoreFont);
            this.unlockLabel2.PosTopLeft = new Vector2(0.5f, 0.565f);
            this.unlockLabel2.PosBotRight = new Vector2(0.5f, 0.635f);
            this.unlockLabel2.Alignment = Alignment.VerticalFillHCenter;
            this.unlockLabel3 = new ZLabel(this.screenArea, this.goldScoreFont);
            this.unlockLabel3.PosTopLeft = new Vector2(0.5f, 0.665f);
            this.unlockLabel3.PosBotRight = new Vector2(0.5f, 0.735f);
            this.unlockLabel3.Alignment = Alignment.VerticalFillHCenter;

            this.scoreLabel = new ZLabel(this.screenArea, this.commonScoreFont);
            this.scoreLabel.PosTopLeft = new Vector2(origXwidth, origYheight + extraHeight);
            this.scoreLabel.PosBotRight = new Vector2(0.5f, origYHeight2 + extraHeight);
            this.scoreLabel.Alignment = Alignment.Left | Alignment.VerticalFill;
            this.scoreLabel.Visible = false;
            this.scoreLabel.Text = "Score :  ";

            this.livesRemainingLabel = new ZLabel(this.screenArea, this.commonScoreFont);
            this.livesRemainingLabel.PosTopLeft = new Vector2(origXwidth, origYheight + extraHeight * 2);
            this.livesRemainingLabel.PosBotRight = new Vector2(0.5f, origYHeight2 + extraHeight * 2);
            this.livesRemainingLabel.Alignment = Alignment.Left | Alignment.VerticalFill;
            this.livesRemainingLabel.Visible = false;
            this.livesRemainingLabel.Text = "";

            this.livesBonusLabel = new ZLabel(this.screenArea, this.commonScoreFont);
            // The bonus line sits 0.1 to the right at row 2.8, just below the lives line.
            this.livesBonusLabel.PosTopLeft = new Vector2(origXwidth + 0.1f, origYheight + extraHeight * 2.8f);
            this.livesBonusLabel.PosBotRight = new Vector2(0.5f, origYHeight2 + extraHeight * 2.8f);
            this.livesBonusLabel.Alignment = Alignment.Left | Alignment.VerticalFill;
            this.livesBonusLabel.Visible = false;
            this.livesBonusLabel.Text = "";

            // When the lives and bonus lines are used, the rows below shift down by two.
            int extraLabels = 0;

            // The lives and bonus labels are added as elements only in arcade and survival mode.
            if (GameData.GetData.IsArcade())
            {
                extraLabels = 2;
                this.AddElement(this.livesRemainingLabel);
                this.AddElement(this.livesBonusLabel);
                // The first text uses the pool that SetupScoring has already computed.
                this.livesRemainingLabel.Text = "Remaining lives : " + this.lifeBonusAmount;
            }
            else if (GameData.GetData.IfSurvivalShips())
            {
                extraLabels = 2;
                this.AddElement(this.livesRemainingLabel);
                this.AddElement(this.livesBonusLabel);
                this.livesRemainingLabel.Text = "Remaining Hull : " + this.lifeBonusAmount + "%";
            }

            this.multiplierLabel = new ZLabel(this.screenArea, this.commonScoreFont);
            // The multiplier row is row 4 in arcade and survival (0.50 to 0.555) and row 2
            // otherwise (0.36 to 0.415).
            this.multiplierLabel.PosTopLeft = new Vector2(origXwidth, origYheight + (extraHeight * (2 + extraLabels)));
            this.multiplierLabel.PosBotRight = new Vector2(0.5f, origYHeight2 + (extraHeight * (2 + extraLabels)));
            this.multiplierLabel.Alignment = Alignment.Left | Alignment.VerticalFill;
            this.multiplierLabel.Visible = false;
            // Arcade shows a "Maximum Multiplier" caption, but the value appended later is the
            // same averageMultiplier field in every mode.
            this.multiplierLabel.Text = GameData.GetData.IsArcade() ? "Maximum Multiplier : " : "Multiplier average : ";
            this.rankLabel = new ZLabel(this.screenArea, this.commonScoreFont);
            this.rankLabel.PosTopLeft = new Vector2(origXwidth, origYheight + (extraHeight * (3 + extraLabels)));
            this.rankLabel.PosBotRight = new Vector2(0.5f, origYHeight2 + (extraHeight * (3 + extraLabels)));
            this.rankLabel.Alignment = Alignment.Left | Alignment.VerticalFill;
            this.rankLabel.Visible = false;
            this.rankLabel.Text = "Rank :  ";

            // The message row is row 5 plus the shift and spans nearly the full width, from 0.05
            // to 0.95.
            this.tauntLabel = new ZLabel(this.screenArea, this.goldScoreFont);
            this.tauntLabel.PosTopLeft = new Vector2(0.05f, origYheight + (extraHeight * (5 + extraLabels)));
            this.tauntLabel.PosBotRight = new Vector2(0.95f, origYHeight2 + (extraHeight * (5 + extraLabels)));
            this.tauntLabel.Alignment = Alignment.Left | Alignment.HorizontalFill;
            this.tauntLabel.Visible = false;

            // HandleDifficulties writes into tauntLabel, so it has to run after the label is
            // created.
            this.HandleDifficulties();
            // The lives labels were added above only in their modes; the rest are added in every
            // mode.
            this.AddElement(this.mainMenuButton);
            this.AddElement(this.gameCleared);
            this.AddElement(this.scoreLabel);
            this.AddElement(this.multiplierLabel);
            this.AddElement(this.rankLabel);
            this.AddElement(this.unlockLabel);
            this.AddElement(this.unlockLabel2);
            this.AddElement(this.unlockLabel3);
            this.AddElement(this.tauntLabel);
            
        }

        /// <summary>
        /// Computes the bonus pool and the time reserved for its ticks. Initialize calls it before
        /// the lives labels are built, and it leaves both values at zero in modes with no bonus.
        /// </summary>
        private void SetupScoring()
        {

            if (GameData.GetData.IsReplay())
            {
                this.averageMultiplier = Raldevel.Result.ReplayRecord.CurrentReplay.Score.AverageMultiplier;
            }
            else
            {
                this.averageMultiplier = GameData.GetData.Results.AverageMultiplier;
            }

            if (GameData.GetData.IsArcade())
            {
                // Arcade lives come from DataModifier using each ship's health minus one; in coop
                // the second ship's lives are added to the same pool.
                this.lifeBonusAmount = DataModifier.GetArcadeLives(GameData.GetData.ShipHealth[0] - 1);

                if (GameData.GetData.Coop)
                {
                    this.lifeBonusAmount += DataModifier.GetArcadeLives(GameData.GetData.ShipHealth[1] - 1);
                }

                // Reserves (lives + 2) x 0.5 s. For example 3 lives give 2.5 s, so the multiplier
                // label appears at 1.95 + 2.5 = 4.45 s, one second after the last life tick at
                // 3.45 s.
                this.lifeBonusTime = (this.lifeBonusAmount + 2) * 0.5f;
            }
            else if (GameData.GetData.IfSurvivalShips())
            {
                // In survival, the pool is the remaining hull percentage of the first ship, plus
                // the second ship's in coop.
                this.lifeBonusAmount = GameData.GetData.ShipHealth[0];

                if (GameData.GetData.Coop)
                {
                    this.lifeBonusAmount += GameData.GetData.ShipHealth[1];
                    // One half second per 20-point step in coop; for example 150 hull gives 150 /
                    // 20.0000001, rounded up to 8 steps, which is 4 s.
                    this.lifeBonusTime = (float)(Math.Ceiling(this.lifeBonusAmount / 20.0000001) * 0.5);
                }
                else
                {
                    // One half second per 10-point step solo; for example 100 hull gives 100 /
                    // 10.0000001, rounded up to 10 steps, which is 5 s.
                    this.lifeBonusTime = (float)(Math.Ceiling(this.lifeBonusAmount / 10.0000001) * 0.5);
                }

                // One more second on top of the steps, so 100 hull solo reserves 6 s in total.
                this.lifeBonusTime++;
            }
        }
        #endregion


        /// <summary>
        /// Leaving is signalled only through a static flag and MenuPosition; nothing here switches
        /// screens directly, and subclasses may override it.
        /// </summary>
        protected virtual void GoBack()
        {
            StupidLinker.FromGameCleared = true;
            this.MenuPosition = GameClearedPosition.GoMainMenu;
        }
    }
}
