using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DordeRel.Common;
using HighScoreServer;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.GUI;
using Raldevel.Gui;
using Raldevel.Gui.MainMenu;
using Raldevel.Result;
using Raldevel;
using Raldevel.Story;
using Saviors.Saviors.Common;
using Saviors.Saviors.Screen;
using Xunit;

namespace Saviors.Tests
{
    /// <summary>
    /// The game's high-score client and loader against the stand-in server on a free local port.
    /// </summary>
    public class OnlineTests
    {
        private const GameModeEnum survivalAttack = GameModeEnum.Survival | GameModeEnum.ScoreAttack;

        [Fact]
        public void UploadedScoreIsListedRankedAndPagedAndItsReplayDownloads()
        {
            using (Server server = new Server())
            {
                // Twenty other players: 1000, 2000, ... 20000 with ship 2, difficulty 2.
                for (int i = 1; i <= 20; i++)
                {
                    Assert.Equal("Score and replay uploaded", server.Service.UploadScore("other" + i, 1, "p" + i, ReplayBytes(i * 1000, 2)));
                }
                IHighScoreClient client = Service<IHighScoreClient>();
                ReplayBytes(14500, 2);
                Assert.True(client.CheckImprovedScore());
                Assert.Equal("Score and replay uploaded", client.UploadScore());
                byte[] uploaded = ReplayRecord.CurrentReplay.GetAllBytes();
                ReplayBytes(14000, 2);
                Assert.False(client.CheckImprovedScore());
                Assert.Equal("Error uploading score: equal or better score for this user already exists on the server", client.UploadScore());

                // The Online High Scores menu (everyone, score attack survival, any ship and difficulty):
                // 7th of 21, on the first page of two.
                HighScoresMenu menu = new HighScoresMenu();
                menu.Initialize();
                menu.Selected();
                for (int wait = 0; wait < 100 && menu.Listed.Count == 0; wait++)
                {
                    Thread.Sleep(50);
                    menu.Update(new ZGameTime(new GameTime()));
                }
                Assert.Equal(15, menu.Listed.Count);
                Assert.Equal(2, menu.Pages);
                Assert.Equal(7, menu.Rank);
                Assert.Equal("7", menu.RankText(6));
                Assert.Equal(14500, menu.Listed[6].TotalScore);
                Assert.Equal(20000, menu.Listed[0].TotalScore);

                IHighScoreServerService loader = Service<IHighScoreServerService>();
                string me = ((uint)Steamworks.SteamUser.GetSteamID().GetAccountID()).ToString();
                ScoreData data = Load(loader, () => loader.LoadScoresAsync(false, (int)survivalAttack, 2, 2, 1, 1, me));
                Assert.Equal(new long[] { 6000, 5000, 4000, 3000, 2000, 1000 }, data.FilteredHighScores.Select(s => s.TotalScore));
                Assert.Equal(Enumerable.Range(16, 6), data.RankList);
                Assert.Equal(-1, data.MyIndex);

                data = Load(loader, () => loader.LoadSpecificScoreAsync(false, (int)survivalAttack, -1, 0, 1, me));
                Assert.Equal(0, data.PageIndex);
                Assert.Equal(7, data.MyIndex);
                data = Load(loader, () => loader.LoadScoresByIdsAsync(false, (int)survivalAttack, -1, 0, 0, 1, new[] { me, "other3" }));
                Assert.Equal(new long[] { 14500, 3000 }, data.FilteredHighScores.Select(s => s.TotalScore));
                Assert.Equal(new[] { 7, 19 }, data.RankList);

                // Other ship, difficulty, mode or co-op: not listed.
                Assert.Empty(Load(loader, () => loader.LoadScoresAsync(false, (int)survivalAttack, 3, 0, 0, 1, me)).FilteredHighScores);
                Assert.Empty(Load(loader, () => loader.LoadScoresAsync(false, (int)survivalAttack, -1, 3, 0, 1, me)).FilteredHighScores);
                Assert.Empty(Load(loader, () => loader.LoadScoresAsync(false, (int)(GameModeEnum.Arcade | GameModeEnum.ScoreAttack), -1, 0, 0, 1, me)).FilteredHighScores);
                Assert.Empty(Load(loader, () => loader.LoadScoresAsync(true, (int)survivalAttack, -1, 0, 0, 1, me)).FilteredHighScores);

                string replayName = menu.Listed[6].ReplayFilePath;
                string downloaded = ReplayRecord.PathDownloadedReplay + replayName;
                loader.TryReplayDownload(replayName);
                for (int wait = 0; wait < 100 && !TestGame.Screens.GetScreens().OfType<ReplayConfirmationScreen>().Any(); wait++)
                {
                    Thread.Sleep(50);
                    TestGame.Frames(1);
                }
                Assert.Equal(uploaded, File.ReadAllBytes(downloaded));
                // yes, watch it: its first stage plays as a replay
                ReplayConfirmationScreen question = TestGame.Screens.GetScreens().OfType<ReplayConfirmationScreen>().Single();
                MenuTextButton yes = (MenuTextButton)ScreensTests.Field(ScreensTests.Field(question, typeof(ReplayConfirmationScreen), "replayGui"), typeof(ReplayConfirmation), "yesButton");
                for (int i = 0; i < 4 && !yes.Selected; i++)
                    ScreensTests.Press(Microsoft.Xna.Framework.Input.Keys.Down);
                ScreensTests.Press(Microsoft.Xna.Framework.Input.Keys.Enter);
                ScreensTests.WaitFor<RaldevelGameScreen>();
                Assert.True(GameData.GetData.IsReplay());
                ScreensTests.MainMenu();
                File.Delete(downloaded);
            }
        }

        [Fact]
        public void UnreachableServerFailsAsTheScreensExpect()
        {
            GlobalSettings.GetSettings.HighScoreServiceAddress = "http://localhost:" + FreePort() + "/HighScoreService/";
            string log = ZSerializer.GameSaveFolder + "connectionError.log";
            File.Delete(log);
            ReplayBytes(1000, 1);

            Assert.ThrowsAny<SystemException>(() => Service<IHighScoreClient>().CheckImprovedScore());
            Assert.ThrowsAny<SystemException>(() => Service<IHighScoreClient>().UploadScore());
            IHighScoreServerService loader = Service<IHighScoreServerService>();
            loader.LoadScoresAsync(false, (int)survivalAttack, -1, 0, 0, 1, "1");
            for (int wait = 0; wait < 100 && loader.State == ScoreLoadStateEnum.Started; wait++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(ScoreLoadStateEnum.Faulted, loader.State);
            Assert.Contains("Exception", File.ReadAllText(log));
        }

        private class HighScoresMenu : HighScoresGui
        {
            public HighScoresMenu() : base(new SpriteBatch(TestGame.Game.GraphicsDevice), TestGame.Game.Content, false) { }
            public List<WcfData> Listed { get { return filteredHighScores; } }
            public int Rank { get { return rank; } }
            public int Pages { get { return pageAmount; } }
            public string RankText(int row) { return rankLabels[row + 1].Text; }
        }

        private static T Service<T>()
        {
            return (T)TestGame.Game.Services.GetService(typeof(T));
        }

        /// <summary>
        /// Makes the current replay a finished score attack with ship 2 and returns it as uploaded.
        /// </summary>
        private static byte[] ReplayBytes(long totalScore, int difficulty)
        {
            ScoreResult score = new ScoreResult("tester", 1, survivalAttack, false);
            score.TotalScore = totalScore;
            score.ShipIndex = 2;
            score.AddLevelScore(1, totalScore, 0, difficulty, 1.5f);
            score.GameEnded();
            GameData.GetData.GameMode = survivalAttack;
            DataModifier.WipeGame();
            ReplayRecord.CurrentReplay.InsertStageReplay(1, difficulty, 1);
            ReplayRecord.CurrentReplay.InsertInput(new InputRecord { Fps = 60 });
            ReplayRecord.CurrentReplay.FinalizeReplay(score);
            return ReplayRecord.CurrentReplay.GetAllBytes();
        }

        private static ScoreData Load(IHighScoreServerService loader, Action load)
        {
            load();
            for (int wait = 0; wait < 100 && loader.State == ScoreLoadStateEnum.Started; wait++)
            {
                Thread.Sleep(50);
            }
            Assert.Equal(ScoreLoadStateEnum.Completed, loader.State);
            loader.State = ScoreLoadStateEnum.None;
            return loader.ScoreData;
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The stand-in server on a free port, set as the game's service address.
        /// </summary>
        internal sealed class Server : IDisposable
        {
            public readonly HighScoreService Service;
            private readonly SoapHost host;

            public Server()
            {
                string address = "http://localhost:" + FreePort() + "/HighScoreService/";
                Service = new HighScoreService(Path.Combine(ZSerializer.GameSaveFolder, "server-replays"));
                host = new SoapHost(Service, address);
                host.Start();
                GlobalSettings.GetSettings.HighScoreServiceAddress = address;
            }

            public void Dispose()
            {
                host.Dispose();
            }
        }
    }
}
