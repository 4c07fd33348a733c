using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using DordeRel.Common;
using DordeRel.Input;
using DordeRel.Screen;
using Raldevel;
using Raldevel.Result;
using Raldevel.Story;

namespace Saviors.Tests
{
    /// <summary>
    /// The game as the player starts it, run frame by frame; saves go to a folder of the test run.
    /// </summary>
    public static class TestGame
    {
        private static SaviorsGame game;

        [ModuleInitializer]
        internal static void UseTestSaveFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "saviors-tests-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            Environment.SetEnvironmentVariable("ALSOFT_DRIVERS", "null,");
        }

        public static SaviorsGame Game
        {
            get
            {
                if (game == null)
                {
                    game = new SaviorsGame();
                    game.RunOneFrame();
                }
                return game;
            }
        }

        public static ScreenManager Screens
        {
            get { return Game.Components.OfType<ScreenManager>().Single(); }
        }

        /// <summary>
        /// The graphics work other threads queue (a loading screen's worker), run after each frame as the game's own loop does.
        /// </summary>
        private static readonly MethodInfo runQueued = typeof(Microsoft.Xna.Framework.Game).Assembly
            .GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Leaves the game as a player who has seen every new-game warning finds it between jobs:
        /// no screen, no saved game, one player, both on the keyboard.
        /// </summary>
        public static void Reset()
        {
            foreach (GameScreen screen in Screens.GetScreens())
                Screens.RemoveScreen(screen);
            foreach (string save in Directory.GetFiles(ZSerializer.GameSaveFolder, "*.sav"))
                File.Delete(save);
            GameData.Reload();
            ResultManager.GetData.StateOfGame.NewGameWarningStatus = 4;
            ResultManager.GetData.StateOfGame.GameClearedOrPractise = true;
            ResultManager.GetData.StateOfGame.LastCoop = false;
            GlobalSettings.GetSettings.ActiveController = new[] { Controller.KeyBoard, Controller.KeyBoard };
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
                runQueued.Invoke(null, null);
            }
        }
    }
}
