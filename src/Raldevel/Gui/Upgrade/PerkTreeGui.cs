/*
 * Shows the player's perk trees as a five by five grid of perk buttons, one row per tree with its
 * name label on the left, plus a progress bar, a Revert button and a Back button. Perk button i
 * covers row i / 5 and column i % 5. Because the grid is added before the two buttons, menu
 * positions 25 and 26 are Revert and Back, which MenuBrowse relies on. A column 0 perk is
 * learnable while points remain; a later column also needs the perk to its left and at least twice
 * its column number in taken perks. Learning or reverting reloads the perk data through
 * RefreshData, and Update rebuilds the selected perk's tooltip and requirement text each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.Input;
using DordeRel.Common;
using DordeRel.Audio;
using DordeRel.Graphics;

using Raldevel.Story;
using Raldevel.Screen;
using Raldevel.Data;

using ZLib = DordeRel.Common.ZLib;

using Raldevel.Player.Perks;
using Raldevel.Player;
using Raldevel.Data.Upgrades;

namespace Raldevel.Gui.Upgrade
{
    public class PerkTreeGui : UpgradeGui
    {
        /// <summary>
        /// Scales row spacing and height for the perk grid, the labels and the progress bar to 80
        /// percent of a normal menu row.
        /// </summary>
        private const float heightMultiplier = 0.8f;
        /// <summary>
        /// Stays empty until AddPerkButtons creates the 25 buttons, so the loops in Update and
        /// HandleInput do nothing before Initialize.
        /// </summary>
        protected PerkButton[] perkButton = new PerkButton[0];
         
        private bool pressedButton;
        protected CombinedButton revertButton;
        protected CombinedButton backButton;

        protected PerkSystem perks;
        private List<ZLabel> perkTreeName = new List<ZLabel>();

        protected int perkbuttonNormal;
        protected int perkbuttonSelected;
        protected int perkbuttonPressed;
        protected int perkbuttonNormalAvailable;
        protected int perkbuttonSelectedAvailable;
        protected int perkbuttonPressedAvailable;
        protected int perkbuttonNormalTaken;
        protected int perkbuttonSelectedTaken;
        protected int perkbuttonPressedTaken;

        protected ZBar perkProgressBar;
        /// <summary>
        /// Holds selected % 5 as set by left and right moves. Moving down from Back, or up from
        /// Revert onto the grid, returns to that column.
        /// </summary>
        int row;

        public PerkTreeGui(SpriteBatch spriteBatch, ContentManager content, int userIndex)
            : base(spriteBatch, content, userIndex)
        {
        }

        public override void HandleInput(IInputService input, int userIndex)
        {

            ZMouse mouse = input.Mouse;
            if (mouse.IsLeftButtonJustPressed())
            {
                pressedButton = true;
            }


            // Handles cancel and the directional moves here. This class does not call
            // UpgradeGui.HandleInput, so its cancel and cursor steps are repeated here and at the
            // end.
            MenuBrowse(input);

            if (backButton.HandleInput(input, userIndex))
            {
                GoBack();
            }

            for (int i = 0; i < perkButton.Length; i++)
            {
                if (perkButton[i] != null && perkButton[i].HandleInput(input, userIndex))
                {
                    if (pressedButton)
                    {
                        if (input.Mouse.State.LeftButton == ButtonState.Released)
                        {
                            // Perk button i is menu position i, since the grid is added before any
                            // other selectable element.
                            if (selected != i)
                            {
                                pressedButton = false;
                                selected = i;
                                Select();

                                continue;
                            }
                        }

                    }

                    // A click or confirm learns the perk only when a point is left and the button
                    // is in the Available state that ChooseState set at the last refresh.
                    if (GameData.GetData.AvailablePerks[userIndex] > 0 && perkButton[i].State == PerkButtonStateEnum.Available)
                    {
                        PerkFactory.LearnPerk(perks.Perks[i].Type, userIndex);
                        playerService.ChangeWeaponry(WeaponsFiring.All);
                        // RefreshData reloads the perk system, so the button states, the bar and
                        // the header count reflect the newly learned perk.
                        RefreshData();
                        revertButton.Visible = true;
                        revertButton.Enabled = true;
                    }
                }
            }

            if (revertButton.HandleInput(input, userIndex))
            {
                // Refunds the perks taken since the saved set, before RestoreOldPerks puts the
                // saved set back. For example, 5 taken now against 3 saved returns 2 points.
                GameData.GetData.AvailablePerks[userIndex] += GameData.GetData.PerksTaken(userIndex).Count
                    - GameData.GetData.OldPerksTaken(userIndex).Count;
                GameData.GetData.RestoreOldPerks(userIndex);
                revertButton.Visible = false;
                revertButton.Enabled = false;
                RefreshData();
                // Revert is now hidden and disabled, so a selection sitting on it moves to Back.
                if (selected == 25)
                {
                    Select(26);
                }
            }

            if (input.IsMenuDown(userIndex) || input.IsMenuUp(userIndex))
            {
                cursor.Visible = false;
            }

        }

        public override string HeaderText
        {
            // Includes the unspent count, which is why RefreshData rewrites menuHeader.Text after
            // each change.
            get { return "Available Perks: " + GameData.GetData.AvailablePerks[userIndexStored]; }
        }


        void MenuBrowse(IInputService input)
        {
            if (input.IsMenuCancel(userIndexStored))
            {
                GoBack();
            }

            // Down moves one grid row (+5). From the bottom row (20 to 24) it goes to Revert when
            // enabled and otherwise to Back; from Revert it goes to Back; from Back it wraps to
            // the top row at the remembered column. For example, 22 goes to 25 if Revert is
            // enabled and to 26 if not.
            if (input.IsMenuDown(userIndexStored))
            {
                if (selected == 25)
                {
                    selected += 1;
                }
                else if (selected == 26)
                {
                    selected = row;
                }
                else if (selected >= 20)
                {
                    if (menuItems[25].Enabled)
                    {
                        selected = 25;
                    }
                    else
                    {
                        selected = 26;
                    }
                }
                else
                {
                    selected += 5;
                }

                Select();
            }
            else if (input.IsMenuUp(userIndexStored))
            {
                // Up from the top row (0 to 4) wraps to Back. From Back it goes to Revert when
                // enabled; from Revert, or from Back when Revert is disabled, it goes to the
                // bottom row at column row. For example, with row 3, Up from 25 lands on 23.
                if (selected <= 4)
                {
                    selected = 26;
                }
                else if (selected == 25)
                {
                    selected = 20 + row;
                }
                else if (selected == 26)
                {
                    if (menuItems[25].Enabled)
                    {
                        selected = 25;
                    }
                    else
                    {
                        selected = 20 + row;
                    }
                }
                else
                {
                    selected -= 5;
                }

                Select();
            }
            else if (input.IsMenuLeft(userIndexStored))
            {
                // Left and right stay inside the grid and never cross a row edge. For example, 12
                // moves left to 11 and sets row to 1, while 10 does not move.
                if (selected % 5 != 0 && selected < 25)
                {
                    selected -= 1;
                    row = selected % 5;
                    Select();
                }
            }
            else if (input.IsMenuRight(userIndexStored))
            {
                if (selected % 5 != 4 && selected < 25)
                {
                    selected += 1;
                    row = selected % 5;
                    Select();
                }
            }
        }

        private void RefreshData()
        {
            foreach (ZLabel label in perkTreeName)
            {
                // Fonts are reset here, and Update then gives the selected perk's tree label the
                // active font.
                label.SpriteFont = buttonFont;

            }
            // Reloaded on each refresh so that it reflects perks learned or restored since the
            // last one.
            perks = PerkFactory.GetPerkSystem(userIndexStored);
            perkProgressBar.Value = PerkBarValue();

            {
                int i, j;
                for (i = 0; i < 5; i++)
                {
                    for (j = 0; j < 5; j++)
                    {
                        // Index i * 5 + j puts tree i in grid row i and its j-th perk in column j.
                        perkButton[i * 5 + j].State = ChooseState(i, j);
                    }
                }


                menuHeader.Text = HeaderText;
            }
        }

        public override void Update(ZGameTime zTime)
        {
            if (!this.Visible)
            {
                return;
            }

            base.Update(zTime);

            // All tree labels go back to the normal font each frame, so only the row of the perk
            // selected below keeps the active font.
            foreach (ZLabel label in perkTreeName)
            {
                label.SpriteFont = buttonFont;

            }

            {
                int i;
                string Req;
                int x;
                int y;
                {

                    // Needs all 25 perk buttons, which exist once Initialize has run. The first
                    // selected button sets the tip and returns, so the text is cleared only when
                    // no perk is selected.
                    for (i = 0; i < perkButton.Length; i++)
                    {
                        if (perkButton[i].Selected)
                        {
                            perkTreeName[i / 5].SpriteFont = buttonActiveFont;
                            x = i % 5;
                            y = i / 5;

                            // The requirement text mirrors ChooseState's rules but does not look
                            // at the unspent perk count. For example, column 3 needs 6 perks taken
                            // in total plus the column 2 perk of the same row; with only 4 taken
                            // and that perk learned, the text reads Requires 6 perks taken.
                            if (perks.Perks[y * 5 + x].Learned)
                            {

                                Req = "Perk taken";
                            }
                            else if (x == 0)
                            {
                                Req = "Perk available";
                            }
                            else if (perks.Perks[y * 5 + x - 1].Learned && LearnedEnough(perks.TakenPerks.Count, x))
                            {
                                Req = "Perk available";
                            }
                            else if (!perks.Perks[y * 5 + x - 1].Learned && !LearnedEnough(perks.TakenPerks.Count, x))
                            {
                                Req = "Requires " + (x * 2) + " perks taken and " + x + " perks in this line of mastery.";
                            }
                            else if (!LearnedEnough(perks.TakenPerks.Count, x))
                            {
                                Req = "Requires " + (x * 2) + " perks taken.";
                            }
                            else
                            {
                                Req = "Requires " + x + " perks in this line of mastery.";
                            }

                            menuTips.Text = ZLib.WrapText(perks.Perks[i].Name + "\n\n" + perks.Perks[i].ToolTip
                                + "\n\n" + Req, tipRows, tipLines);
                            return;
                        }

                    }

                    menuTips.Text = "";
                }
            }


        }

        public override void Initialize()
        {
            base.Initialize();
            
            // Shifts everything this screen adds down by 0.058, after base.Initialize has already
            // placed the header using the old value; in single player, 0.1 becomes 0.158.
            buttonTop += 0.058f;


            // The texture handles must be loaded before AddPerkButtons passes them to every
            // PerkButton.
            perkbuttonNormal = StupidTextureLinker.LoadTexture("buttons/perkbuttonnormal", TextureType.Sprite);
            perkbuttonSelected = StupidTextureLinker.LoadTexture("buttons/perkbuttonSelected", TextureType.Sprite);
            perkbuttonPressed = StupidTextureLinker.LoadTexture("buttons/perkbuttonPressed", TextureType.Sprite);

            perkbuttonNormalAvailable = StupidTextureLinker.LoadTexture("buttons/perkbuttonAvailablenormal", TextureType.Sprite);
            perkbuttonSelectedAvailable = StupidTextureLinker.LoadTexture("buttons/perkbuttonAvailableSelected", TextureType.Sprite);
            perkbuttonPressedAvailable = StupidTextureLinker.LoadTexture("buttons/perkbuttonAvailablePressed", TextureType.Sprite);

            perkbuttonNormalTaken = StupidTextureLinker.LoadTexture("buttons/perkbuttonTakennormal", TextureType.Sprite);
            perkbuttonSelectedTaken = StupidTextureLinker.LoadTexture("buttons/perkbuttonTakenSelected", TextureType.Sprite);
            perkbuttonPressedTaken = StupidTextureLinker.LoadTexture("buttons/perkbuttonTakenPressed", TextureType.Sprite);
            AddPerkButtons();
            // Called after AddPerkButtons so that Revert and Back become menu positions 25 and 26.
            AddControlButtons();
            AddLabels();

        }

        private void AddPerkButtons()
        {
            perkButton = new PerkButton[25];

           // The bar covers the same area as the grid: from the middle of the button column to its
           // right edge, and down across all five scaled rows.
           perkProgressBar = new ZBar(screenArea, content.Load<Texture2D>(UIManager.spriteFolder + "perkprogressfull"),
                content.Load<Texture2D>(UIManager.spriteFolder + "perkprogressempty"))
            {
                PosTopLeft = new Vector2((buttonLeft + buttonRight) / 2, buttonTop),
                PosBotRight = new Vector2(buttonRight + 0.001f, buttonTop + buttonInterval * heightMultiplier * 5),
                MaxValue = 100f
            };

            AddElement(perkProgressBar);
            int i, j;
            for (i = 0; i < 5; i++)
            {
                for (j = 0; j < 5; j++)
                {
                    // Each of the five columns takes a tenth of the column width inside the right
                    // half, and 80 percent of the scaled row height. With buttonLeft 0.05 and
                    // buttonRight 0.45, column 2 spans x 0.33 to 0.37.
                    perkButton[i * 5 + j] = new PerkButton(screenArea,
                     new Vector2(buttonLeft + (buttonRight - buttonLeft) * (0.5f + j / 10f),
                     buttonTop + i * buttonInterval * heightMultiplier + buttonHeight * heightMultiplier * 0.1f),
                    new Vector2(buttonLeft + (buttonRight - buttonLeft) * (0.6f + j / 10f), buttonTop + i * buttonInterval * heightMultiplier + buttonHeight * heightMultiplier * 0.9f),
                    perkbuttonNormal, perkbuttonSelected, perkbuttonPressed,
                     perkbuttonNormalAvailable, perkbuttonSelectedAvailable, perkbuttonPressedAvailable,
                    perkbuttonNormalTaken, perkbuttonSelectedTaken, perkbuttonPressedTaken)
                    {
                        Alignment = Alignment.FullFill
                    };

                    AddElement(perkButton[i * 5 + j]);

                }
            }

        }

        /// <summary>
        /// Maps the number of taken perks to the 0 to 100 bar, starting at 21. Zero gives 21; 1 to
        /// 6 give 10 per perk plus 21 (3 gives 51, 6 gives 81); 7 gives 91; and 8 or more give 100.
        /// </summary>
        private int PerkBarValue()
        {
             int takenPerks = perks.TakenPerks.Count;

             if (takenPerks == 0)
             {
                 return 21;
             }
             else if (takenPerks <= 6)
             {
                 return takenPerks  * 10 + 21;
             }
             else if (takenPerks <= 7)
             {
                 return 81 + (takenPerks - 6) * 10;
             }
             else
             {
                 return 100;
             }
        }

        /// <summary>
        /// Checks in order. A learned perk is Taken; with no unspent perks everything else is
        /// NotAvailable; column 0 is Available; any later column needs the perk to its left learned
        /// and LearnedEnough, and is otherwise NotAvailable.
        /// </summary>
        private PerkButtonStateEnum ChooseState(int row, int column)
        {
            if (perks.Perks[row * 5 + column].Learned)
            {
                return PerkButtonStateEnum.Taken;

            }

            if (GameData.GetData.AvailablePerks[userIndexStored] <= 0)
            {
                return PerkButtonStateEnum.NotAvailable;
            }

            if (column == 0)
            {
                return PerkButtonStateEnum.Available;
            }

            if (perks.Perks[row * 5 + column - 1].Learned && LearnedEnough(perks.TakenPerks.Count, column))
            {
                return PerkButtonStateEnum.Available;
            }


            return PerkButtonStateEnum.NotAvailable;
        }

        /// <summary>
        /// Column c needs at least 2 * c perks taken in total, so columns 1 to 4 need 2, 4, 6 and
        /// 8. Column 0 and any other value give false, so callers handle column 0 before calling
        /// this.
        /// </summary>
        private static bool LearnedEnough(int perksTaken, int column)
        {
            if ((column == 4 && perksTaken > 7) || (column == 3 && perksTaken > 5)
                || (column == 2 && perksTaken > 3) || (column == 1 && perksTaken > 1))
            {
                return true;
            }

            return false;
        }

        private void AddLabels()
        {
            // Must hold at least five names, one per grid row.
            List<string> names = PerkFactory.GetPerkTreeNames(userIndexStored);


            for (int i = 0; i < 5; i++)
            {
                // Each label runs from buttonLeft to half of buttonRight, to the left of the grid,
                // in line with perk row i.
                perkTreeName.Add(new ZLabel(screenArea, buttonFont)
                {
                    PosTopLeft = new Vector2(buttonLeft, buttonTop + i * buttonInterval * heightMultiplier),
                    PosBotRight = new Vector2(buttonRight / 2, buttonTop +
                        i * buttonInterval * heightMultiplier + buttonHeight * heightMultiplier),
                    Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                    Text = names[i]
                });

                AddElement(perkTreeName[perkTreeName.Count - 1]);
            }
        }

        public override void Selected()
        {
            // Starts on Back and refreshes, so the states, the bar and the header match the
            // current perk data.
            Select(backButton);
            RefreshData();
        }

        private void AddControlButtons()
        {
            // Revert and Back use full, unscaled row intervals, 5 and 6 below buttonTop, which
            // places them under the 80 percent grid.
            revertButton = new MenuTextButton(screenArea,
                new Vector2(buttonLeft, buttonTop + 5 * buttonInterval),
                new Vector2(buttonRight, buttonTop + 5 * buttonInterval + buttonHeight),
                buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, "Revert changes")
                {
                    Alignment = Alignment.FullFill
                };

            // Revert starts hidden and disabled when the saved and current perk lists have the
            // same count; HandleInput shows it after a perk is learned.
            if (GameData.GetData.OldPerksTaken(userIndexStored).Count == GameData.GetData.PerksTaken(userIndexStored).Count)
            {
                revertButton.Visible = false;
                revertButton.Enabled = false;
            }
            backButton = new MenuTextButton(screenArea,
                new Vector2(buttonLeft, buttonTop + 6 * buttonInterval),
                new Vector2(buttonRight, buttonTop + 6 * buttonInterval + buttonHeight),
                buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, "Back")
                {
                    Alignment = Alignment.FullFill
                };

            backButton.SetClickSound("menucancelsound");

            AddElement(revertButton);
            AddElement(backButton);
        }
    }
}
