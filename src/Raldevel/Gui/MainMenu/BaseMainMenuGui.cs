/*
 * Shared base for main menu pages. Initialize gets integer handles from StupidTextureLinker for
 * the button textures, the combo arrow textures and the fonts. It then builds a tip label over a
 * darkened strip across the bottom tenth of the screen and adds a cursor. Each Update refreshes
 * the tip text by asking the subclass for a key through GetTipsKey and looking that key up in the
 * tooltip dictionary. HandleInput hides the cursor on menu up or down and, while backAllowed is
 * set, calls GoBack on cancel, which only assigns MenuPosition.
 */
using System.Collections.Generic;
using DordeRel.Common;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.GUI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DordeRel.Input;
using DordeRel.Graphics;

namespace Raldevel.Gui.MainMenu
{
    public abstract class BaseMainMenuGui : InputUIManager
    {
        /// <summary>
        /// Written by GoBack and by subclasses to name the menu page to move to; nothing in this
        /// class acts on the value beyond assigning it.
        /// </summary>
        public Screen.MainMenuPosition MenuPosition;

        /// <summary>
        /// Tip texts keyed by whatever GetTipsKey returns; assigned in Initialize, so it stays null
        /// until Initialize has run.
        /// </summary>
        protected Data.SerializableDictionary<string, string> tipsDictionary;

        /// <summary>
        /// Texture handles returned by StupidTextureLinker.LoadTexture rather than texture objects;
        /// QuickMainMenu passes these three to every menu button it creates.
        /// </summary>
        protected int buttonNormal;
        protected int buttonSelected;
        protected int buttonPressed;

        /// <summary>
        /// Six handles in a fixed order: left normal, selected and pressed at positions 0 to 2,
        /// then right normal, selected and pressed at 3 to 5.
        /// </summary>
        protected List<int> comboTextureList;

        /// <summary>
        /// Font handles from StupidTextureLinker.LoadFont, each loaded from a file under
        /// UIManager.fontsFolder.
        /// </summary>
        protected int buttonFont;
        protected int buttonFont2;
        protected int buttonActiveFont;

        protected int floatHeaderTextFont;
        protected int floatTopicTextFont;
        protected int tipFont;

        protected ZTexture darkener;
        protected ZLabel menuTips;
        protected ZCursor cursor;

        /// <summary>
        /// When false, cancel input is ignored in HandleInput and GoBack is never called from it.
        /// </summary>
        protected bool backAllowed = true;

        public BaseMainMenuGui(SpriteBatch spriteBatch, ContentManager content, bool addToGraphics)
            : base(spriteBatch, content, addToGraphics)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            this.tipsDictionary = Data.SerializableDictionary<string, string>.Tooltips();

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

            this.tipFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "description-font");

            this.buttonFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "MainMenuFont");
            this.buttonFont2 = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenufont");
            this.buttonActiveFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "menuselect");
            this.floatHeaderTextFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "MainMenuHeader");
            this.floatTopicTextFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "MainMenuTopic");

            // The tip label spans x 0.05 to 0.95 and y 0.9 to 0.995 in fractional positions. That
            // places it inside the darkener strip, which covers the full width from 0.9 to 1.
            this.menuTips = new ZLabel(this.screenArea, this.tipFont)
            {
                PosTopLeft = new Vector2(0.05f, 0.9f),
                PosBotRight = new Vector2(0.95f, 0.995f),
                Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
            };

            // Starts empty; SetTooltip fills it in on the first Update.
            this.menuTips.Text = "";

            this.darkener = new Background(this.screenArea, StupidTextureLinker.LoadTexture("Darkener", TextureType.Sprite))
            {
                PosTopLeft = new Vector2(0, 0.9f),
                PosBotRight = new Vector2(1, 1),
                Alignment = Alignment.FullFill
            };

            // The darkener is added before the tip label, so it comes earlier in the element list.
            this.AddElement(this.darkener);
            this.AddElement(this.menuTips);

            this.cursor = new ZCursor(this.screenArea, DordeRel.Graphics.StupidTextureLinker.LoadTexture("cursor", TextureType.Sprite), 0.5f);
            this.AddElement(this.cursor);
        }

        public override void Update(ZGameTime zTime)
        {
            base.Update(zTime);

            // Tip text is recomputed every frame, so it follows the current selection without any
            // separate change tracking.
            this.SetTooltip();
        }

        /// <summary>
        /// Gets the tip key based on selected item
        /// </summary>
        protected abstract string GetTipsKey();

        /// <summary>
        /// Sets the tip based on the selected item
        /// </summary>
        protected virtual void SetTooltip()
        {
            // The key comes from the subclass. When the dictionary has no entry for it, the label
            // is cleared rather than keeping the previous tip.
            string tipKey = this.GetTipsKey();

            if (this.tipsDictionary.ContainsKey(tipKey))
            {
                this.menuTips.Text = ZLib.WrapText(this.tipsDictionary[tipKey], 75, 2);
            }
            else
            {
                this.menuTips.Text = "";
            }
        }

        public override void HandleInput(IInputService input, int userIndex)
        {
            base.HandleInput(input, userIndex);

            // Menu navigation hides the pointer cursor; nothing in this class sets it visible
            // again.
            if (input.IsMenuDown(userIndex) || input.IsMenuUp(userIndex))
            {
                this.cursor.Visible = false;
            }

            // Cancel is checked only after base input handling and only while backAllowed is true.
            if (this.backAllowed && input.IsMenuCancel(userIndex))
            {
                this.GoBack();
            }
        }

        /// <summary>
        /// In each menu, special keyhandling for back.
        /// </summary>
        protected virtual void GoBack()
        {
            // Default back target; subclasses override this to go somewhere other than the main
            // menu.
            this.MenuPosition = Screen.MainMenuPosition.MainMenu;
        }

        /// <summary>
        /// Abstract hook for putting focus on the page; QuickMainMenu implements it by selecting
        /// its first enabled button.
        /// </summary>
        public abstract void Selected();
    }
}
