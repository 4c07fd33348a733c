using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Input;
using DordeRel.Graphics;
using DordeRel.Input;

namespace DordeRel.Common
{
    /// <summary>
    /// The player's settings, read from the save folder on first use and written by SaveSettings.
    /// </summary>
    public class GlobalSettings
    {
        private static GlobalSettings settings;
        private static readonly object settingsLock = new object();

        public Controller[] ActiveController = { Controller.KeyBoard, Controller.KeyBoard };

        /// <summary>
        /// Keys of the first and second keyboard layout, indexed by KeyAction.
        /// </summary>
        public Keys[] BindKeys = { Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.Z, Keys.X, Keys.C };
        public Keys[] BindKeys2 = { Keys.W, Keys.S, Keys.A, Keys.D, Keys.J, Keys.K, Keys.L };

        /// <summary>
        /// Pad buttons, seven for each player, indexed by player * 7 + KeyAction.
        /// </summary>
        public Buttons[] BindGamePad =
        {
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight, Buttons.A, Buttons.B, Buttons.X,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight, Buttons.A, Buttons.B, Buttons.X
        };

        public string PlayerName = "player";

        public float MasterVolume = 1f;
        public float SoundVolume = 0.8f;
        public float MusicVolume = 0.8f;
        public int MaxFps = 60;

        public bool Bloom = true;
        public bool AntiAliasing;
        public bool VerticalSync = true;
        public bool HQParticles = true;
        public DisplayModeEnum DisplayMode = DisplayModeEnum.Windowed;
        public int ResolutionWidth = 1280;
        public int ResolutionHeight = 720;

        /// <summary>
        /// Address of the online high-score service.
        /// </summary>
        public string HighScoreServiceAddress = "http://localhost:8733/HighScoreService/";

        public static string FileName
        {
            get { return ZSerializer.GameSaveFolder + "settings.xml"; }
        }

        public static GlobalSettings GetSettings
        {
            get
            {
                lock (settingsLock)
                {
                    if (settings == null)
                        settings = Load();
                    return settings;
                }
            }
        }

        /// <summary>
        /// Reads the settings again from the save folder.
        /// </summary>
        public static void Reload()
        {
            lock (settingsLock)
                settings = Load();
        }

        public void SaveSettings()
        {
            using (FileStream file = File.Create(FileName))
                new XmlSerializer(typeof(GlobalSettings)).Serialize(file, this);
        }

        private static GlobalSettings Load()
        {
            try
            {
                using (FileStream file = File.OpenRead(FileName))
                    return (GlobalSettings)new XmlSerializer(typeof(GlobalSettings)).Deserialize(file);
            }
            catch (Exception)
            {
                return new GlobalSettings();
            }
        }
    }
}
