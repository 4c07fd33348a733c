using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DordeRel.GUI;
using DordeRel.Graphics;
using Microsoft.Xna.Framework.Audio;
using DordeRel.Input;
using Raldevel.Common;

namespace Raldevel.Gui.MainMenu
{
    public class CreditsGui : QuickMainMenu
    {
        /// <summary>
        /// Layout values between 0 and 1, passed with screenArea as the top-left and bottom-right
        /// corners of elements.
        /// </summary>
        private const float startHeight = 0.28f;
        private const float labelBottom = 0.32f;
        private const float labelLeft = 0.25f;
        private const float labelRight = 0.45f;
        private const float nameLeft = 0.48f;
        private const float nameRight = 0.78f;
        private const float labelIntervalLeft = 0.22f;
        private const float rightBorder = 0.66999996f;
        private const float labelInterval = 0.041f;
        private const float copyrightLeft = 0.41f;
        private const float copyrightRight = 0.61f;
        private const float labelLabelLeft = 0.01f;
        private const float labelLabelRight = 0.30f;

        /// <summary>
        /// When true, leaving this screen goes to the Help menu instead of the base back behaviour;
        /// nothing in this class sets it.
        /// </summary>
        public bool FromHelp = false;

        /// <summary>
        /// Headings and names are kept in separate lists so that each list can use its own font.
        /// </summary>
        private List<ZLabel> creditsLabels = new List<ZLabel>();
        private List<ZLabel> names = new List<ZLabel>();
        private int creditFont, nameFont;
        private Background logo;

        public CreditsGui(SpriteBatch spriteBatch, ContentManager content)
            : base(spriteBatch, content)
        { }

        public override void Initialize()
        {
            base.Initialize();

            creditFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenufont");
            nameFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenuscore");

            menuIndexShift = 1;

            // Runs last, so both font handles already exist when the labels that use them are
            // built.
            AddCreditsLabels();
        }

        /// <summary>
        /// Casts the index back to the button enum; Back is its only member, so any other index
        /// does nothing.
        /// </summary>
        protected override void ButtonPressed(int i)
        {
            NewGameButtonEnum e = (NewGameButtonEnum)i;
            switch (e)
            {
                case NewGameButtonEnum.Back:
                    GoBack();
                    break;
            }
        }

        protected override string MenuTitle
        {
            get { return "Credits"; }
        }

        /// <summary>
        /// The flag is cleared right after it is read, so a later visit that doesn't set it again
        /// shows Back.
        /// </summary>
        public override void Selected()
        {
            Select(buttons[0]);
            if (StupidLinker.FromGameCleared)
            {
                buttons[0].Text = "Return to main menu";
                StupidLinker.FromGameCleared = false;
            }
            else
            {
                buttons[0].Text = "Back";
            }
        }

        /// <summary>
        /// Back is the enum's only member, so this yields a single index, 0.
        /// </summary>
        protected override Array GetButtonIndexes()
        {
            return Enum.GetValues(typeof(NewGameButtonEnum));
        }

        /// <summary>
        /// With Index 7.5 each button's top is buttonTop + 0.405 and its bottom buttonTop + 0.459,
        /// spanning 0.25 to 0.75 across.
        /// </summary>
        protected override void AddButtons()
        {
            foreach (int i in this.GetButtonIndexes())
            {
                var Index = 7.5f;
                buttons.Add(new MenuTextButton(screenArea, new Vector2(labelLeft, buttonTop + Index * 0.054f), new Vector2(0.75f, buttonTop + Index * 0.054f + 0.054f),
                    buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, GetText(i)) { Alignment = Alignment.FullFill });
                buttons[0].SetClickSound("menucancelsound");
            }

            foreach (CombinedButton button in this.buttons)
            {
                AddElement(button);
            }
        }

        /// <summary>
        /// Button text is the enum member name with underscores turned into spaces, so Back reads
        /// "Back" until Selected relabels it.
        /// </summary>
        protected override string GetText(int index)
        {
            NewGameButtonEnum e = (NewGameButtonEnum)index;
            return e.ToString().Replace("_", " ");
        }

        /// <summary>
        /// Each row starts at 0.4235, is 0.04 tall and moves down by labelInterval (0.041) times a
        /// factor; for example, factor 2.2 adds 0.0902, which puts Music at 0.5137 to 0.5537 with
        /// its name on the same row.
        /// </summary>
        private void AddCreditsLabels()
        {
            // Headings span 0.25 to 0.30 across, and names span nameLeft to nameRight (0.48 to
            // 0.78).
            creditsLabels.Add(new ZLabel(screenArea, creditFont) { PosTopLeft = new Vector2(labelLeft, 0.4235f), PosBotRight = new Vector2(labelLabelRight, 0.4635f),
                Text = "Created by" });
            creditsLabels.Add(new ZLabel(screenArea, creditFont) { PosTopLeft = new Vector2(labelLeft, 0.4235f + labelInterval * 2.2f), PosBotRight = new Vector2(labelLabelRight, 0.4635f + labelInterval * 2.2f),
                Text = "Music", Visible = true });

            creditsLabels.Add(new ZLabel(screenArea, creditFont) { PosTopLeft = new Vector2(labelLeft, 0.4235f + labelInterval * 3.4f), PosBotRight = new Vector2(labelLabelRight, 0.4635f + labelInterval * 3.4f),
                Text = "Special thanks" });

            // Names at factors 0 and 0.9 sit beside the first heading, and those at 3.4 through
            // 6.1 sit beside Special thanks.
            names.Add(new ZLabel(screenArea, nameFont) { PosTopLeft = new Vector2(nameLeft, 0.4235f), PosBotRight = new Vector2(nameRight, 0.4635f),
                Text = "Alex Example" });
            names.Add(new ZLabel(screenArea, nameFont) { PosTopLeft = new Vector2(nameLeft, 0.4235f + labelInterval * 0.9f), PosBotRight = new Vector2(nameRight, 0.4635f + labelInterval * 0.9f),
                Text = "Sam Sample", Visible = true });
            names.Add(new ZLabel(screenArea, nameFont) { PosTopLeft = new Vector2(nameLeft, 0.4235f + labelInterval * 2.2f), PosBotRight = new Vector2(nameRight, 0.4635f + labelInterval * 2.2f),
                Text = "Chris Placeholder" });
            names.Add(new ZLabel(screenArea, nameFont) { PosTopLeft = new Vector2(nameLeft, 0.4235f + labelInterval * 3.4f), PosBotRight = new Vector2(nameRight, 0.4635f + labelInterval * 3.4f),
                Text = "Jordan Doe", Visible = true });
            names.Add(new ZLabel(screenArea, nameFont)
            {
                PosTopLeft = new Vector2(nameLeft, 0.4235f + labelInterval * 4.3f), PosBotRight = new Vector2(nameRight, 0.4635f + labelInterval * 4.3f),
                Text = "(for his help with graphics)"
            });
            names.Add(new ZLabel(screenArea, nameFont) { PosTopLeft = new Vector2(nameLeft, 0.4235f + labelInterval * 5.2f), PosBotRight = new Vector2(nameRight, 0.4635f + labelInterval * 5.2f),
                Text = "Taylor Tester", Visible = true });
            names.Add(new ZLabel(screenArea, nameFont) {
                PosTopLeft = new Vector2(nameLeft, 0.4235f + labelInterval * 6.1f), PosBotRight = new Vector2(nameRight, 0.4635f + labelInterval * 6.1f),
                Text = "(for helping with the final release)" });

            creditsLabels.Add(new ZLabel(screenArea, creditFont) { PosTopLeft = new Vector2(0.43f, 0.4235f + labelInterval * 7.5f), PosBotRight = new Vector2(0.63f, 0.4635f + labelInterval * 7.5f),
                Text = "(c) Placeholder Games 2012" });

            // The logo covers 0.24 to 0.44 across and 0.7 to 0.82 down.
            logo = new Background(screenArea, StupidTextureLinker.LoadTexture("logo", TextureType.Sprite))
            {
                PosTopLeft = new Vector2(0.24f, 0.7f), PosBotRight = new Vector2(0.44f, 0.82f),
                Alignment = Alignment.VerticalCenter | Alignment.VerticalFill
            };

            foreach (var label in creditsLabels)
            {
                AddElement(label);
            }
            foreach (var label in names)
            {
                AddElement(label);
            }
            this.AddElement(logo);
        }

        /// <summary>
        /// FromHelp changes only where the screen returns to.
        /// </summary>
        protected override void GoBack()
        {
            if (FromHelp)
            {
                MenuPosition = Screen.MainMenuPosition.Help;
            }
            else
            {
                base.GoBack();
            }
        }

        /// <summary>
        /// A new member would get a button through GetButtonIndexes and AddButtons, but
        /// ButtonPressed reacts only to Back.
        /// </summary>
        private enum NewGameButtonEnum
        {
            Back
        }
    }
}
