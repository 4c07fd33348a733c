using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.GUI;
using DordeRel.Graphics;
using DordeRel.Input;
using DordeRel.Screen;
using Raldevel.Result;
using Raldevel.Story;
using Alignment = DordeRel.GUI.Alignment;

namespace Raldevel.Gui
{
    /// <summary>
    /// Asks whether to watch a downloaded replay; State tells the answer. Yes starts the replay from its first stage.
    /// </summary>
    public class ReplayConfirmation : InputUIManager
    {
        public enum ButtonState
        {
            None,
            Yes,
            No
        }

        private readonly string replayName;
        private MenuTextButton yesButton, noButton;

        public ButtonState State { get; private set; }

        public ReplayConfirmation(SpriteBatch spriteBatch, ContentManager content, string replayName)
            : base(spriteBatch, content, false)
        {
            this.replayName = replayName;
        }

        public override void Initialize()
        {
            base.Initialize();
            int normal = StupidTextureLinker.LoadTexture("buttons/emptytexture", TextureType.Sprite);
            int selectedTexture = StupidTextureLinker.LoadTexture("buttons/menubuttonselected", TextureType.Sprite);
            int pressed = StupidTextureLinker.LoadTexture("buttons/menubuttonpressed", TextureType.Sprite);
            int font = StupidTextureLinker.LoadFont(fontsFolder + "upgrademenufont");
            int selectedFont = StupidTextureLinker.LoadFont(fontsFolder + "menuselect");

            AddElement(new ZLabel(screenArea, StupidTextureLinker.LoadFont(fontsFolder + "MainMenuHeader"))
            {
                PosTopLeft = new Vector2(0.1f, 0.3f),
                PosBotRight = new Vector2(0.9f, 0.38f),
                Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
                Text = "Watch replay " + replayName + "?"
            });
            yesButton = new MenuTextButton(screenArea, new Vector2(0.3f, 0.4f), new Vector2(0.7f, 0.46f),
                normal, selectedTexture, pressed, font, selectedFont, "Yes");
            noButton = new MenuTextButton(screenArea, new Vector2(0.3f, 0.46f), new Vector2(0.7f, 0.52f),
                normal, selectedTexture, pressed, font, selectedFont, "No");
            noButton.SetClickSound("menucancelsound");
            AddElement(yesButton);
            AddElement(noButton);
            Select(yesButton);
        }

        public override void HandleInput(IInputService input, int userIndex)
        {
            base.HandleInput(input, userIndex);
            if (yesButton.HandleInput(input, userIndex))
            {
                State = ButtonState.Yes;
                if (ReplayRecord.LoadFromFile(replayName, 1))
                {
                    GameData.GetData.Coop = ReplayRecord.CurrentReplay.Coop;
                    GameData.GetData.NextLevel = "level01";
                    GameData.GetData.Difficulty = ReplayRecord.CurrentReplay.StageReplays[0].Difficulty;
                    GameData.GetData.GameMode = ReplayRecord.CurrentReplay.GameMode & GameModeEnum.Survival |
                        ReplayRecord.CurrentReplay.GameMode & GameModeEnum.Arcade | GameModeEnum.Replay;
                    LoadingScreen.Load(Z.Game.Components.OfType<ScreenManager>().First(), true, PlayerIndex.One,
                        new RaldevelGameScreen(content));
                }
            }
            else if (noButton.HandleInput(input, userIndex) || input.IsMenuCancel(userIndex))
            {
                State = ButtonState.No;
            }
        }
    }
}
