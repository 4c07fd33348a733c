/*
 * Base for menus made of a vertical column of text buttons under a pulsing title graphic.
 * Initialize builds the title images and header label, then calls AddButtons, which creates one
 * button per value from GetButtonIndexes, labelled by GetText. It also adds a version label built
 * from the executing assembly. Each frame, Update cross-fades the title and its glow, and
 * HandleInput reports every clicked button to ButtonPressed by its list position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DordeRel.Common;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.Graphics;
using Raldevel.Screen;
using Raldevel.Common;
using DordeRel.Input;
using System.Reflection;

namespace Raldevel.Gui.MainMenu
{
    public abstract class QuickMainMenu : BaseMainMenuGui
    {
        /// <summary>
        /// Layout in fractional screen positions: the first row starts at 0.42, and because the
        /// interval equals the height, rows touch with no gap.
        /// </summary>
        protected const float buttonTop = 0.42f;
        protected const float buttonHeight = 0.054f;
        protected const float buttonInterval = 0.054f;

        protected ZTexture header;
        protected ZTexture headerGlow;

        protected ZLabel menuHeader;

        /// <summary>
        /// Added to each index value before placing a button, which moves the column down by that
        /// many rows; GetText still receives the unshifted value.
        /// </summary>
        protected int menuIndexShift;

        /// <summary>
        /// Title pulse phase between 0 and 1, reversing direction at each end.
        /// </summary>
        private float time;
        private bool timeUp = true;

        /// <summary>
        /// Filled in AddButtons in GetButtonIndexes order; the list position is the index used by
        /// ButtonPressed, GetTipsKey and Selected.
        /// </summary>
        protected List<CombinedButton> buttons = new List<CombinedButton>();
        private ZLabel versionLabel;

        protected abstract void ButtonPressed(int i);

        protected abstract string MenuTitle
        {
            get;
        }

        protected abstract Array GetButtonIndexes();
        protected abstract string GetText(int index);

        protected QuickMainMenu(SpriteBatch spriteBatch, ContentManager content)
            : base(spriteBatch, content, true)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            // Labels are added first, so MenuTitle is read and the header added before any button.
            this.AddLabels();
            this.AddButtons();

            // The label text is built from the major, minor and build numbers of the executing
            // assembly; the revision number is left out.
            this.versionLabel = new ZLabel(this.screenArea, this.floatHeaderTextFont)
            {
                Alignment = Alignment.Left | Alignment.VerticalFill,
                PosTopLeft = new Vector2(0.85f, 0.95f),
                PosBotRight = new Vector2(1.0f, 0.98f),
                Color = new Color(new Vector3(0.75f)),
                Text = "v. " + Assembly.GetExecutingAssembly().GetName().Version.Major.ToString() + "." + Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString() + "." + Assembly.GetExecutingAssembly().GetName().Version.Build.ToString() + " Steam"
            };

            this.AddElement(this.versionLabel);
        }

        public override void HandleInput(IInputService input, int userIndex)
        {
            base.HandleInput(input, userIndex);

            // Every button is polled, so each button that reports a press in the same frame
            // reaches ButtonPressed. i is the list position, not the index value.
            for (int i = 0; i < this.buttons.Count; ++i)
            {
                if (this.buttons[i].HandleInput(input, userIndex))
                {
                    this.ButtonPressed(i);
                }
            }

            return;
        }

        protected void AddLabels()
        {
            // The header and its glow share the same rectangle, so they overlap exactly.
            this.header = new Background(this.screenArea, StupidTextureLinker.LoadTexture("saviorstext", TextureType.Sprite))
            {
                PosTopLeft = new Vector2(0, 0.05f),
                PosBotRight = new Vector2(1.0f, 0.22f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
            };

            this.headerGlow = new Background(this.screenArea, StupidTextureLinker.LoadTexture("saviorstextglow", TextureType.Sprite))
            {
                PosTopLeft = new Vector2(0, 0.05f),
                PosBotRight = new Vector2(1.0f, 0.22f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
            };

            this.menuHeader = new ZLabel(this.screenArea, this.floatHeaderTextFont)
            {
                PosTopLeft = new Vector2(0, 0.34f),
                PosBotRight = new Vector2(1.0f, buttonTop),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
            };

            // MenuTitle is read only once here, so later changes to it are not shown.
            this.menuHeader.Text = this.MenuTitle;

            // The glow is added before the header image.
            this.AddElement(this.headerGlow);
            this.AddElement(this.header);
            this.AddElement(this.menuHeader);
        }

        protected virtual void AddButtons()
        {
            var indexes = GetButtonIndexes();
            // Each index value is unboxed to int. Layout example with shift 0: value 0 spans y
            // 0.42 to 0.474, and value 2 spans 0.528 to 0.582.
            foreach (int index in indexes)
            {
                int newIndex = index + this.menuIndexShift;
                this.buttons.Add(new MenuTextButton(this.screenArea,
                                            new Vector2(0.25f, buttonTop + newIndex * buttonInterval),
                                            new Vector2(0.75f, buttonTop + newIndex * buttonInterval + buttonHeight),
                                            this.buttonNormal,
                                            this.buttonSelected,
                                            this.buttonPressed,
                                            this.buttonFont,
                                            this.buttonActiveFont,
                                            this.GetText(index))
                {
                    Alignment = Alignment.FullFill
                });
            }

            // The last added button gets the cancel sound; GetButtonIndexes must yield at least
            // one value, or this index is out of range.
            buttons[buttons.Count-1].SetClickSound("menucancelsound");

            foreach (var button in buttons)
            {
                this.AddElement(button);
            }
        }

        public override void Update(ZGameTime zTime)
        {
            // The pulse advances by a fifth of zTime.F, so a full rise takes five times as many
            // updates as ControllerSelectGui's label pulse.
            float deltaTime = zTime.F / 5.0f;

            if (this.timeUp)
            {
                this.time += deltaTime;
                if (time > 1)
                {
                    this.time = 1;
                    this.timeUp = !this.timeUp;
                }
            }
            else
            {
                this.time -= deltaTime;
                if (time < 0)
                {
                    this.time = 0;
                    this.timeUp = !this.timeUp;
                }
            }

            // The glow uses 1 - time and the header uses time, so one brightens as the other dims;
            // each SinLerp result is halved and then raised by 0.5.
            this.headerGlow.Color = new Color(Vector3.One * ((ZMath.SinLerp(0, 1, 1.0f - this.time) / 2) + 0.5f));
            this.header.Color = new Color(Vector3.One * ((ZMath.SinLerp(0, 1, this.time) / 2) + 0.5f));

            // The base update runs after the colors are set.
            base.Update(zTime);

            this.SetTooltip();
        }

        protected override string GetTipsKey()
        {
            // The tip key is the text of the first selected button. GetText receives the list
            // position, which equals the index value only when the values run 0, 1, 2 in order.
            for (int i = 0; i < this.buttons.Count; ++i)
            {
                if (this.buttons[i].Selected)
                {
                    return this.GetText(i);
                }
            }

            // With no button selected, subclasses can supply a key through GetTipsKey2. The
            // default empty key clears the tip unless the dictionary has an entry for it.
            return GetTipsKey2();
        }
        protected virtual string GetTipsKey2()
        {
            return "";
        }

        public override void Selected()
        {
            // Falls back to the second button when the first is disabled, so a page whose first
            // button can be disabled needs at least two buttons. SelectSoundPlayed is set before
            // Select is called.
            if (this.buttons[0].Enabled)
            {
                this.buttons[0].SelectSoundPlayed = true;
                this.Select(this.buttons[0]);
            }
            else
            {
                this.buttons[1].SelectSoundPlayed = true;
                this.Select(this.buttons[1]);
            }

            return;
        }
    }
}
