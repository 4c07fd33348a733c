/*
 * Runs the "Medals and Stats" screen, where a category combo switches between two stats pages and
 * four pages of medal rows. Initialize builds every element once, in an order later steps depend
 * on: the stat labels are built before LoadStars, which reads them, and the star textures are
 * loaded before AddRequirementLables uses them. Selected reads the medal names and earned tiers
 * from the shared game state, and Update rebuilds the page whenever the combo value differs from
 * currentPage. Update also refreshes the requirement panel each frame from whichever medal row has
 * focus, and medal bits are packed four per medal in tier order bronze, blue, gold, platinum.
 */
namespace Raldevel.Gui.MainMenu
{

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using DordeRel.GUI;
    using System;
    using System.Collections;
using System.Collections.Generic;
    using Raldevel.Result;

    #region Medals Menu

    public class MedalsMenu : BaseMainMenuGui
    {
        private const int maxMedals = 7;
        private const int maxStats = 10;
        private const float comboBtnHeight = .8f;
        private const int statsPages = 2;
        /// <summary>
        /// One font handle per medal tier, indexed like the tiers (0 bronze to 3 platinum), used
        /// for the "Gained:" title of an earned tier.
        /// </summary>
        private readonly int[] gainedFonts = new int[4];

        #region Elements

        private CombinedButton cancelButton;
        /// <summary>
        /// Top-left and bottom-right corners, as screen fractions, of the area holding the medal
        /// rows, the star columns and the stats text.
        /// </summary>
        private readonly Vector2[] comboBorders = new Vector2[]
        {
            new Vector2(.02f, .225f),
            new Vector2(.48f, .625f)
        };
        /// <summary>
        /// Corners of the right-hand panel showing the four tier requirements of the focused medal.
        /// </summary>
        private readonly Vector2[] reqBorders = new Vector2[]
        {
            new Vector2(.66f, .2f),
            new Vector2(.99f, .8f)
        };

        /// <summary>
        /// Display names of all 25 medals, filled by FilterFiles and indexed by medal number, not
        /// by row.
        /// </summary>
        private string[] filteredReplays;
        private readonly List<MenuTextButton> medalButton = new List<MenuTextButton>();
        private MainMenuComboButton gategoryCombo;
        /// <summary>
        /// Indexed [tier, row]: four star columns for each of the seven medal rows.
        /// </summary>
        private readonly Background[,] stars = new Background[4, maxMedals];
        /// <summary>
        /// Index 0 is the empty star, and 1 to 4 are the bronze, blue, gold and platinum stars, so
        /// tier t uses starPics[t + 1].
        /// </summary>
        private readonly int[] starPics = new int[5];
        private readonly Background[] reqStars = new Background[4];
        private readonly ZLabel[] reqTitle = new ZLabel[4];
        private readonly ZLabel[] reqText = new ZLabel[4];
        /// <summary>
        /// Two columns of ten labels: indexes 0 to 9 form the left column and 10 to 19 the right
        /// column.
        /// </summary>
        private readonly ZLabel[] statLabels = new ZLabel[maxStats * 2];

        #endregion

        /// <summary>
        /// Mirrors the combo value that the current page was last built for. Medal pages are 2 to
        /// 5, and they index medalStartOnPage as currentPage - 2.
        /// </summary>
        private int currentPage = 0;
        /// <summary>
        /// 25 medals times 4 tiers, with bit medal * 4 + tier, for example the gold tier (2) of
        /// medal 9 is bit 38.
        /// </summary>
        readonly BitArray medalAchieved = new BitArray(100, false);
        /// <summary>
        /// First medal number on each medal page. With VisibleMedals of 7, 6, 6 and 6, the pages
        /// cover medals 0-6, 7-12, 13-18 and 19-24, which is all 25.
        /// </summary>
        readonly int[] medalStartOnPage = new int[]
        {
            0, 7, 13, 19
        };

        public MedalsMenu(SpriteBatch spriteBatch, ContentManager content, bool addToGraphics)
            : base(spriteBatch, content, addToGraphics)
        { }

        public override void HandleInput(DordeRel.Input.IInputService input, int userIndex)
        {
            base.HandleInput(input, userIndex);
            if (cancelButton.HandleInput(input, userIndex))
                GoBack();
            gategoryCombo.HandleInput(input, userIndex);

            for (int i = 0; i < medalButton.Count; i++)
            {
                MenuTextButton button = medalButton[i];
                if (button.HandleInput(input, userIndex))
                    Select(button);
            }
            // Left and right step through the categories only while the combo itself lacks focus.
            // The value wraps around at both ends, so left from 0 goes to MaxValue (5) and right
            // from 5 goes back to 0.
            if (!gategoryCombo.Selected)
            {
                if (input.IsMenuLeft(userIndex))
                    gategoryCombo.Value -= 1;
                else if (input.IsMenuRight(userIndex))
                    gategoryCombo.Value += 1;
                if (gategoryCombo.Value < 0)
                    gategoryCombo.Value = gategoryCombo.MaxValue;
                else if (gategoryCombo.Value > gategoryCombo.MaxValue)
                    gategoryCombo.Value = 0;
            }
        }

        /// <summary>
        /// Rebuilds the whole page for the current category: star visibility, combo text, row texts
        /// and enabled states, and the stats text on stats pages. It needs filteredReplays to be
        /// filled already, because medal pages read names from it.
        /// </summary>
        private void PageSelectButtonStatus()
        {
            UpdateStars();
            UpdateGategory();

            // Walks rows from last to first. A focused row that gets disabled hands focus to the
            // row above it, and if that row is also past the end, it is met next and hands focus
            // up again until an enabled row takes it. For example, leaving the 7-row page for a
            // 6-row page moves focus from row 6 to row 5.
            for (int i = medalButton.Count - 1; i > -1; i--)
            {
                if (VisibleMedals <= 0)
                {
                    medalButton[i].Text = "";
                    medalButton[i].Enabled = false;
                }
                else if (i > VisibleMedals - 1)
                {
                    medalButton[i].Enabled = false;
                    medalButton[i].Text = "";
                    if (medalButton[i].Selected)
                        Select(medalButton[i - 1]);
                }
                else
                {
                    medalButton[i].Enabled = true;
                    // Row i on a medal page shows medal i plus the page's first medal number, for
                    // example row 2 on page 3 (Story mode) shows medal 7 + 2 = 9.
                    medalButton[i].Text = filteredReplays[i +
                        medalStartOnPage[currentPage - 2]];
                }
            }

            // Stats pages have no medal rows to focus, so focus goes to the combo unless the Back
            // button already holds it.
            if (VisibleMedals <= 0)
            {
                UpdateStats();
                if (!cancelButton.Selected)
                    Select(gategoryCombo);
            }
        }

        /// <summary>
        /// Fills the two stats columns. It is only reached when VisibleMedals is 0, so value 1
        /// shows play times and the else branch serves the Overview page. Every label that a page
        /// does not use is set to "" so no text remains from the other page.
        /// </summary>
        private void UpdateStats()
        {
            if (gategoryCombo.Value == 1)
            {
                statLabels[0].Text = "Total: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.TimePlayed);
                statLabels[1].Text = "Coop: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.TimePlayedCoop);
                statLabels[2].Text = "Story: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.TimePlayedStory);
                statLabels[3].Text = "Survival: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.TimePlayedSurvival);
                statLabels[4].Text = "Arcade: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.TimePlayedArcade);
                statLabels[5].Text = "Practise: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.TimePlayedPractise);
                statLabels[6].Text = "";
                // The left column lists the totals per mode, and the right column lists per-ship
                // times: GetPlayedTimeShip with true for indexes 0-2 and false for indexes 0-8.
                statLabels[7].Text = "Ken: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.GetPlayedTimeShip(
                    true, 0));
                statLabels[8].Text = "Jonas: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.GetPlayedTimeShip(
                    true, 1));
                statLabels[9].Text = "Mona: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.GetPlayedTimeShip(
                    true, 2));
                statLabels[10].Text = "A-1: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.GetPlayedTimeShip(
                    false, 0));
                statLabels[11].Text = "B-1: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.GetPlayedTimeShip(
                    false, 1));
                statLabels[12].Text = "P-1: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.GetPlayedTimeShip(
                    false, 2));
                statLabels[13].Text = "A-2: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.GetPlayedTimeShip(
                    false, 3));
                statLabels[14].Text = "B-2: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.GetPlayedTimeShip(
                    false, 4));
                statLabels[15].Text = "P-2: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.GetPlayedTimeShip(
                    false, 5));
                statLabels[16].Text = "A-3: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.GetPlayedTimeShip(
                    false, 6));
                statLabels[17].Text = "B-3: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.GetPlayedTimeShip(
                    false, 7));
                statLabels[18].Text = "P-3: " + DordeRel.Common.ZLib.DateTimeToTextHours(
                    Result.ResultManager.GetData.StateOfGame.GetPlayedTimeShip(
                    false, 8));
                statLabels[19].Text = "";
            }
            else
            {
                // Slots 0 to 3 count the earned medals per tier, and slot 4 holds their sum. The
                // loop checks all 25 medals times 4 tiers, so the totals are out of 100, and out
                // of 25 per tier.
                int[] medalCount = new int[5];
                for (int i = 0; i < 25; ++i )
                {
                    for(int j = 0; j < 4; ++j)
                    {
                        if (Result.ResultManager.GetData.StateOfGame.HasMedalMedal(
                            (MedalType)i, j))
                        {
                            medalCount[j]++;
                        }
                    }
                }
                medalCount[4] = medalCount[0] + medalCount[1]
                    + medalCount[2] + medalCount[3];
                statLabels[0].Text = "Medals: " + medalCount[4] + "/" +
                    100;
                statLabels[1].Text = "platinum: " + medalCount[3] + "/" +
                    25;
                statLabels[2].Text = "gold: " + medalCount[2] + "/" +
                    25;
                statLabels[3].Text = "blue: " + medalCount[1] + "/" +
                    25;
                statLabels[4].Text = "bronze: " + medalCount[0] + "/" +
                    25;
                statLabels[5].Text = "";
                statLabels[6].Text = "";
                statLabels[7].Text = "Kills: " + Result.ResultManager.GetData.StateOfGame.TotalKills;
                statLabels[8].Text = "Break Kills: " + Result.ResultManager.GetData.StateOfGame.TotalBreakKills;
                statLabels[9].Text = "";
                statLabels[10].Text = "Hits taken in arcade: " + Result.ResultManager.GetData.StateOfGame.ArcadeHits;
                statLabels[11].Text = "Items taken in arcade: " + Result.ResultManager.GetData.StateOfGame.TotalItemsCollected;
                statLabels[12].Text = "";
                statLabels[13].Text = "";
                statLabels[14].Text = "";
                statLabels[15].Text = "";
                statLabels[16].Text = "";
                statLabels[17].Text = "";
                statLabels[18].Text = "";
                statLabels[19].Text = "";
                // Each unlock is tested by masking and comparing with the whole flag, so a flag
                // made of several bits counts only if all of its bits are set. Each unlock writes
                // to its own fixed label, 14 to 18, under the "Unlocks:" header in label 13.
                if (Result.ResultManager.GetData.StateOfGame.Unlocks != 0)
                {
                    statLabels[13].Text = "Unlocks:";
                    if ((Result.ResultManager.GetData.StateOfGame.Unlocks &
                        Story.StoryUnlocks.MultiRocket) ==
                            Story.StoryUnlocks.MultiRocket)
                    {
                        statLabels[14].Text = "Multirockets";
                    }
                    if ((Result.ResultManager.GetData.StateOfGame.Unlocks &
                       Story.StoryUnlocks.AllSecondaryWeapons) ==
                           Story.StoryUnlocks.AllSecondaryWeapons)
                    {
                        statLabels[15].Text = "All secondary weapons";
                    }
                    if ((Result.ResultManager.GetData.StateOfGame.Unlocks &
                       Story.StoryUnlocks.AllWeaponsKen) ==
                           Story.StoryUnlocks.AllWeaponsKen)
                    {
                        statLabels[16].Text = "All weapons (Ken)";
                    }
                    if ((Result.ResultManager.GetData.StateOfGame.Unlocks &
                       Story.StoryUnlocks.AllWeaponsJonas) ==
                           Story.StoryUnlocks.AllWeaponsJonas)
                    {
                        statLabels[17].Text = "All weapons (Jonas)";
                    }
                    if ((Result.ResultManager.GetData.StateOfGame.Unlocks &
                       Story.StoryUnlocks.AllWeaponsMona) ==
                           Story.StoryUnlocks.AllWeaponsMona)
                    {
                        statLabels[18].Text = "All weapons (Mona)";
                    }
                }
            }
        }

        public override void Update(DordeRel.Common.ZGameTime zTime)
        {
            base.Update(zTime);
            // The page is rebuilt only when the category changes, whether by combo input, by left
            // and right, or by Selected restoring it.
            if (gategoryCombo.Value != currentPage)
            {
                currentPage = gategoryCombo.Value;
                PageSelectButtonStatus();
            }
            
            UpdateRequirements();
        }

        /// <summary>
        /// Shows the four tier requirements of the focused visible medal row, or hides the whole
        /// panel when no visible row has focus. Only rows below VisibleMedals are checked, so stats
        /// pages always hide the panel.
        /// </summary>
        private void UpdateRequirements()
        {
            for (int i = 0; i < VisibleMedals; i++)
            {
                if (medalButton[i].Selected)
                {

                    for (int j = 0; j < 4; j++)
                    {
                        // A medal is selected, display its requirements
                        reqStars[j].Visible = true;
                        reqText[j].Visible = true;
                        reqTitle[j].Visible = true;

                        // Write requirement text under the header
                        reqText[j].Text = DordeRel.Common.ZLib.WrapText(Descriptions.MedalDescription.
                            MedalRequirement((MedalType)(i + medalStartOnPage[
                            currentPage - 2]), j), 40, 4);
                    
                        // if medal is gained add that else "Required:"
                        if (Result.ResultManager.GetData.StateOfGame.HasMedalMedal(
                            (MedalType)(i + medalStartOnPage[currentPage - 2]), j))
                        {
                            // An earned tier gets its title in that tier's font, with the earn
                            // date taken from MedalsEarned at the medal number. The same medal
                            // number is used for the HasMedalMedal check above.
                            reqTitle[j].SpriteFont = gainedFonts[j];
                            reqTitle[j].Text = "Gained: " + Result.ResultManager.
                                GetData.StateOfGame.MedalsEarned[
                                i + medalStartOnPage[currentPage - 2]].Gained[j].
                                ToShortDateString();
                        }
                        else
                        {
                            reqTitle[j].SpriteFont = buttonFont;
                            reqTitle[j].Text = "Required:";
                        }
                    }
                    // Only one row can hold focus, so the search stops here and skips the hiding
                    // loop below.
                    return;
                }
            }

            // No medal selected, hide the requirements
            for (int j = 0; j < 4; j++)
            {
                reqStars[j].Visible = false;
                reqText[j].Visible = false;
                reqTitle[j].Visible = false;
            }
        }

        /// <summary>
        /// Sets the combo caption for values 0 to 5. Any other value leaves the previous caption.
        /// </summary>
        private void UpdateGategory()
        {
            switch (gategoryCombo.Value)
            {
                case 0:
                    gategoryCombo.Text = "Overview";
                    break;
                case 1:
                    gategoryCombo.Text = "Play time";
                    break;
                case 2:
                    gategoryCombo.Text = "Progress";
                    break;
                case 3:
                    gategoryCombo.Text = "Story mode";
                    break;
                case 4:
                    gategoryCombo.Text = "Survival";
                    break;
                case 5:
                    gategoryCombo.Text = "Arcade";
                    break;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Font handles for the four tiers in order. Index 1 (blue) uses a different font
            // family than the other three tiers.
            gainedFonts[0] = DordeRel.Graphics.StupidTextureLinker.LoadFont(
                UIManager.fontsFolder + "bonusscorebronze");
            gainedFonts[1] = DordeRel.Graphics.StupidTextureLinker.LoadFont(
                UIManager.fontsFolder + "upgrademenuscore");
            gainedFonts[2] = DordeRel.Graphics.StupidTextureLinker.LoadFont(
                UIManager.fontsFolder + "bonusscoregold");
            gainedFonts[3] = DordeRel.Graphics.StupidTextureLinker.LoadFont(
                UIManager.fontsFolder + "bonusscoreplatinum");

            #region Combo button

            Vector2 topLeft = new Vector2(.35f, .1f);
            Vector2 bottomRight = new Vector2(.65f, .15f);
            // MaxValue 5 gives six categories, matching the captions in UpdateGategory and the
            // counts in VisibleMedals.
            gategoryCombo = new MainMenuComboButton(screenArea, topLeft,
                bottomRight, buttonNormal, buttonSelected, comboTextureList,
                buttonFont, buttonActiveFont) { MaxValue = 5 };
            ZLabel title = new ZLabel(screenArea, floatHeaderTextFont)
            {
                PosTopLeft = new Vector2(.05f, .02f),
                PosBotRight = new Vector2(.95f, .09f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter
                | Alignment.MaintainAspectRatio,
                Text = "Medals and Stats"
            };

            AddElement(gategoryCombo);
            AddElement(title);
            UpdateGategory();

            #endregion

            AddResultDataLabels();
            LoadStars();
            AddRequirementLables();
        }

        /// <summary>
        /// Splits the requirement panel into four equal bands, each (.8 - .2) / 4 = .15 tall. Each
        /// band has a .05-tall top line with the tier star and title, and the wrapped requirement
        /// text fills the rest. For example, tier 1 has its title from .35 to .40 and its text from
        /// .40 to .50.
        /// </summary>
        private void AddRequirementLables()
        {
            float reqParts = (reqBorders[1].Y - reqBorders[0].Y) / 4;
            for (int i = 0; i < 4; i++)
            {
                // Uses starPics[i + 1], so LoadStars must have filled the star textures before
                // this runs.
                reqStars[i] = new Background(screenArea, starPics[i + 1])
                {
                    Alignment = Alignment.Left | Alignment.VerticalCenter
                        | Alignment.MaintainAspectRatio,
                    PosTopLeft = new Vector2(reqBorders[0].X, reqBorders[0].Y + reqParts * i),
                    PosBotRight = new Vector2(reqBorders[0].X + .035f,
                    ((reqBorders[0].Y + reqParts * i + .05f)))
                };
                reqTitle[i] = new ZLabel(screenArea, buttonFont)
                {
                    Alignment = Alignment.Left | Alignment.VerticalCenter
                        | Alignment.MaintainAspectRatio,
                    PosTopLeft = new Vector2(reqBorders[0].X + .06f, reqBorders[0].Y + reqParts * i),
                    PosBotRight = new Vector2(reqBorders[1].X, (reqBorders[0].Y + reqParts * i + .05f))
                };
                reqText[i] = new ZLabel(screenArea, tipFont)
                {
                    Alignment = Alignment.Left | Alignment.VerticalCenter
                        | Alignment.MaintainAspectRatio,
                    PosTopLeft = new Vector2(reqBorders[0].X, reqBorders[0].Y + reqParts * i + .05f),
                    PosBotRight = new Vector2(reqBorders[1].X, (reqBorders[0].Y + reqParts * (i + 1)))
                };
                AddElement(reqStars[i]);
                AddElement(reqTitle[i]);
                AddElement(reqText[i]);
            }

        }

        private void LoadStars()
        {
            starPics[0] = DordeRel.Graphics.StupidTextureLinker.LoadTexture("star_empty", DordeRel.Graphics.TextureType.Sprite);
            starPics[1] = DordeRel.Graphics.StupidTextureLinker.LoadTexture("star_bronze", DordeRel.Graphics.TextureType.Sprite);
            starPics[2] = DordeRel.Graphics.StupidTextureLinker.LoadTexture("star_blue", DordeRel.Graphics.TextureType.Sprite);
            starPics[3] = DordeRel.Graphics.StupidTextureLinker.LoadTexture("star_gold", DordeRel.Graphics.TextureType.Sprite);
            starPics[4] = DordeRel.Graphics.StupidTextureLinker.LoadTexture("star_platinum", DordeRel.Graphics.TextureType.Sprite);

            // The medal area, .625 - .225 = .4 tall, splits into seven slots of about .0571. Each
            // star and each button fills 80% of its slot (about .0457), which leaves a gap between
            // rows.
            float medalParts = (comboBorders[1].Y - comboBorders[0].Y) / maxMedals;
            float buttonheight = (medalParts) * comboBtnHeight;
            for (int y = 0; y < stars.GetUpperBound(1) + 1; y++)
            {
                for (int x = 0; x < stars.GetUpperBound(0) + 1; x++)
                {
                    // Columns start .01 to the right of the medal area and step .035 per tier. For
                    // example, tier 0 spans x .49 to .525 and tier 3 spans .595 to .63.
                    stars[x, y] = new Background(screenArea, starPics[0])
                    {
                        PosTopLeft = new Vector2(comboBorders[1].X + .01f + (.035f * x),
                        ((comboBorders[0].Y + y * medalParts))),
                        PosBotRight = new Vector2(comboBorders[1].X + .045f + (.035f * x),
                        ((comboBorders[0].Y + y * medalParts + buttonheight))),
                        Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter
                            | Alignment.MaintainAspectRatio
                    };
                    AddElement(stars[x, y]);
                }
            }
            UpdateStars();
        }

        /// <summary>
        /// Shows the stat labels only on stats pages, and for each medal row shows either the tier
        /// star or the empty star. This loop iterates statLabels, so AddResultDataLabels must run
        /// before the first call.
        /// </summary>
        private void UpdateStars()
        {
            if (VisibleMedals <= 0)
            {
                foreach (ZLabel label in statLabels)
                {
                    label.Visible = true;
                }
            }
            else
            {
                foreach (ZLabel label in statLabels)
                {
                    label.Visible = false;
                }
            }
            for (int y = 0; y < stars.GetUpperBound(1) + 1; y++)
            {
                for (int x = 0; x < stars.GetUpperBound(0) + 1; x++)
                {
                    // Rows past the page's medal count are hidden. Rows that remain read bit
                    // (first medal + row) * 4 + tier, for example Story mode row 2 at tier 1 reads
                    // (7 + 2) * 4 + 1 = 37.
                    if (VisibleMedals > y)
                    {
                        if (medalAchieved[y * 4 + (medalStartOnPage[
                            currentPage - 2]) * 4 + x])
                            stars[x, y].drawTexture = starPics[x + 1];
                        else stars[x, y].drawTexture = starPics[0];
                        stars[x, y].Visible = true;
                    }
                    else
                    {
                        stars[x, y].Visible = false;
                    }
                    
                }

            }
        }

        /// <summary>
        /// Creates the Back button, the seven medal row buttons and the twenty stat labels. Row
        /// buttons span from x .02 to .02 + .48 = .5, which is the same width as the left stats
        /// column.
        /// </summary>
        private void AddResultDataLabels()
        {
            float medalParts = (comboBorders[1].Y - comboBorders[0].Y) / maxMedals;
            float buttonheight = (medalParts) * comboBtnHeight;
            int cancelButtonFont = DordeRel.Graphics.StupidTextureLinker.LoadFont(
                UIManager.fontsFolder + "upgrademenufont");
            cancelButton = new MenuTextButton(screenArea,
                new Vector2(.35f, .8f),
                new Vector2(.65f, .85f),
                buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont,
                "Back");
            cancelButton.SetClickSound("menucancelsound");
            for (int i = 0; i < maxMedals; i++)
            {
                medalButton.Add(new MenuTextButton(screenArea, new Vector2(comboBorders[0].X,
                    comboBorders[0].Y + i * medalParts),
                        new Vector2(comboBorders[0].X + comboBorders[1].X, 
                        comboBorders[0].Y + i * medalParts + buttonheight),
                        buttonNormal, buttonSelected, buttonPressed, cancelButtonFont,
                        buttonActiveFont,
                        "", Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio));
                AddElement(medalButton[medalButton.Count - 1]);
            }

            AddElement(cancelButton);

            // Stats rows use nine slots of .4 / 9, about .0444, instead of seven. This fits ten
            // lines, with the last one starting at the bottom edge of the medal area, .625.
            float lineParts = (comboBorders[1].Y - comboBorders[0].Y) / 9;
            for (int i = 0; i < maxStats; i++)
            {
                #region stats
                statLabels[i] = new ZLabel(screenArea,
                    cancelButtonFont)
                {
                    Alignment = Alignment.Left | Alignment.VerticalCenter
                        | Alignment.MaintainAspectRatio,
                    PosTopLeft = new Vector2(comboBorders[0].X + .05f,
                        comboBorders[0].Y + i * lineParts),
                    PosBotRight = new Vector2(comboBorders[0].X + comboBorders[1].X,
                        comboBorders[0].Y + i * lineParts + buttonheight)
                };
                // The right column is the left one shifted .5 to the right on each row.
                statLabels[i + maxStats] = new ZLabel(screenArea,
                    cancelButtonFont)
                {
                    Alignment = Alignment.Left | Alignment.VerticalCenter
                        | Alignment.MaintainAspectRatio,
                    PosTopLeft = new Vector2(comboBorders[0].X + .5f,
                        comboBorders[0].Y + i * lineParts),
                    PosBotRight = new Vector2(comboBorders[0].X + comboBorders[1].X + .5f,
                        comboBorders[0].Y + i * lineParts + buttonheight)
                };
                AddElement(statLabels[i]);
                AddElement(statLabels[i + maxStats]);
                #endregion
            }
        }

        /// <summary>
        /// Number of medal rows for the current category. A result of 0 marks a stats page
        /// (Overview or Play time), and many methods above use this to choose between medal mode
        /// and stats mode.
        /// </summary>
        protected int VisibleMedals
        {
            get
            {
                switch (gategoryCombo.Value)
                {
                    case 0:
                    case 1:
                        return 0;
                    case 2:
                        return 7;
                    case 3:
                        return 6;
                    case 4:
                        return 6;
                    case 5:
                        return 6;
                    default:
                        return 0;
                }
            }
        }

        protected override string GetTipsKey()
        {
            if (cancelButton.Selected)
                return "Back";
            return "";
        }

        /// <summary>
        /// Puts focus on the combo and restores the last category. It then reloads medal names and
        /// earned tiers and rebuilds the page, so changes earned since the last visit appear.
        /// </summary>
        public override void Selected()
        {
            Select(gategoryCombo);
            gategoryCombo.Value = currentPage;
            FilterFiles();
        }

        private void FilterFiles()
        {
            // Medals are numbered 0 to 24, and that number serves both as the MedalType value and
            // as the index used by the rows and medalAchieved.
            filteredReplays = new string[25];
            for (int i = 0; i < 25; ++i)
            {
                filteredReplays[i] =
                    Descriptions.MedalDescription.MedalName((MedalType)i);
                if (Result.ResultManager.GetData.StateOfGame.HasMedalMedal(
                    (MedalType)(i), 0))
                {
                    // Bits are only ever set here and are not cleared.
                    medalAchieved[(i) * 4] = true;
                }
                if (Result.ResultManager.GetData.StateOfGame.HasMedalMedal(
                    (MedalType)(i), 1))
                {
                    medalAchieved[(i) * 4 + 1] = true;
                }
                if (Result.ResultManager.GetData.StateOfGame.HasMedalMedal(
                    (MedalType)(i), 2))
                {
                    medalAchieved[(i) * 4 + 2] = true;
                }
                if (Result.ResultManager.GetData.StateOfGame.HasMedalMedal(
                    (MedalType)(i), 3))
                {
                    medalAchieved[(i) * 4 + 3] = true;
                }
            }
            PageSelectButtonStatus();
        }

        protected override void GoBack()
        {
            MenuPosition = Screen.MainMenuPosition.Results;
        }
    }

    #endregion
}
