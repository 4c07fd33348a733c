/*
 * Shows a static help page for story mode, laid out like the other mode help pages: a title,
 * bulleted scoring rules, a four-row difficulty multiplier table and a Back button, all built once
 * in Initialize. Input goes to the base class before the Back button is checked; activating the
 * button, like any other call to GoBack, sets MenuPosition to Help. Selected focuses the Back
 * button, so it relies on Initialize having created it.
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
    public class HelpStoryMode : BaseMainMenuGui
    {
        /// <summary>
        /// startHeight and buttonBottom are the top and bottom of the Normal row; the other rows
        /// are offset by multiples of buttonInterval.
        /// </summary>
        private const float startHeight = 0.70f;
        private const float buttonBottom = 0.7450f;
        private const float buttonInterval = 0.05f;
        private const float settingsLabelLeft = 0.35f;
        private const float settingsLabelRight = 0.50f;
        /// <summary>
        /// Assigned in Initialize and read by HandleInput and Selected.
        /// </summary>
        private MenuTextButton cancelButton;

        public HelpStoryMode(SpriteBatch spriteBatch, ContentManager content, bool addToGraphics)
            : base(spriteBatch, content, addToGraphics)
        { }

        /// <summary>
        /// base.HandleInput runs first; the Back button's result is checked afterwards and triggers
        /// GoBack when true.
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

            // The title reuses buttonInterval as its top edge, giving a band from 0.05 to 0.12
            // across the full width.
            ZLabel label = new ZLabel(screenArea, floatHeaderTextFont)
            {
                PosTopLeft = new Vector2(0.0f, buttonInterval),
                PosBotRight = new Vector2(1.0f, 0.12f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                Text = "Story mode - gameplay"
            };
            AddElement(label);

            // The rules box covers 0.1 to 0.9 across and 0.15 to 0.6 down, ending where the
            // multiplier header begins; lines are wrapped by hand.
            label = new ZLabel(screenArea, tipFont)
            {
                PosTopLeft = new Vector2(0.1f, 0.15f),
                PosBotRight = new Vector2(0.9f, 0.6f),
                Alignment = Alignment.Left | Alignment.Top | Alignment.MaintainAspectRatio,
                Text = "- Points are given for destroying enemies and blowing them up quickly after they have been destroyed\n" +
                       "- Blowing up enemies quickly can be worth up to 2x of enemy's value. The multiplier adds another 1-10x based\n" +
                       "  on the multiplier's current value \n" +
                       "- MAX multiplier is worth 5x and BREAK multiplier is worth 10x bonus points \n" +
                       "- Increasing the multiplier to 3x turns the multiplier to MAX and destroying enemies with MAX\n" +
                       "  multiplier will eventually turn the multiplier to BREAK mode.\n" +
                       "- The explosions from destroyed enemies will harm other enemies near them. The power of the explosion is\n" +
                       "  amplified by the multiplier value\n" +
                       "- Rockets, bombs and missiles can also be destroyed by blowing up enemies near them with\n" +
                       "  high multiplier value\n" +
                       "- Gaining points will increase your ship's power level \n" +
                       "- Each level up lets you choose a new perk. When leveling up, new weapons will also unlock until level 8\n" +
                       "- Destroying bosses gives you new secondary weapons"
            };
            AddElement(label);

            label = new ZLabel(screenArea, floatHeaderTextFont)
            {
                PosTopLeft = new Vector2(0.0f, 0.6f),
                PosBotRight = new Vector2(1.0f, 0.65f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                Text = "Score multipliers:"
            };
            AddElement(label);

            // i picks the difficulty through the nested conditionals: 0 is Easy, 1 Normal, 2 Hard,
            // and anything else, here 3, Insane.
            for (int i = 0; i < 4; i++)
            {
                // Subtracting one puts Easy (i = 0) at 0.70 − 0.05 = 0.65, right below the header,
                // and Insane at 0.80 to 0.845, where the Back button begins.
                int shifter = i - 1;
                label = new ZLabel(screenArea, buttonFont2)
                {
                    PosTopLeft = new Vector2(settingsLabelLeft, startHeight + shifter * buttonInterval),
                    PosBotRight = new Vector2(settingsLabelRight, buttonBottom + shifter * buttonInterval),
                    Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                    Text = i == 2 ? "Hard:" : i == 1 ? "Normal:" : i == 0 ? "Easy:" : "Insane:"
                };
                AddElement(label);

                // Story multipliers from Easy to Insane are 0.5x, 1.0x, 1.3x and 2.0x; each value
                // label shares its row's vertical bounds with the name beside it.
                label = new ZLabel(screenArea, buttonFont2)
                {
                    PosTopLeft = new Vector2(settingsLabelRight, startHeight + shifter * buttonInterval),
                    PosBotRight = new Vector2(0.80f, buttonBottom + shifter * buttonInterval),
                    Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                    Text = i == 2 ? "1.3x" : i == 1 ? "1.0x" : i == 0 ? "0.5x" : "2.0x"
                };
                AddElement(label);
            }

            // The Back button spans 0.25 to 0.75 across and 0.845 to 0.899 down, below the table's
            // last row.
            cancelButton = new MenuTextButton(screenArea, new Vector2(0.25f, 0.8450f), new Vector2(0.75f, 0.8990f),
                buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, "Back");
            cancelButton.SetClickSound("menucancelsound");
            AddElement(cancelButton);
        }

        protected override void SetTooltip()
        {
            menuTips.Text = menuTips.Text = ZLib.WrapText("Return to help menu", 75, 2);
        }

        protected override string GetTipsKey()
        {
            return "";
        }

        /// <summary>
        /// Goes straight to Help rather than through base.GoBack.
        /// </summary>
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
