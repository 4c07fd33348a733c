/*
 * Shows a static help page for arcade mode. Initialize places a title, a block of bulleted rules,
 * a score multiplier table for four difficulties and a Back button. HandleInput lets the base
 * class process input first and then checks the Back button, which, like GoBack, returns the menu
 * to Help. Selected gives the Back button focus, so Initialize has to run before Selected or
 * HandleInput.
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
    public class HelpArcadeMode : BaseMainMenuGui
    {
        /// <summary>
        /// These set the multiplier table's row geometry: startHeight and buttonBottom are the
        /// Normal row's top and bottom, other rows move by buttonInterval, and the two label values
        /// bound the difficulty name column.
        /// </summary>
        private const float startHeight = 0.70f;
        private const float buttonBottom = 0.7450f;
        private const float buttonInterval = 0.05f;
        private const float settingsLabelLeft = 0.35f;
        private const float settingsLabelRight = 0.50f;
        /// <summary>
        /// Created in Initialize and used directly by HandleInput and Selected.
        /// </summary>
        private MenuTextButton cancelButton;

        public HelpArcadeMode(SpriteBatch spriteBatch, ContentManager content, bool addToGraphics)
            : base(spriteBatch, content, addToGraphics)
        { }

        /// <summary>
        /// When the Back button reports activation, GoBack moves the menu to Help.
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

            // buttonInterval (0.05) also serves as the title's top edge; the title spans the full
            // width down to 0.12.
            ZLabel label = new ZLabel(screenArea, floatHeaderTextFont)
            {
                PosTopLeft = new Vector2(0.0f, buttonInterval),
                PosBotRight = new Vector2(1.0f, 0.12f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                Text = "Arcade mode - gameplay"
            };
            AddElement(label);

            // Rules are broken by hand with newlines, and continuation lines start with two spaces
            // so they line up under the bullet text.
            label = new ZLabel(screenArea, tipFont)
            {
                PosTopLeft = new Vector2(0.1f, 0.15f),
                PosBotRight = new Vector2(0.9f, 0.6f),
                Alignment = Alignment.Left | Alignment.Top | Alignment.MaintainAspectRatio,
                Text = "- Much harder than the other modes. Even normal difficulty can be extremely challenging\n" +
                       "- Your hull takes a durability hit every time you get hit when the shield is down. The amount of hits your hull can take is very limited\n" +
                       "- Your ship will automatically level up instead of being based on score\n" +
                       "- Destroyed enemies give point items based on the current multiplier value\n" +
                       "- Point items increase MAX and BREAK multiplier based on the items' original value and give\n" +
                       "  points based on the current multiplier value\n" +
                       "- Point items glow for a moment after appearing and collecting them while glowing will\n" +
                       "  give double multiplier increase and points\n" +
                       "- Most boss type enemies drop an extra hull durability when they are destroyed\n" +
                       "- Hull durability is increased by gaining points all the way up to 8\n" +
                       "- Extra hull durability acquired after 8 is converted to points\n" +
                       "- A score bonus is given for each stage that is cleared without taking hits\n" +
                       "- Rockets, bombs and missiles destroyed by explosions give points based on the multiplier value"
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

            // Builds four rows of two labels each, the difficulty name on the left and its score
            // multiplier on the right.
            for (int i = 0; i < 4; i++)
            {
                // shifter runs from -1 to 2, giving Easy 0.65–0.695, Normal 0.70–0.745, Hard
                // 0.75–0.795 and Insane 0.80–0.845, so Easy starts just under the header that ends
                // at 0.65 and Insane ends where the Back button starts.
                int shifter = i - 1;
                // The nested conditionals map i to a difficulty: 0 is Easy, 1 Normal, 2 Hard, and
                // any other value, here 3, Insane.
                label = new ZLabel(screenArea, buttonFont2)
                {
                    PosTopLeft = new Vector2(settingsLabelLeft, startHeight + shifter * buttonInterval),
                    PosBotRight = new Vector2(settingsLabelRight, buttonBottom + shifter * buttonInterval),
                    Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                    Text = i == 2 ? "Hard:" : i == 1 ? "Normal:" : i == 0 ? "Easy:" : "Insane:"
                };
                AddElement(label);

                // The value column runs from settingsLabelRight to 0.80; arcade multipliers from
                // Easy to Insane are 0.25x, 1.0x, 2.0x and 4.0x.
                label = new ZLabel(screenArea, buttonFont2)
                {
                    PosTopLeft = new Vector2(settingsLabelRight, startHeight + shifter * buttonInterval),
                    PosBotRight = new Vector2(0.80f, buttonBottom + shifter * buttonInterval),
                    Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                    Text = i == 2 ? "2.0x" : i == 1 ? "1.0x" : i == 0 ? "0.25x" : "4.0x"
                };
                AddElement(label);
            }

            cancelButton = new MenuTextButton(screenArea, new Vector2(0.25f, 0.8450f), new Vector2(0.75f, 0.8990f),
                buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, "Back");
            cancelButton.SetClickSound("menucancelsound");
            AddElement(cancelButton);
        }

        /// <summary>
        /// Tooltip text is fixed, since the only action here is returning to Help.
        /// </summary>
        protected override void SetTooltip()
        {
            menuTips.Text = menuTips.Text = ZLib.WrapText("Return to help menu", 75, 2);
        }

        protected override string GetTipsKey()
        {
            return "";
        }

        /// <summary>
        /// Sets the target directly instead of calling base.GoBack, so Back always lands on the
        /// Help menu.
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
