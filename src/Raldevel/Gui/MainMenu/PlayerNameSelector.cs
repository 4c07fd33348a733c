/*
 * Provides an on-screen keyboard for typing a player ID of up to 10 letters. It has 52 upper and
 * lower case letter buttons in four rows of 13, followed by a row of four command buttons:
 * Backspace, Clear, Cancel and Accept. A button's list position is its meaning, so HandleInput
 * passes the index of any pressed button to ButtonPressed, which edits the name field and copies
 * it into the playerName label. MenuBrowse moves the selected index through the grid with
 * wraparound and maps columns between the letter rows and the narrower command row. Accept saves
 * the name to the global settings and reloads game data.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using Raldevel.Story;

namespace Raldevel.Gui.MainMenu
{
    public class PlayerNameSelector : BaseMainMenuGui
    {
        /// <summary>
        /// Number of letter buttons; the indexes 52 to 55 after them are Backspace, Clear, Cancel
        /// and Accept in that order.
        /// </summary>
        private const int letterCount = 52;
        /// <summary>
        /// Columns per letter row; 52 letters give four rows.
        /// </summary>
        private const int split = 13;
        /// <summary>
        /// Fraction of a grid cell that each letter button fills, applied to both width and height,
        /// leaving a gap to the next cell.
        /// </summary>
        private const float btnHeight = 0.8f;

        /// <summary>
        /// Button order carries meaning: 0-51 are letters A-Z then a-z, 52 Backspace, 53 Clear, 54
        /// Cancel, 55 Accept.
        /// </summary>
        protected List<CombinedButton> buttons = new List<CombinedButton>();
        /// <summary>
        /// Top-left and bottom-right screen fractions of the letter grid; the command row is placed
        /// below borders[1].Y.
        /// </summary>
        private readonly Vector2[] borders = { new Vector2(0.2f, 0.54f), new Vector2(0.8f, 0.74f) };

        /// <summary>
        /// Name being edited; it is kept between visits and replaced in Selected only when a saved
        /// name other than "player" exists.
        /// </summary>
        private string name = "";
        protected ZTexture header;
        protected ZTexture headerGlow;
        protected ZLabel menuHeader;
        protected ZLabel playerName;

        public PlayerNameSelector(SpriteBatch spriteBatch, ContentManager content, bool addToGraphics) : base(spriteBatch, content, addToGraphics)
        {
        }

        #region Overrides of BaseMainMenuGui

        public override void HandleInput(DordeRel.Input.IInputService input, int userIndex)
        {
            // Navigation runs first; then every button receives the input, and any button that
            // reports a press triggers ButtonPressed with its list index.
            MenuBrowse(input);

            for (int i = 0; i < buttons.Count; i++)
            {
                if (buttons[i].HandleInput(input, userIndex))
                {
                    ButtonPressed(i);
                }
            }
        }

        private void ButtonPressed(int i)
        {
            // Letters are appended only while the name is shorter than 10 characters; the enum
            // name for index i is the letter itself, e.g. 27 gives "b".
            if (i < letterCount && name.Length < 10)
            {
                name += ((ButtonEnum)i).ToString();
            }
            // Backspace on an empty name does nothing.
            if (i == letterCount && name.Length > 0)
            {
                name = name.Remove(name.Length - 1);
            }
            if (i == letterCount + 1)
            {
                name = "";
            }
            if (i == letterCount + 2)
            {
                GoBack();
            }
            // Accept stores the name, saves settings and reloads game data before leaving; Update
            // enables this button only for names of two or more characters.
            if (i == letterCount + 3)
            {
                GlobalSettings.GetSettings.PlayerName = name;
                GlobalSettings.GetSettings.SaveSettings();
                GameData.Reload();
                GoBack();
            }

            // The label is refreshed after every press, including presses that change nothing.
            playerName.Text = name;
        }

        private void MenuBrowse(DordeRel.Input.IInputService input)
        {
            if (input.IsMenuCancel())
            {
                GoBack();
            }

            if (input.IsMenuDown(-1))
            {
                // Down moves one letter row while a row remains below, i.e. for indexes 0-38.
                if (selected < letterCount - split)
                {
                    selected += split;
                }
                else if (selected < letterCount)
                {
                    // From the last letter row (39-51), the column 0-12 is scaled by 4/13 onto the
                    // four commands, e.g. 45 is column 6, 6*4/13 = 1.85 rounds to 2, giving 54
                    // (Cancel).
                    selected = (int)Math.Round(((selected - letterCount + split) * 4f / 13f)) + letterCount;
                }
                else
                {
                    // The command row wraps down to the first letter row: command 0-3 is scaled by
                    // 13/4, e.g. 53 gives 3.25, rounding to letter 3 (D); Math.Round sends halves
                    // to even, so 54 gives 6.5 and lands on 6.
                    selected = (int)Math.Round((selected - letterCount) / 4f * 13f);
                }
                // The clamp keeps the result a valid list index whatever the rounding produced.
                selected = ZMath.KeepInsideBounds(selected, 0, buttons.Count - 1);
                Select();
            }
            else if (input.IsMenuUp(-1))
            {
                if (selected < split)
                {
                    // Up from the first letter row wraps to the command row with the same 4/13
                    // scaling, e.g. 12 gives 3.69, rounding to 4, which makes 56 until the clamp
                    // below pulls it to 55.
                    selected = (int)Math.Round(selected * 4f / 13f) + letterCount;
                }
                else if (selected < letterCount)
                {
                    selected -= split;
                }
                else
                {
                    // The command row moves up to the last letter row, e.g. 55 gives 3*13/4 =
                    // 9.75, rounding to 10, plus 39 is 49.
                    selected = (int)Math.Round((selected - letterCount) / 4f * 13f) + letterCount - split;
                }
                selected = ZMath.KeepInsideBounds(selected, 0, buttons.Count - 1);
                Select();
            }
            else if (input.IsMenuLeft(-1))
            {
                // Left wraps within the current row: a letter in column 0 jumps to column 12 of
                // its row, and among the commands only 52 has remainder 0 and jumps to 55.
                if (selected < letterCount)
                {
                    if (selected % split == 0)
                    {
                        selected += 12;
                    }
                    else
                    {
                        selected--;
                    }
                    Select();
                }
                else
                {
                    if (selected % 4 == 0)
                    {
                        selected += 3;
                    }
                    else
                    {
                        selected -= 1;
                    }
                    Select();
                }
            }
            else if (input.IsMenuRight(-1))
            {
                if (selected < letterCount)
                {
                    // Column 12 wraps back to column 0 of the same row; among the commands, 55
                    // (remainder 3) wraps to 52.
                    if (selected % split == 12)
                    {
                        selected -= 12;
                    }
                    else
                    {
                        selected++;
                    }

                    Select();
                }
                else
                {
                    if (selected % 4 == 3)
                    {
                        selected -= 3;
                    }
                    else
                    {
                        selected += 1;
                    }
                    Select();
                }
            }
        }

        public override void Update(ZGameTime zTime)
        {
            // Accept needs at least two characters; if it becomes disabled while selected, focus
            // moves to Cancel so the selection does not stay on a disabled button.
            buttons[letterCount + 3].Enabled = name.Length > 1;
            if(!buttons[letterCount + 3].Enabled && buttons[letterCount + 3].Selected)
            {
                Select(buttons[letterCount + 2]);
            }

            base.Update(zTime);
        }

        public override void Initialize()
        {
            base.Initialize();

            // Column width and row pitch of the letter grid: split - 10 is 3, so the 0.2 height is
            // divided by 3 and the fourth row starts at borders[1].Y itself.
            float vsplit = (borders[1].X - borders[0].X)/split;
            float hsplit = (borders[1].Y - borders[0].Y)/(split - 10);

            AddLabels();

            Array buttonIds = GetButtonIndexes();
            // Each enum value becomes a button at column index % 13 and row index / 13, e.g. 27
            // (b) lands at column 1, row 2.
            foreach (int index in buttonIds)
            {
                int x = index % split;
                int y = index / split;
                buttons.Add(new MenuTextButton(screenArea, new Vector2(borders[0].X + vsplit * x, borders[0].Y + hsplit * y),
                                               new Vector2(borders[0].X + vsplit * (x + btnHeight),
                                                           borders[0].Y + hsplit * (y + btnHeight)), buttonNormal,
                                               buttonSelected, buttonPressed, tipFont, tipFont,
                                               ((ButtonEnum)index).ToString()) { Alignment = Alignment.FullFill });
                // Indexing by enum value works because values 0-51 are added in order as the first
                // entries of the list.
                buttons[index].SetClickSound("");
            }
            // The four command buttons split the grid width into quarters on a row spanning 0.1 to
            // 0.15 below the grid's bottom border.
            buttons.Add(new MenuTextButton(screenArea,
                                             new Vector2(borders[0].X, borders[1].Y + 0.1f),
                                             new Vector2((borders[1].X - borders[0].X) / 4f + borders[0].X,
                                                         borders[1].Y + 0.15f), buttonNormal, buttonSelected,
                                             buttonPressed, tipFont, tipFont, "Backspace") { Alignment = Alignment.FullFill });
            buttons[buttons.Count - 1].SetClickSound("");
            buttons.Add(new MenuTextButton(screenArea,
                                             new Vector2((borders[1].X - borders[0].X) / 4f + borders[0].X,
                                                         borders[1].Y + 0.1f),
                                             new Vector2((borders[1].X - borders[0].X) / 4f * 2f + borders[0].X,
                                                         borders[1].Y + 0.15f), buttonNormal, buttonSelected,
                                             buttonPressed, tipFont, tipFont, "Clear") { Alignment = Alignment.FullFill });
            buttons[buttons.Count - 1].SetClickSound("");
            buttons.Add(new MenuTextButton(screenArea,
                                             new Vector2((borders[1].X - borders[0].X) / 4f * 2f + borders[0].X,
                                                         borders[1].Y + 0.1f),
                                             new Vector2((borders[1].X - borders[0].X) / 4f * 3f + borders[0].X,
                                                         borders[1].Y + 0.15f), buttonNormal, buttonSelected,
                                             buttonPressed, tipFont, tipFont, "Cancel") { Alignment = Alignment.FullFill });
            buttons[buttons.Count - 1].SetClickSound("menucancelsound");
            buttons.Add(new MenuTextButton(screenArea,
                                             new Vector2((borders[1].X - borders[0].X) / 4f * 3f + borders[0].X,
                                                         borders[1].Y + 0.1f),
                                             new Vector2(borders[1].X,
                                                         borders[1].Y + 0.15f), buttonNormal, buttonSelected,
                                             buttonPressed, tipFont, tipFont, "Accept") { Alignment = Alignment.FullFill });

            foreach (CombinedButton button in buttons)
            {
                AddElement(button);
            }
        }

        protected void AddLabels()
        {
            // The header art is two textures in the same rectangle; the glow is added as an
            // element before the plain text.
            header = new Background(screenArea, StupidTextureLinker.LoadTexture("saviorstext", TextureType.Sprite))
                         {
                             PosTopLeft = new Vector2(0, 0.05f),
                             PosBotRight = new Vector2(1, 0.22f),
                             Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
                         };
            headerGlow = new Background(screenArea, StupidTextureLinker.LoadTexture("saviorstextglow", TextureType.Sprite))
                          {
                              PosTopLeft = new Vector2(0, 0.05f),
                              PosBotRight = new Vector2(1, 0.22f),
                              Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
                          };
            menuHeader = new ZLabel(screenArea, floatHeaderTextFont)
            {
                PosTopLeft = new Vector2(0, 0.35f),
                PosBotRight = new Vector2(1, 0.44f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
            };
            playerName = new ZLabel(screenArea, tipFont)
            {
                PosTopLeft = new Vector2(0, 0.47f),
                PosBotRight = new Vector2(1, 0.52f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
            };
            menuHeader.Text = "Enter your player ID:";
            AddElement(headerGlow);
            AddElement(header);
            AddElement(menuHeader);
            AddElement(playerName);
        }

        protected override string GetTipsKey()
        {
            return "";
        }

        public override void Selected()
        {
            // A stored name equal to "player" is not loaded, leaving the current name and label as
            // they are.
            if(GlobalSettings.GetSettings.PlayerName != "player")
            {
                name = GlobalSettings.GetSettings.PlayerName;
                playerName.Text = name;
            }
        }

        #endregion

        /// <summary>
        /// Lists only the 52 letter values that Initialize lays out in the grid; the command
        /// buttons are added separately.
        /// </summary>
        protected static Array GetButtonIndexes()
        {
            return Enum.GetValues(typeof(ButtonEnum));
        }

        /// <summary>
        /// Order defines both the button indexes and the appended text: capitals 0-25, then
        /// lowercase 26-51.
        /// </summary>
        private enum ButtonEnum
        {
            A,
            B,
            C,
            D,
            E,
            F,
            G,
            H,
            I,
            J,
            K,
            L,
            M,
            N,
            O,
            P,
            Q,
            R,
            S,
            T,
            U,
            V,
            W,
            X,
            Y,
            Z,
            a,
            b,
            c,
            d,
            e,
            f,
            g,
            h,
            i,
            j,
            k,
            l,
            m,
            n,
            o,
            p,
            q,
            r,
            s,
            t,
            u,
            v,
            w,
            x,
            y,
            z
        }
    }
}
