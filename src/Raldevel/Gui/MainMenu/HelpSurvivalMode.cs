/*
 * Shows a static help page for survival mode. Initialize adds a title, a list of hull repair and
 * scoring rules, a table of score multipliers per difficulty and a Back button. Input is passed to
 * the base class and then to the Back button, whose activation calls GoBack to switch MenuPosition
 * to Help. Selected moves focus to that button, which exists only after Initialize.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.Graphics;
using Microsoft.Xna.Framework.Audio;
using DordeRel.Input;
using DordeRel.Common;

namespace Raldevel.Gui.MainMenu
{
    public class HelpSurvivalMode : BaseMainMenuGui
    {
        /// <summary>
        /// Bounds of the multiplier table's Normal row; each other row is shifted by buttonInterval
        /// (0.05).
        /// </summary>
        private const float startHeight = 0.70f;
        private const float buttonBottom = 0.7450f;
        private const float buttonInterval = 0.05f;
        private const float settingsLabelLeft = 0.35f;
        private const float settingsLabelRight = 0.50f;
        private MenuTextButton cancelButton;

        public HelpSurvivalMode(SpriteBatch spriteBatch, ContentManager content, bool addToGraphics)
            : base(spriteBatch, content, addToGraphics)
        { }

        /// <summary>
        /// cancelButton is set in Initialize, so input handling requires Initialize to have run; a
        /// true return from its HandleInput means Back was activated.
        /// </summary>
        public override void HandleInput(IInputService input, int userIndex)
        {
            base.HandleInput(input, userIndex);
            if (cancelButton.HandleInput(input, userIndex))
            {
                GoBack();
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            ZLabel label = new ZLabel(screenArea, floatHeaderTextFont)
            {
                PosTopLeft = new Vector2(0.0f, buttonInterval),
                PosBotRight = new Vector2(1.0f, 0.12f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                Text = "Survival mode - gameplay"
            };
            AddElement(label);

            // Each rule, including the last, ends with a newline; the box spans 0.1 to 0.9 across
            // and 0.15 to 0.6 down, above the table header.
            label = new ZLabel(screenArea, tipFont)
            {
                PosTopLeft = new Vector2(0.1f, 0.15f),
                PosBotRight = new Vector2(0.9f, 0.6f),
                Alignment = Alignment.Left | Alignment.Top | Alignment.MaintainAspectRatio,
                Text = "- Hull durability remains from stage to stage\n" +
                       "- No perks or weapon selection\n" +
                       "- Same score mechanics as story mode, except for hull repair bonus \n" +
                       "- Each ship level up gives 15% hull repair \n" +
                       "- Each stage clear gives 15% hull repair\n" +
                       "- Hull repair converts to points when your hull is full. The repair bonus is based on your ship's power level \n" +
                       "- Points gained from hull repair will not help in increasing your ship level\n"
            };
            AddElement(label);

            // The header band runs from 0.6 to 0.65, directly above the first table row.
            label = new ZLabel(screenArea, floatHeaderTextFont)
            {
                PosTopLeft = new Vector2(0.0f, 0.6f),
                PosBotRight = new Vector2(1.0f, 0.65f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                Text = "Score multipliers:"
            };
            AddElement(label);

            // Four rows with shifter from -1 to 2 put the tops at 0.65, 0.70, 0.75 and 0.80 for
            // Easy, Normal, Hard and Insane, each row 0.045 tall.
            for (int i = 0; i < 4; i++)
            {
                int shifter = i - 1;
                label = new ZLabel(screenArea, buttonFont2)
                {
                    PosTopLeft = new Vector2(settingsLabelLeft, startHeight + shifter * buttonInterval),
                    PosBotRight = new Vector2(settingsLabelRight, buttonBottom + shifter * buttonInterval),
                    Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                    Text = i == 2 ? "Hard:" : i == 1 ? "Normal:" : i == 0 ? "Easy:" : "Insane:"
                };
                AddElement(label);

                // Survival uses the same values as story mode: 0.5x Easy, 1.0x Normal, 1.3x Hard
                // and 2.0x Insane, in a column from 0.50 to 0.80.
                label = new ZLabel(screenArea, buttonFont2)
                {
                    PosTopLeft = new Vector2(settingsLabelRight, startHeight + shifter * buttonInterval),
                    PosBotRight = new Vector2(0.80f, buttonBottom + shifter * buttonInterval),
                    Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                    Text = i == 2 ? "1.3x" : i == 1 ? "1.0x" : i == 0 ? "0.5x" : "2.0x"
                };
                AddElement(label);
            }

            // The Back button sits below the table, 0.845 to 0.899 down, and uses the cancel click
            // sound.
            cancelButton = new MenuTextButton(screenArea, new Vector2(0.25f, 0.8450f), new Vector2(0.75f, 0.8990f),
                buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, "Back");
            cancelButton.SetClickSound("menucancelsound");
            AddElement(cancelButton);
        }

        /// <summary>
        /// The tooltip names the only destination this page offers.
        /// </summary>
        protected override void SetTooltip()
        {
            menuTips.Text = menuTips.Text = ZLib.WrapText("Return to help menu", 75, 2);
        }

        protected override string GetTipsKey()
        {
            return "";
        }

        protected override void GoBack()
        {
            this.MenuPosition = Screen.MainMenuPosition.Help;
        }

        public override void Selected()
        {
            this.cancelButton.Select();
        }
    }
}
