/*
 * Runs the mission briefing between the upgrade screen and a level. CreateComponents sets the
 * viewports, builds a camera, a particle engine and two GUI layers, and swaps the music to the
 * briefing song. Every Update adds one small white particle. HandleInput lets the briefing GUI
 * read input first, then acts on its MenuPosition: it opens the upgrade screen or starts the next
 * level. When the next level is "level19", Start plays a fanfare and loads the game-cleared screen
 * instead of a level. SetView fits the viewports to the display's aspect ratio and runs again on
 * every resize.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Graphics;
using DordeRel.Common;
using DordeRel.Input;
using Raldevel.Gui;
using Raldevel.Player;
using DordeRel.Screen;
using DordeRel.Audio;
using Raldevel.Level;
using Raldevel.Weapons;
using Raldevel.Common;
using Raldevel.World.UpgradeWorld;
using NFysics.Common;
using Raldevel.Graphics;
using Raldevel.Physics;
using DordeRel.GUI;
using DordeRel.Graphics.Particles;
using Raldevel.Gui.Upgrade;
using Raldevel.Gui.Popup;
using Raldevel.Units;
using Raldevel.World;
using Raldevel.Story;
using Steamworks;

namespace Raldevel.Screen
{
    public class MissionBriefingScreen : GamePlayScreen
    {
        private BriefingGuiBack guiBack;
        private MissionBriefingGui mainGui;

        public MissionBriefingScreen(ContentManager content)
            : base(content)
        {
        }


        protected override void CreateComponents()
        {
            // Viewports on gContainer are set before any component is created, so they hold the
            // current display layout when the GUIs are built.
            SetView();
            ParticleEngine pe = new ParticleEngine(stageContent);
            CameraManager cameraMan = new CameraManager();
            Camera camera = new Camera();
            // The camera sits 1000 units out on +z and looks back at the origin, where Update
            // spawns its particles.
            camera.Position = new Vector3(0, 0, 1000f);
            camera.LookAt = Vector3.Zero;
            cameraMan.CurrentCamera = camera;
            components.Add(cameraMan);
            components.Add(pe);
            mainGui = new MissionBriefingGui(ScreenManager.SpriteBatch, stageContent);
            IMusicService service = (IMusicService)Z.Services.GetService(typeof(IMusicService));
            // Whatever music is playing is stopped before the briefing song is registered and
            // played at volume 0.1.
            service.KillMusic();
            service.RegisterSongs("zbriefing");
            service.PlaySong("zbriefing", 0.1f, true);
            // guiBack is added to components before mainGui, so it comes first in the component
            // order.
            guiBack = new BriefingGuiBack(ScreenManager.SpriteBatch, stageContent);
            components.Add(guiBack);
            components.Add(mainGui);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // One particle is created on every Update call, at the origin with velocity (0, 0, 2)
            // and a 1x1 source rectangle in white. It is only queued when a 2D particle service is
            // registered.
            ParticleAlpha pa = new ParticleAlpha(Vector3.Zero, new Vector3(0, 0, 2), 3, 0.01f, Vector2.One, Vector2.One);
            pa.SourceRect = new Rectangle(0, 0, 1, 1);
            pa.Color = Color.White;
            IParticle2DService service = (IParticle2DService)Z.Services.GetService(typeof(IParticle2DService));
            if (service != null)
            {
                service.AddParticle(pa);
            }
        }

        public override void HandleInput(IInputService input)
        {
            base.HandleInput(input);
            // Any MenuPosition other than GoUpgrade or Start leaves the screen as it is.
            mainGui.HandleInput(input,-1);

            switch (mainGui.MenuPosition)
            {
                case MissionBriefingPosition.GoUpgrade:
                    GoUpgrade();
                    break;
                case MissionBriefingPosition.Start:
                    Start();
                    break;
            }
        }

        /// <summary>
        /// Computes three rectangles from the display size. ViewRect is the largest 16:10 area,
        /// pillarboxed or letterboxed. BackRect targets 16:9. The game area is an inset of
        /// ViewRect. Returns { ViewRect, BackRect }.
        /// </summary>
        private Rectangle[] SetView()
        {
            int bw;
            int bh;
            try
            {
                bw = Z.DisplayArea.Width; bh = Z.DisplayArea.Height;
            }
            catch (Exception)
            {
                // If reading the display area throws, a 640x480 layout is used.
                bw = 640; bh = 480;
            }
            float ratio = (float)bw / (float)bh;
            // t is the fraction of the width to cut so that the rest is 16:10. For 1920x1080,
            // ratio is 1.778 and t = 0.1, giving X = 96 and width 1728 (1728/1080 = 1.6).
            float t = (ratio - 1.6f) / ratio;
            Rectangle ViewRect;
            Rectangle BackRect;
            if (t > 0.0f)
            {
                ViewRect = new Rectangle((int)(t * bw * 0.5f), 0, (int)(bw * (1.0f - t)), bh);
            }
            else
            {
                // Displays narrower than 16:10 keep the full width and center a band of height
                // bw/1.6. For 1280x1024 that band is 800 high, starting at y = 112.
                ViewRect = new Rectangle(0, bh / 2 - (int)((bw / 1.6f) / 2.0f), bw, (int)(bw / 1.6f));
            }

            // Same trimming as above, but for 16:9. For 2560x1080, t = 0.25, giving X = 320 and
            // width 1920.
            t = (ratio - 16.0f / 9.0f) / ratio;
            if (t > 0.0f)
            {
                BackRect = new Rectangle((int)(t * bw * 0.5f), 0, (int)(bw * (1.0f - t)), bh);
            }
            else if (t > -16.0f / 9.0f / 10.0f)
            {
                BackRect = new Rectangle(0, 0, bw, bh);
            }
            else
            {
                // Narrower displays, such as 4:3, get the same 16:10 letterbox band as ViewRect.
                BackRect = new Rectangle(0, bh / 2 - (int)((bw / 1.6f) / 2.0f), bw, (int)(bw / 1.6f));
            }
           // The game area is the part of ViewRect from 57% across and 13.5% down, 38% wide
           // (rounded up) and 79% high.
           Microsoft.Xna.Framework.Rectangle ambRect  = new Rectangle(ViewRect.X + (int)(ViewRect.Width * 0.57f), ViewRect.Y + (int)(ViewRect.Height * 0.135f), (int)Math.Ceiling((double)(ViewRect.Width * 0.38f)), (int)(ViewRect.Height * 0.79f));
            gContainer.UIArea = new Viewport(ViewRect);
            gContainer.BackArea = new Viewport(BackRect);
            gContainer.GameArea = new Viewport(ambRect);
            return new Rectangle[2] { ViewRect, BackRect };
        }

        public override void GameWindowResized()
        {
            base.GameWindowResized();
            SetView();
            // The GUIs receive the rectangles with X and Y zeroed, so only the new width and
            // height reach them. Index 1 is the background, index 0 is the UI area.
            Rectangle[] recList = SetView();
            recList[1].X = 0; recList[0].X = 0;
            recList[1].Y = 0; recList[0].Y = 0;
            guiBack.GameWindowResized(recList[1]);
            mainGui.GameWindowResized(recList[0]);
        }

        /* Screen transition */

        private void GoUpgrade()
        {
            // Opens the upgrade screen with generalContent; false is passed where Start passes
            // true for a level.
            LoadingScreen.Load(ScreenManager, false, PlayerIndex.One, new UpgradeScreen(generalContent));
        }

        private void Start()
        {
            // "level19" as the next level counts as the end of the game. The fanfare is played and
            // the game-cleared screen loads, with a null player index. The return skips the level
            // load.
            if (GameData.GetData.NextLevel == "level19")
            {
                /* game Cleared */
                IMusicService musicService = (IMusicService)Z.Services.GetService(typeof(IMusicService));
                musicService.RegisterSongs("zfanfaari");
                musicService.PlaySong("zfanfaari", 0.5f, false);
                LoadingScreen.Load(screenManager, false, null, new GameClearedScreen(generalContent));
                return;
            }
            // Every other next-level value loads the gameplay screen.
            LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, new RaldevelGameScreen(generalContent));
        }
    }
}
