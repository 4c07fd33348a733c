/*
 * Runs the upgrade screen between missions. CreateComponents builds physics, the level handler,
 * unit, world and particle engines and a player manager. For each player (two in co-op, one
 * otherwise) it adds six upgrade GUIs, with only the main one visible. Before the game has started
 * it also adds a ship-select GUI per player and switches to it. The per-player lists share one
 * index, and active[i] is the GUI that player i is using. HandleInput feeds each player's active
 * GUI and acts on its MenuPosition: switching GUIs, starting the mission (in co-op only once both
 * players ask), or returning to the main menu. Preload builds weapon, explosion and ship graphics
 * ahead of time.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Input;
using DordeRel.Screen;
using DordeRel.Graphics;
using DordeRel.Common;
using Raldevel.Graphics;
using Raldevel.Data.Upgrades;
using Raldevel.Level;
using Raldevel.Story;
using Raldevel.Weapons;
using Raldevel.Physics;
using NFysics.Common;
using Raldevel.World;
using Raldevel.Units;
using DordeRel.GUI;
using Alignment = DordeRel.Common.Alignment;
using Raldevel.Common;
using DordeRel.Audio;
using Raldevel.Player;
using Raldevel.World.UpgradeWorld;
using Raldevel.Gui.Upgrade;
using DordeRel.Graphics.Particles;
using Raldevel.Gui.Popup;
using System.Linq;

namespace Raldevel.Screen
{
    public class UpgradeScreen : GamePlayScreen
    {
        /// <summary>
        /// Set in CreateComponents to 2 in co-op, 1 otherwise; it bounds every per-player loop in
        /// HandleInput.
        /// </summary>
        private int playerCount;
        private UpgradeGuiBack guiBack;
        /// <summary>
        /// Parallel lists indexed by player. active[i] holds whichever one of player i's GUIs is
        /// currently visible. shipGui stays empty once the game has started.
        /// </summary>
        private List<UpgradeGui> mainGui = new List<UpgradeGui>(), 
            secondaryWeaponGui = new List<UpgradeGui>(), 
            shipFormGui = new List<UpgradeGui>(), 
            mainGunGui = new List<UpgradeGui>(), 
            rearWeaponGui = new List<UpgradeGui>(), 
            perkGui = new List<UpgradeGui>(),
            shipGui = new List<UpgradeGui>(),
            active = new List<UpgradeGui>();

        public UpgradeScreen(ContentManager content)
            : base(content)
        {
        }


        protected override void CreateComponents()
        {
            IMusicService service = (IMusicService)Z.Services.GetService(typeof(IMusicService));
            service.ResumeMenuMusic();
            SetView();
            PhysicsEngineCoordinatedBox physics = new PhysicsEngineCoordinatedBox(Z.Services);
            UpgradeLevelHandler handleLevel = new UpgradeLevelHandler(stageContent);
            RaldevelCollisionHandler handleCollision = new RaldevelCollisionHandler();
            // Collision rules and the handler are set on the physics engine before it is added,
            // and it uses the level handler's coordinates.
            CreatePhysicsRules(physics);
            physics.SetCollisionHandler(handleCollision);
            physics.Coordinates = handleLevel.Coordinates;

            guiBack = new UpgradeGuiBack(ScreenManager.SpriteBatch, stageContent);

            components.Add(handleCollision);
            components.Add(handleLevel);
            components.Add(physics);
            components.Add(new UnitEngine(stageContent));
            components.Add(new WorldEngineUpgrade(stageContent));
            ParticleEngine pe = new ParticleEngine(stageContent);
            components.Add(pe);
            components.Add(new UpgradePlayerManager(stageContent));

            components.Add(guiBack);
            playerCount = GameData.GetData.Coop ? 2 : 1;
            for (int i = 0; i < playerCount; i++)
            {
                mainGui.Add(new UpgradeMainGui(ScreenManager.SpriteBatch, stageContent,  i));
                secondaryWeaponGui.Add(new SecondaryWeaponUpgradeGui(ScreenManager.SpriteBatch, stageContent,  i));
                shipFormGui.Add(new ShipFormUpgradeGui(ScreenManager.SpriteBatch, stageContent,  i));
                perkGui.Add(new PerkTreeGui(ScreenManager.SpriteBatch, stageContent,  i));
                mainGunGui.Add(new MainGunUpgradeGui(ScreenManager.SpriteBatch, stageContent,  i));
                rearWeaponGui.Add(new RearWeaponUpgradeGui(ScreenManager.SpriteBatch, stageContent,  i));
                // Only the main upgrade GUI starts visible; SwitchTo changes visibility later.
                secondaryWeaponGui[i].Visible = false;
                shipFormGui[i].Visible = false;
                mainGunGui[i].Visible = false;
                rearWeaponGui[i].Visible = false;
                perkGui[i].Visible = false;
                components.Add(mainGui[i]);
                components.Add(secondaryWeaponGui[i]);
                components.Add(shipFormGui[i]);
                components.Add(mainGunGui[i]);
                components.Add(rearWeaponGui[i]);
                components.Add(perkGui[i]);
                // The null entry grows the list so that index i exists; it is immediately replaced
                // by the main GUI.
                active.Add(null);
                active[i] = mainGui[i];
            }
            components.Add(new CameraManager());
            // Before the first game, each player starts on ship select. SwitchTo depends on
            // active[i], which the loop above has already filled.
            if (!GameData.GetData.GameStarted)
            {
                for (int i = 0; i < playerCount; i++)
                {
                    shipGui.Add(new ShipSelectGui(ScreenManager.SpriteBatch, stageContent, i));
                    components.Add(shipGui[i]);
                    SwitchTo(shipGui[i], i);
                }
                // FirstLoad is cleared once ship select has been set up.
                GameData.GetData.FirstLoad = false;
            }
        }

        protected override void Preload()
        {
            // StupidLinker is opened here and closed in UnloadContent.
            StupidLinker.Initialize();
            Raldevel.Graphics.ExplosionEngine.LoadContent(stageContent);
            //premade graphical object for performance reasons
            LoadAllWeaponsShips();
            StupidItemHolder.Start();
            if (!GameData.GetData.GameStarted)
            {
                string spritePath = "aship01uvwmap";
                string road = "-2";
                LightSettings settings = LightSettings.Default();
                // Before the first game, ship models are built per color. Co-op builds blue and
                // red sets, and the red paths take the road suffix. Single player builds the
                // default color.
                if (GameData.GetData.Coop)
                {
                    PlayerCombinationModel blue1 = new PlayerCombinationModel("playerships/" + "aship01", stageContent, spritePath, PlayerColor.Blue, settings);
                    PlayerCombinationModel blue2 = new PlayerCombinationModel("playerships/" + "ship11", stageContent, "sf-03", PlayerColor.Blue, settings);
                    PlayerCombinationModel blue3 = new PlayerCombinationModel("playerships/" + "ship07", stageContent, "sf-02", PlayerColor.Blue, settings);
                    PlayerCombinationModel red1 = new PlayerCombinationModel("playerships/" + "aship01" + road, stageContent, spritePath, PlayerColor.Red, settings);
                    PlayerCombinationModel red2 = new PlayerCombinationModel("playerships/" + "ship11" + road, stageContent, "sf-03", PlayerColor.Red, settings);
                    PlayerCombinationModel red3 = new PlayerCombinationModel("playerships/" + "ship07" + road, stageContent, "sf-02", PlayerColor.Red, settings);
                }
                else
                {
		            PlayerCombinationModel def1 = new PlayerCombinationModel("playerships/" + "aship01", stageContent, spritePath, PlayerColor.Default, settings);
                    PlayerCombinationModel def2 = new PlayerCombinationModel("playerships/" + "ship11", stageContent, "sf-03", PlayerColor.Default, settings);
                    PlayerCombinationModel def3 = new PlayerCombinationModel("playerships/" + "ship07", stageContent, "sf-02", PlayerColor.Default, settings);
                }
            }
        }

        /// <summary>
        /// Generates every rear weapon (GetAllWeapons with true) and every main gun (false) from
        /// their data lists, all sharing one Shipform. Six secondary weapons are then generated by
        /// name, each with a new Shipform.
        /// </summary>
        public void LoadAllWeaponsShips()
        {
            List<WeaponData>[] rearWeaponList = DataModifier.GetAllWeapons(stageContent, true);
            List<WeaponData>[] mainGunList = DataModifier.GetAllWeapons(stageContent, false);
            Shipform sf = new Shipform();
            foreach (List<WeaponData> list in rearWeaponList) foreach (WeaponData wd in list) WeaponFactory.GenerateRearWeapon(wd, sf, stageContent);
            foreach (List<WeaponData> list in mainGunList) foreach (WeaponData wd in list) WeaponFactory.GenerateMainGun(wd, sf, stageContent);

            WeaponFactory.GenerateSecondaryWeapon("rocket", null, new Shipform(), stageContent);
            WeaponFactory.GenerateSecondaryWeapon("bomb", null, new Shipform(), stageContent);
            WeaponFactory.GenerateSecondaryWeapon("homing", null, new Shipform(), stageContent);
            WeaponFactory.GenerateSecondaryWeapon("railgun", null, new Shipform(), stageContent);
            WeaponFactory.GenerateSecondaryWeapon("multirocket", null, new Shipform(), stageContent);
            WeaponFactory.GenerateSecondaryWeapon("swarm", null, new Shipform(), stageContent);
        }

        /// <summary>
        /// Same layout as the briefing screen. ViewRect is the largest 16:10 area, for example X =
        /// 96 and width 1728 at 1920x1080. BackRect targets 16:9, uses the full display from a
        /// ratio of about 1.51 up to 16:9, and falls back to the 16:10 band below that. The game
        /// area is the inset at 57%/13.5% with size 38%/79% of ViewRect. Returns { ViewRect,
        /// BackRect }, with 640x480 used if the display area throws.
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
                bw = 640; bh = 480;
            }
            float ratio = (float)bw / (float)bh;
            float t = (ratio - 1.6f) / ratio;
            Rectangle ViewRect;
            Rectangle BackRect;
            if (t > 0.0f)
            {
                ViewRect = new Rectangle((int)(t * bw * 0.5f), 0, (int)(bw * (1.0f - t)), bh);
            }
            else
            {
                ViewRect = new Rectangle(0, bh / 2 - (int)((bw / 1.6f) / 2.0f), bw, (int)(bw / 1.6f));
            }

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
                BackRect = new Rectangle(0, bh / 2 - (int)((bw / 1.6f) / 2.0f), bw, (int)(bw / 1.6f));
            }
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
            // Offsets are zeroed so the GUIs receive only the new sizes.
            Rectangle[] recList = SetView();
            recList[1].X = 0; recList[0].X = 0;
            recList[1].Y = 0; recList[0].Y = 0;
            guiBack.GameWindowResized(recList[1]);
            for (int i = 0; i < mainGui.Count; i++)
            {
                mainGui[i].GameWindowResized(recList[0]);
                secondaryWeaponGui[i].GameWindowResized(recList[0]);
                shipFormGui[i].GameWindowResized(recList[0]);
                mainGunGui[i].GameWindowResized(recList[0]);
                rearWeaponGui[i].GameWindowResized(recList[0]);
                perkGui[i].GameWindowResized(recList[0]);
                // shipGui can hold fewer entries than the other lists, because it is empty once
                // the game has started; the bounds check keeps the index inside it.
                if (i < shipGui.Count) shipGui[i].GameWindowResized(recList[0]);
            }
        }

        private static void CreatePhysicsRules(PhysicsEngineCoordinatedBox physics)
        {
            // Two collision rules are registered: invulnerable-friendly against hostile, and
            // neutral against hostile.
            physics.AddCollisionRule(Alignment.InvulnerableFriendly, Alignment.Hostile);
            physics.AddCollisionRule(Alignment.Neutral, Alignment.Hostile);
        }

        public override void HandleInput(IInputService input)
        {
            base.HandleInput(input);

            for (int i = 0; i < playerCount; i++)
            {
                // Each player's input goes only to that player's active GUI, identified by its
                // index i.
                active[i].HandleInput(input,i);
                switch (active[i].MenuPosition)
                {
                    case UpgradeMenuPosition.MainUpgrade:
                        SwitchTo(mainGui[i],i);
                        break;
                    case UpgradeMenuPosition.ShipForm:
                        SwitchTo(shipFormGui[i],i);
                        break;
                    case UpgradeMenuPosition.SecondaryWeapon:
                        SwitchTo(secondaryWeaponGui[i],i);
                        break;
                    case UpgradeMenuPosition.MainGun:
                        SwitchTo(mainGunGui[i],i);
                        break;
                    case UpgradeMenuPosition.RearWeapon:
                        SwitchTo(rearWeaponGui[i],i);
                        break;
                    case UpgradeMenuPosition.Perks:
                        SwitchTo(perkGui[i],i);
                        break;
                    case UpgradeMenuPosition.ShipSelect:
                        SwitchTo(shipGui[i],i);
                        break;
                    case UpgradeMenuPosition.StartMission:
                        // In co-op a player's StartMission waits until the other player (index (i
                        // + 1) % 2) also shows StartMission. For example, if player 0 is ready and
                        // player 1 is not, nothing happens. Player 0's position is left as it is,
                        // so when player 1 picks StartMission, the check at i = 1 sees player 0
                        // ready and calls Start.
                        if (GameData.GetData.Coop && active[(i + 1) % 2].MenuPosition != UpgradeMenuPosition.StartMission) break;
                        Start();
                        // Returns right after Start, so the other player is not handled once the
                        // screen change has begun.
                        return;
                    case UpgradeMenuPosition.GoMainMenu:
                        GoMenu();
                        break;
                }
            }
        }

        /// <summary>
        /// Does nothing if gui is already active. Otherwise it hides the old GUI and resets the
        /// MenuPosition of both the old and the new GUI, so a stale request is not read again on
        /// the next frame. Weapon-select GUIs refresh their data before Selected is called.
        /// </summary>
        private void SwitchTo(UpgradeGui gui,int i)
        {
            if (active[i] == gui) return;
            active[i].Visible = false;
            active[i].MenuPosition = UpgradeMenuPosition.NoChange;
            active[i] = gui;
            active[i].Visible = true;
            active[i].MenuPosition = UpgradeMenuPosition.NoChange;
            if (gui is BaseWeaponSelectGui) (gui as BaseWeaponSelectGui).RefreshData();
            active[i].Selected();
        }

        /// <summary>
        /// Clears the new-weapon flags and copies both players' current main and rear weapon
        /// indices into the Original* slots. Slots 0 and 1 are copied even in single player. It
        /// saves when DataModifier allows, then loads the briefing screen in story mode or the
        /// gameplay screen in any other mode.
        /// </summary>
        private void Start()
        {
            GameData.GetData.NewMainWeapons = false;
            GameData.GetData.NewRearWeapons = false;
            GameData.GetData.OriginalRearWeaponIndex[0] = GameData.GetData.RearWeaponIndex[0];
            GameData.GetData.OriginalRearWeaponIndex[1] = GameData.GetData.RearWeaponIndex[1];
            GameData.GetData.OriginalMainWeaponIndex[0] = GameData.GetData.MainWeaponIndex[0];
            GameData.GetData.OriginalMainWeaponIndex[1] = GameData.GetData.MainWeaponIndex[1];
            if (DataModifier.AllowSaving(GameData.GetData))
            {
                GameData.GetData.SaveData();
            }
            if (GameData.GetData.GameMode == GameModeEnum.StoryMode)
            {
                LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, new MissionBriefingScreen(generalContent));
            }
            else
            {
                LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, new RaldevelGameScreen(generalContent));
            }
            
        }

        /* Screen transition */

        private void GoMenu()
        {
            // Saves when allowed before loading the main menu screen.
            if (DataModifier.AllowSaving(GameData.GetData))
                GameData.GetData.SaveData();
            LoadingScreen.Load(ScreenManager, false, PlayerIndex.One, new MainMenuScreen(generalContent));
        }

        /* Unload */
        public override void UnloadContent()
        {
            base.UnloadContent();
            // Closes StupidLinker, which Preload opened.
            StupidLinker.Close();
        }
    }
}
