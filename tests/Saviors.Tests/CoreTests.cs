using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DordeRel.Common;
using DordeRel.Screen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Saviors.Tests
{
    public class CoreTests
    {
        [Fact]
        public void GameplayRandomRepeatsForASeed()
        {
            ZRnd.StartRandom(1234);
            float[] first = { ZRnd.I.NextFloat(), ZRnd.I.NextFloatBetween(5, 6), ZRnd.I.NextInt(0, 8) };
            ZRnd.G.NextFloat();
            ZRnd.StartRandom(1234);
            float[] second = { ZRnd.I.NextFloat(), ZRnd.I.NextFloatBetween(5, 6), ZRnd.I.NextInt(0, 8) };
            Assert.Equal(first, second);
            Assert.InRange(first[1], 5f, 6f);
        }

        [Fact]
        public void TextAndMathHelpersGiveWhatMenusShow()
        {
            Assert.Equal("level01", "level" + ZLib.AddNulls("1"));
            Assert.Equal("0000012345", ZLib.AddNulls("12345", 10));
            Assert.Equal("Loading..", ZLib.Addstrings("Loading", ".", 2));
            Assert.Equal("1 234 567", ZLib.IntToText(1234567));
            Assert.Equal("1.50", ZLib.FloatToText(1.5f));
            Assert.Equal("1:01:05", ZLib.DateTimeToTextHours(TimeSpan.FromSeconds(3665).Ticks));
            Assert.Equal("aaa bbb\nccc ddd", ZLib.WrapText("aaa bbb ccc ddd eee", 7, 2));
            Assert.Equal(2.5f, ZLib.ParseFloat(" 2.5"));

            Assert.Equal(5, 9.KeepInsideBounds(1, 5));
            Assert.Equal(new Vector3(1, 2, 3), ZMath.KeepInsideBounds(new Vector3(5, 2, -1), new Vector3(1, 3, 3), new Vector3(0, 0, 10)));
            Assert.Equal(0.5f, ZMath.SinLerp(0, 1, 0.5f), 3);
            Assert.Equal(0.25f, ZMath.InverseHalfSinLerp(1, 3, ZMath.HalfSinLerp(1, 3, 0.25f)), 3);
            Assert.Equal(2f, ZMath.QuadraticEquationPositive(1, 0, -4), 3);
        }

        [Fact]
        public void EncryptedFileReadsBackTheSameObject()
        {
            string path = ZSerializer.GameSaveFolder + "core-test.dat";
            List<int> data = new List<int> { 3, 1, 4 };
            ZSerializer.WriteEncryptedFile(path, data, typeof(List<int>), new byte[32], new byte[16]);

            Assert.DoesNotContain("ArrayOfInt", File.ReadAllText(path));
            Assert.Equal(data, (List<int>)ZSerializer.ReadEncryptedFile(path, typeof(List<int>), new byte[32], new byte[16]));
        }

        [Fact]
        public void SettingsAreSavedAndReloaded()
        {
            GlobalSettings.GetSettings.PlayerName = "tester";
            GlobalSettings.GetSettings.BindKeys[4] = Keys.Q;
            GlobalSettings.GetSettings.SaveSettings();
            GlobalSettings.Reload();

            Assert.Equal("tester", GlobalSettings.GetSettings.PlayerName);
            Assert.Equal(Keys.Q, GlobalSettings.GetSettings.BindKeys[4]);

            File.Delete(GlobalSettings.FileName);
            GlobalSettings.Reload();
            Assert.Equal("player", GlobalSettings.GetSettings.PlayerName);
        }

        [Fact]
        public void ContentTakesXnbThenXmlThenAPlaceholder()
        {
            string root = Path.Combine(ZSerializer.GameSaveFolder, "content-test");
            Directory.CreateDirectory(Path.Combine(root, "data"));
            File.WriteAllText(Path.Combine(root, "data", "numbers.xml"),
                "<ArrayOfInt><int>7</int><int>8</int></ArrayOfInt>");
            File.WriteAllBytes(Path.Combine(root, "red.xnb"), RedTextureXnb());
            ZContentManager content = new ZContentManager(TestGame.Game.Services, root);

            Assert.Equal(new List<int> { 7, 8 }, content.Load<List<int>>("data\\numbers"));
            Color[] pixel = new Color[1];
            content.Load<Texture2D>("red").GetData(pixel);
            Assert.Equal(Color.Red, pixel[0]);

            Texture2D blank = content.Load<Texture2D>("sprites/missing");
            Assert.Equal(64, blank.Width);
            Assert.Same(blank, content.Load<Texture2D>("sprites/missing"));
            Assert.True(content.Load<SpriteFont>("fonts/missing").MeasureString("ab").X > 0);
            Assert.NotEmpty(content.Load<Model>("Models/missing").Meshes[0].Effects.OfType<BasicEffect>());
            Assert.NotNull(content.Load<SoundEffect>("sounds/missing"));
            Assert.NotNull(content.Load<Effect>("effects/missing"));
            Assert.Throws<Microsoft.Xna.Framework.Content.ContentLoadException>(() => content.Load<List<int>>("data/absent"));
        }

        [Fact]
        public void DeclaredSkinnedPlaceholderAnimatesAndDraws()
        {
            DordeRel.Graphics.DoubleAnimatedModel legs = new DordeRel.Graphics.DoubleAnimatedModel(
                "bossships/boss01legs", TestGame.Game.Content, DordeRel.Graphics.LightSettings.Default());
            legs.SetAnimClip("walk", 1, false);
            legs.UpdateAnimation(TimeSpan.FromSeconds(0.5));
            legs.SetAnimClip("die", 0.5f, false);
            legs.UpdateAnimation(TimeSpan.FromSeconds(0.5));
            Assert.Equal(Matrix.Identity, legs.GetTransformedMatrix(12));
            legs.Draw(new GameTime(), new DordeRel.Graphics.Camera());
        }

        /// <summary>
        /// A built 1 x 1 red texture as the content pipeline writes it.
        /// </summary>
        private static byte[] RedTextureXnb()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write("XNBd".ToCharArray());
            writer.Write((byte)5);
            writer.Write((byte)0);
            writer.Write(0);
            writer.Write((byte)1);
            writer.Write("Microsoft.Xna.Framework.Content.Texture2DReader");
            writer.Write(0);
            writer.Write((byte)0);
            writer.Write((byte)1);
            writer.Write((int)SurfaceFormat.Color);
            writer.Write(1);
            writer.Write(1);
            writer.Write(1);
            writer.Write(4);
            writer.Write(new byte[] { 255, 0, 0, 255 });
            byte[] bytes = stream.ToArray();
            BitConverter.GetBytes(bytes.Length).CopyTo(bytes, 6);
            return bytes;
        }

        private class CountingScreen : GameScreen
        {
            public int Loads;
            public int Unloads;
            public int Inputs;

            public CountingScreen(bool popup)
            {
                IsPopup = popup;
            }

            public override void LoadContent()
            {
                Loads++;
            }

            public override void UnloadContent()
            {
                Unloads++;
            }

            public override void HandleInput(DordeRel.Input.IInputService input)
            {
                Inputs++;
            }

            public override void GameWindowResized()
            { }
        }

        [Fact]
        public void ScreensAreAddedRemovedAndLoadingHandsOver()
        {
            TestGame.Reset();
            ScreenManager screens = TestGame.Screens;
            CountingScreen below = new CountingScreen(false);
            CountingScreen popup = new CountingScreen(true);
            CountingScreen medal = new CountingScreen(true) { IgnoreFocus = true };
            screens.AddScreen(below, null);
            screens.AddScreen(popup, null);
            screens.AddScreen(medal, null);
            Assert.Equal(1, below.Loads);
            TestGame.Frames(3);
            Assert.Equal(ScreenState.Active, below.ScreenState);
            Assert.True(popup.Inputs > 0);
            Assert.Equal(0, below.Inputs + medal.Inputs);

            CountingScreen next = new CountingScreen(false);
            LoadingScreen.Load(screens, false, null, next);
            TestGame.Frames(30);

            Assert.Equal(new GameScreen[] { medal, next }, screens.GetScreens());
            Assert.Equal(1, next.Loads);
            Assert.Equal(1, below.Unloads);
            Assert.Equal(1, popup.Unloads);
            screens.RemoveScreen(next);
            screens.RemoveScreen(medal);
            Assert.Empty(screens.GetScreens());
            Assert.Equal(1, next.Unloads);
            // the game goes on from its main menu for the tests after
            screens.AddScreen(new Raldevel.Screen.MainMenuScreen(TestGame.Game.Content), null);
        }
    }
}
