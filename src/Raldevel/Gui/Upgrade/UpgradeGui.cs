/*
 * Base for the upgrade menu screens. It holds the shared layout values, textures, fonts, tooltip
 * label, header and cursor, and gives subclasses the player index and the upgrade service.
 * Initialize must run before a subclass builds its buttons, because it fetches the services, loads
 * the assets and picks the layout. Single player gets one full-height column, while in co-op each
 * player gets the top or bottom half. Subclasses supply HeaderText and Selected and may extend
 * GoBack, which sets MenuPosition to MainUpgrade.
 */
using System.Collections.Generic;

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

using Raldevel.Player;

namespace Raldevel.Gui.Upgrade
{
    public abstract class UpgradeGui : InputUIManager
    {
        /// <summary>
        /// Written by GoBack; nothing in this class reads it.
        /// </summary>
        public UpgradeMenuPosition MenuPosition;
        
        protected ZLabel menuHeader;
        protected const string returnToMainMenu = "Return to main menu.";

        protected SerializableDictionary<string, string> tipsDictionary;

        protected int clickSound;
        protected int buttonNormal;
        protected int buttonSelected;
        protected int buttonPressed;
        protected int buttonFont;
        protected int buttonActiveFont;

        /// <summary>
        /// Wrap limits passed to ZLib.WrapText for tips. Initialize replaces these defaults in both
        /// the single-player and co-op branches.
        /// </summary>
        protected int tipRows = 40;
        protected int tipLines = 15;

        protected int floatHeaderTextFont;

        protected int goldMenuFont;
        protected int goldScoreFont;
        protected int goldMenuSelectFont;

        protected List<int> comboTextureList;

        /// <summary>
        /// Layout values are fractions of screenArea. Initialize overrides them in co-op, and
        /// subclasses read them after base.Initialize.
        /// </summary>
        protected float buttonTop = 0.1f;
        protected float buttonHeight = 0.054f;
        protected float buttonInterval = 0.056f;
        protected float buttonLeft = 0.05f;
        protected float buttonRight = 0.45f;

        protected string clickSoundText = "menuclicksound";

        protected ZTexture darkener;

        protected int floatTopicTextFont;

        protected ZLabel menuTips;

        protected IRaldevelPlayerUpgradeService playerService;
        private int tipFont;

        /// <summary>
        /// The player this screen serves. It is used for GameData lookups and, in co-op, to pick
        /// the half of the screen.
        /// </summary>
        protected int userIndexStored;

        protected ZCursor cursor;

        public UpgradeGui(SpriteBatch spriteBatch, ContentManager content, int userIndex)
            : base(spriteBatch, content, true)
        {
            userIndexStored = userIndex;
        }

         

        public abstract string HeaderText
        {
            get;
        }

        public override void HandleInput(IInputService input, int userIndex)
        {
            // Shared handling for the weapon screens; PerkTreeGui does not call this and repeats
            // the cancel and cursor steps itself.
            base.HandleInput(input, userIndex);

            if (input.IsMenuDown(userIndex) || input.IsMenuUp(userIndex))
            {
                // Keyboard or pad navigation hides the mouse cursor.
                cursor.Visible = false;
            }

            if (input.IsMenuCancel(userIndex))
            {
                GoBack();
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            IGraphicsContainerService graphicsService = (IGraphicsContainerService)Z.Services.GetService(
                typeof(IGraphicsContainerService));

            // Keeps the UI area's width and height but moves its origin to zero.
            screenArea = graphicsService.UIArea.Bounds;
            screenArea.X = 0;
            screenArea.Y = 0;

            // Fetched here rather than in the constructor, so subclasses may use playerService
            // only after base.Initialize.
            playerService = (IRaldevelPlayerUpgradeService)Z.Services.GetService(typeof(IRaldevelPlayerUpgradeService));

            tipsDictionary = SerializableDictionary<string, string>.Tooltips();

            comboTextureList = new List<int>();
            comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/leftactionnormal", TextureType.Sprite));
            comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/leftactionselected", TextureType.Sprite));
            comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/leftactionpressed", TextureType.Sprite));
            comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/rightactionnormal", TextureType.Sprite));
            comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/rightactionselected", TextureType.Sprite));
            comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/rightactionpressed", TextureType.Sprite));

            buttonNormal = StupidTextureLinker.LoadTexture("buttons/emptytexture", TextureType.Sprite);
            buttonSelected = StupidTextureLinker.LoadTexture("buttons/menubuttonselected", TextureType.Sprite);
            buttonPressed = StupidTextureLinker.LoadTexture("buttons/menubuttonpressed", TextureType.Sprite);
            
            goldMenuFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenugoldfont");
            goldMenuSelectFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "goldfontselect");
            goldScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscoregold");

            
            tipFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "description-font");

            buttonFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenufont");
            buttonActiveFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "menuselect");

            floatHeaderTextFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "MainMenuHeader");
            floatTopicTextFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "MainMenuTopic");

            ISoundService soundPlayService = Z.Services.GetService(typeof(ISoundService)) as ISoundService;
            clickSound = soundPlayService.RegisterImportantSounds(clickSoundText);

            menuTips = new ZLabel(screenArea, tipFont)
            {
                Alignment = Alignment.Left | Alignment.Top | Alignment.MaintainAspectRatio,
                Text = ""
            };
         

            if (!GameData.GetData.Coop)
            {
                menuTips.PosTopLeft = new Vector2(0.075f, 0.6f);
                menuTips.PosBotRight = new Vector2(0.475f, 1f);
                tipRows = 50;
                tipLines = 12;
            }
            else
            {
                // Co-op stacks the players: player 0's buttons start at 0.09 and player 1's at
                // 0.59. Row height and spacing are 60 percent of the single-player values; for
                // example, 0.054 times 0.6 gives 0.0324.
                buttonTop = 0.09f + userIndexStored * 0.5f;
                buttonHeight = 0.0324f;
                buttonInterval = 0.0336f;
                buttonLeft = 0.025f;
                buttonRight = 0.275f;
                tipRows = 30;
                tipLines = 12;

                // The tip box sits to the right of the buttons, in the same half of the screen as
                // the player's buttons.
                if (userIndexStored == 0)
                {
                    menuTips.PosTopLeft = new Vector2(0.3f, 0.025f);
                    menuTips.PosBotRight = new Vector2(0.525f, 0.425f);
                }
                else
                {
                    menuTips.PosTopLeft = new Vector2(0.3f, 0.575f);
                    menuTips.PosBotRight = new Vector2(0.525f, 0.975f);
                }
            }
            // Placed from the final buttonTop, from 0.08 to 0.02 above it, so it must come after
            // the co-op branch. In single player it spans 0.02 to 0.08.
            menuHeader = new ZLabel(screenArea, floatHeaderTextFont)
            {
                PosTopLeft = new Vector2(buttonLeft, buttonTop - 0.08f),
                PosBotRight = new Vector2(buttonRight, buttonTop - 0.02f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
            };
            AddElement(menuHeader);

            // HeaderText is virtual and read here, before the rest of the subclass's Initialize
            // runs, so overrides must not rely on fields the subclass sets up later.
            menuHeader.Text = HeaderText;

            // Previews both weapons when a screen initialises; the weapon screens switch to main
            // or rear in Selected.
            playerService.ChangeWeaponry(WeaponsFiring.Both);

            AddElement(menuTips);

            cursor = new ZCursor(screenArea, StupidTextureLinker.LoadTexture("cursor", TextureType.Sprite), 0.5f);
            AddElement(cursor);

         
        }

        virtual protected void GoBack()
        {
            // Subclass overrides call this last, after restoring their own state.
            MenuPosition = UpgradeMenuPosition.MainUpgrade;
        }

        public abstract void Selected();
    

    }
}
