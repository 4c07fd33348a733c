/*
 * Runs a popup that checks online whether the player's score improved, asks whether to upload it,
 * uploads it and then opens the replay-saving screen. Update is a per-frame state machine over the
 * phase field. It starts a background task, polls it for completion, and rewrites the title and
 * the two buttons to suit the phase. ButtonPressed moves the phase on from the user's choice. The
 * network work runs in static methods on tasks, which share only the static highScoreService
 * fetched in Initialize. Its BannedPlayer flag carries an upload's ban result into later checks.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Saviors.Saviors.Common;
using DordeRel.Common;
using DordeRel.Screen;
using Raldevel.Screen;
using Raldevel.Story;

namespace Raldevel.Gui.Popup
{
    public class UploadScoreGui : ZMenuGui
    {
        /// <summary>
        /// Button indices: Yes is 0 and No is 1, matching ButtonCount and the indices passed to
        /// SetButton.
        /// </summary>
        enum ButtonFunctions { Yes, No }
        /// <summary>
        /// Phases that Update and ButtonPressed switch on; a new instance starts at Loaded, the
        /// enum default.
        /// </summary>
        enum UploadPhase
        {
            Loaded,
            CheckingScore,
            CheckingScoreFailed,
            AskUpload,
            Uploading,
            Success,
            Failed
        }

        /// <summary>
        /// Outcome of CheckScore; ConnectionFailed stands for any SystemException thrown during the
        /// check.
        /// </summary>
        enum ImprovedScoreResult
        {
            ScoreNotImproved, PlayerBanned, ScoreImproved, ConnectionFailed
        }
        private const string _scoreUpload = "Score and replay uploaded";
        private const string _replaySaveFail = "Score uploaded but there was an error saving the replay";
        private const string _betterScore = "Error uploading score: equal or better score for this user already exists on the server";
        private const string _invalidFps = "Error uploading score: FPS fluctuation outside valid range";
        private const string _banned = "Error uploading score: user is banned";
        private const string _unableToConnectToServer = "Connection to the server failed.";

        private readonly bool fromGameOver;
        /// <summary>
        /// Upload results that end the flow at Success rather than Failed, including the rejections
        /// for an existing better score, invalid FPS and a ban. Any other text, such as the
        /// connection-failure message, leads to Failed and a retry offer.
        /// </summary>
        private string[] successStrings = new[]
        {
            _scoreUpload,
            _replaySaveFail,
            _betterScore,
            _invalidFps,
            _banned
        };

        private UploadPhase phase;
        private bool uploadDone;
        private Task<ImprovedScoreResult> checkScoreTask;
        private Task<string> uploadScoreTask;
        /// <summary>
        /// Static because the task bodies UploadScore and CheckScore are static; it is set in
        /// Initialize, which must run before any task starts.
        /// </summary>
        private static IHighScoreClient highScoreService;

        public UploadScoreGui(SpriteBatch spriteBatch, ContentManager content, ScreenManager screenManager, GameScreen owner, bool fromGameOver)
            : base(spriteBatch, content, string.Empty, screenManager, owner, false)
        {
            this.fromGameOver = fromGameOver;
        }

        protected override int ButtonCount
        {
            get { return 2; }
        }

        /// <summary>
        /// Left empty so the back input does nothing; the popup can only be closed through its
        /// buttons.
        /// </summary>
        protected override void GoBack()
        {
        }

        /// <summary>
        /// Phases not listed (Loaded and CheckingScore) ignore presses, as does Uploading, so no
        /// second task is started while one runs.
        /// </summary>
        protected override void ButtonPressed(int i)
        {
            switch (phase)
            {
                case UploadPhase.CheckingScoreFailed:

                    if (i == (int)ButtonFunctions.Yes)
                    {
                        // Starts a new check task, replacing the failed one, which Update no
                        // longer polls.
                        CheckScoreAsync();
                        phase = UploadPhase.CheckingScore;
                    }
                    else
                        QuitScreen();
                    break;
                case UploadPhase.AskUpload:
                // Failed shares the AskUpload handling, so Yes after a failed upload retries it.
                case UploadPhase.Failed:
                    if (i == (int)ButtonFunctions.Yes)
                    {
                        UploadScoreAsync();
                        phase = UploadPhase.Uploading;
                    }
                    else
                        QuitScreen();
                    break;
                case UploadPhase.Uploading:
                    break;
                case UploadPhase.Success:
                    QuitScreen();
                    break;
            }
        }

        /// <summary>
        /// Every exit path goes through here: it opens the replay-saving screen, passing
        /// fromGameOver on, and removes the owning screen.
        /// </summary>
        private void QuitScreen()
        {
            screenManager.AddScreen(new SaveReplayScreen(content, fromGameOver));
            screenManager.RemoveScreen(owner);
        }

        protected override void ButtonTextures(out string normal, out string selected, out string pressed)
        {
            normal = "buttons/emptytexture";
            selected = "buttons/menubuttonselected";
            pressed = "buttons/menubuttonpressed";
        }

        protected override void Fonts(out string normal, out string selected, out string header, out string tooltipFont)
        {
            normal = "upgrademenufont";
            selected = "menuselect";
            header = "MainMenuHeader";
            tooltipFont = "description-font";
        }

        protected override void ButtonValues(int index, out string text, out int functionValue, out string tooltipText)
        {
            functionValue = index;
            switch ((ButtonFunctions)index)
            {
                case ButtonFunctions.Yes:
                    text = "Yes";
                    tooltipText = "Upload score and replay to server";
                    break;
                case ButtonFunctions.No:
                    text = "No";
                    tooltipText = "Cancel upload";
                    break;
                default:
                    text = "Broken";
                    functionValue = -1;
                    tooltipText = "Error";
                    break;
            }
        }

        public override void Initialize()
        {
            highScoreService = (IHighScoreClient)Z.Services.GetService(typeof(IHighScoreClient));
            base.Initialize();

            // Buttons stay hidden until the score check settles on a phase that shows them.
            DisableButtons();
        }

        public override void Update(ZGameTime zTime)
        {
            base.Update(zTime);
            switch (phase)
            {
                case UploadPhase.Loaded:
                    CheckScoreAsync();
                    phase = UploadPhase.CheckingScore;
                    DisableButtons();
                    break;
                case UploadPhase.CheckingScore:
                    // Result is read only after IsCompleted is true, so the game loop never blocks
                    // waiting for the network.
                    if (checkScoreTask.IsCompleted)
                        switch (checkScoreTask.Result)
                        {
                            // A score that did not improve and a banned player both leave straight
                            // to the replay screen without asking.
                            case ImprovedScoreResult.ScoreNotImproved:
                                QuitScreen();
                                break;
                            case ImprovedScoreResult.PlayerBanned:
                                QuitScreen();
                                break;
                            case ImprovedScoreResult.ScoreImproved:
                                Title = "Upload score and replay?";
                                phase = UploadPhase.AskUpload;
                                break;
                            case ImprovedScoreResult.ConnectionFailed:
                                Title = "Error connecting to server.";
                                phase = UploadPhase.CheckingScoreFailed;
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    else
                    {
                        // The count passed in is (TotalF * 5) % 4 truncated, cycling 0 to 3; for
                        // example, TotalF 1.3 gives 6.5 % 4 = 2.5, so 2.
                        Title = ZLib.Addstrings("Connecting", ".", (int)((zTime.TotalF * 5) % 4));
                        DisableButtons();
                    }
                    break;
                case UploadPhase.CheckingScoreFailed:
                    // Buttons are set again every frame while in this phase, which is how they
                    // reappear after the earlier DisableButtons calls.
                    SetButton((int)ButtonFunctions.Yes, "Try again", "Attempt to reconnect and check your score online");
                    SetButton((int)ButtonFunctions.No, "Cancel", "Cancel score check");
                    break;
                case UploadPhase.AskUpload:
                    SetButton((int)ButtonFunctions.Yes, "Yes", "Upload score and replay to server");
                    SetButton((int)ButtonFunctions.No, "No", "Cancel upload");
                    break;
                case UploadPhase.Uploading:
                    if (uploadScoreTask.IsCompleted)
                    {
                        // The result text is shown in the header label directly, whether it
                        // reports success or failure.
                        headerLabel.Text = uploadScoreTask.Result;
                        // BannedPlayer is checked as well, since UploadScore sets it when the
                        // server answers with the ban message.
                        if (highScoreService.BannedPlayer || successStrings.Contains(uploadScoreTask.Result))
                            phase = UploadPhase.Success;
                        else
                            phase = UploadPhase.Failed;
                    }
                    else
                    {
                        Title = ZLib.Addstrings("Uploading", ".", (int)((zTime.TotalF * 5) % 4));
                        DisableButtons();
                    }
                    break;
                case UploadPhase.Success:
                    // Only OK remains; pressing it in Success quits through ButtonPressed.
                    SetButton((int)ButtonFunctions.Yes, "OK", string.Empty);
                    DisableButton((int)ButtonFunctions.No);
                    break;
                case UploadPhase.Failed:
                    SetButton((int)ButtonFunctions.Yes, "Try again", "Try uploading the score again");
                    SetButton((int)ButtonFunctions.No, "Cancel", "Don't try uploading again");
                    break;
            }
        }

        private void DisableButton(int index)
        {
            buttons[index].Visible = false;
            buttons[index].Enabled = false;
        }

        private void SetButton(int index, string text, string tooltip)
        {
            buttons[index].Visible = true;
            buttons[index].Enabled = true;
            buttons[index].Text = text;
            buttonTooltips[index] = ZLib.WrapText(tooltip, 70, 2);
        }

        private void DisableButtons()
        {
            DisableButton((int)ButtonFunctions.Yes);
            DisableButton((int)ButtonFunctions.No);
        }

        /// <summary>
        /// Builds and starts the upload task; Update polls uploadScoreTask for the result.
        /// </summary>
        private void UploadScoreAsync()
        {
            uploadScoreTask = new Task<string>(UploadScore);
            uploadScoreTask.Start();
        }

        /// <summary>
        /// Runs off the game thread. Returns the service's status text, or the connection-failure
        /// message after logging any SystemException to connectionError.log in the save folder.
        /// </summary>
        private static string UploadScore()
        {
            string status;
            try
            {
                status = highScoreService.UploadScore();
                // A ban reply is remembered on the shared service, so the next CheckScore returns
                // PlayerBanned without contacting the server.
                if (status == _banned)
                    highScoreService.BannedPlayer = true;
            }
            catch (SystemException e)
            {
                ZSerializer.WriteErrorFile(ZSerializer.GameSaveFolder + "connectionError.log", e);
                return _unableToConnectToServer;
            }
            return status;
        }

        private void CheckScoreAsync()
        {
            checkScoreTask = new Task<ImprovedScoreResult>(CheckScore);
            checkScoreTask.Start();
        }

        /// <summary>
        /// Runs off the game thread. A known ban short-circuits the server call, and any
        /// SystemException is reported as ConnectionFailed rather than thrown.
        /// </summary>
        private static ImprovedScoreResult CheckScore()
        {
            bool result = false;
            try
            {
                if(highScoreService.BannedPlayer)
                    return ImprovedScoreResult.PlayerBanned;
                result = highScoreService.CheckImprovedScore();
                if (!result)
                    return ImprovedScoreResult.ScoreNotImproved;
                return ImprovedScoreResult.ScoreImproved;
            }
            catch (SystemException)
            {
                return ImprovedScoreResult.ConnectionFailed;
            }
        }

        /// <summary>
        /// Two corner points, given as fractions, that mark out where the two buttons are placed.
        /// </summary>
        protected override Vector2[] ButtonArea()
        {
            return new[]
            {
                new Vector2(0.15f, 0.4f), new Vector2(0.65f, 0.52f)
            };
        }
    }
}
