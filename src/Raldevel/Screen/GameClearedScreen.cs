using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using DordeRel.Input;
using DordeRel.Screen;
using Raldevel.Gui.Upgrade;
using Raldevel.Result;
using Raldevel.Story;

namespace Raldevel.Screen
{
    /// <summary>
    /// The tally of a cleared game; saves, then goes to the main menu or, in score attack, to the score upload.
    /// </summary>
    public class GameClearedScreen : GamePlayScreen
    {
        private GameClearedGuiBack guiBack;
        private GameClearedGui gui;

        public GameClearedScreen(ContentManager content)
            : base(content)
        {
        }

        protected override void CreateComponents()
        {
            SetView();
            CameraManager cameraMan = new CameraManager();
            Camera camera = new Camera();
            camera.Position = new Vector3(0, 0, 1000f);
            camera.LookAt = Vector3.Zero;
            cameraMan.CurrentCamera = camera;
            components.Add(cameraMan);
            components.Add(new ParticleEngine(stageContent));
            guiBack = new GameClearedGuiBack(ScreenManager.SpriteBatch, stageContent);
            gui = new GameClearedGui(ScreenManager.SpriteBatch, stageContent);
            components.Add(guiBack);
            components.Add(gui);
        }

        public override void HandleInput(IInputService input)
        {
            base.HandleInput(input);
            gui.HandleInput(input, -1);

            if (gui.MenuPosition != GameClearedPosition.GoMainMenu)
                return;
            gui.MenuPosition = GameClearedPosition.NoChange;

            ResultManager.SaveScores();
            if (DataModifier.AllowSaving(GameData.GetData))
                GameData.GetData.SaveData();

            if ((GameData.GetData.GameMode & GameModeEnum.ScoreAttack) == GameModeEnum.ScoreAttack && !GameData.GetData.IsReplay())
            {
                ReplayRecord.CurrentReplay.FinalizeReplay(GameData.GetData.Results);
                ScreenManager.AddScreen(new UploadScoreScreen(generalContent, false), ControllingPlayer);
            }
            else
            {
                LoadingScreen.Load(ScreenManager, false, null, new MainMenuScreen(generalContent));
            }
        }

        /// <summary>
        /// Sets the menu area (16:10), the backdrop area (16:9) and the game area inside the menu; returns the first two.
        /// </summary>
        private Rectangle[] SetView()
        {
            int bw = Z.DisplayArea.Width, bh = Z.DisplayArea.Height;
            float ratio = (float)bw / bh;
            float t = (ratio - 1.6f) / ratio;
            Rectangle viewRect = t > 0 ? new Rectangle((int)(t * bw * 0.5f), 0, (int)(bw * (1 - t)), bh)
                : new Rectangle(0, bh / 2 - (int)(bw / 1.6f / 2), bw, (int)(bw / 1.6f));

            t = (ratio - 16f / 9f) / ratio;
            Rectangle backRect;
            if (t > 0)
                backRect = new Rectangle((int)(t * bw * 0.5f), 0, (int)(bw * (1 - t)), bh);
            else if (t > -16f / 9f / 10f)
                backRect = new Rectangle(0, 0, bw, bh);
            else
                backRect = new Rectangle(0, bh / 2 - (int)(bw / 1.6f / 2), bw, (int)(bw / 1.6f));

            Rectangle gameRect = new Rectangle(viewRect.X + (int)(viewRect.Width * 0.57f), viewRect.Y + (int)(viewRect.Height * 0.135f),
                (int)Math.Ceiling(viewRect.Width * 0.38), (int)(viewRect.Height * 0.79f));
            gContainer.UIArea = new Viewport(viewRect);
            gContainer.BackArea = new Viewport(backRect);
            gContainer.GameArea = new Viewport(gameRect);
            return new[] { viewRect, backRect };
        }

        public override void GameWindowResized()
        {
            base.GameWindowResized();
            Rectangle[] areas = SetView();
            guiBack.GameWindowResized(new Rectangle(0, 0, areas[1].Width, areas[1].Height));
            gui.GameWindowResized(new Rectangle(0, 0, areas[0].Width, areas[0].Height));
        }
    }
}
