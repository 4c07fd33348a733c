using System;
using Microsoft.Xna.Framework;
using DordeRel.Input;

namespace DordeRel.Screen
{
    /// <summary>
    /// One layer of the game (a menu, a stage, a popup) that the ScreenManager updates and draws,
    /// with its transition on and off.
    /// </summary>
    public abstract class GameScreen
    {
        protected ScreenManager screenManager;
        private bool otherScreenHasFocus;

        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            set { screenManager = value; }
        }

        public PlayerIndex? ControllingPlayer { get; internal set; }

        /// <summary>
        /// A popup does not hide the screens below it.
        /// </summary>
        public bool IsPopup { get; protected set; }

        /// <summary>
        /// A screen that never takes the input focus, never covers other screens and is not exited
        /// when a new screen is loaded.
        /// </summary>
        public bool IgnoreFocus { get; set; }

        public TimeSpan TransitionOnTime { get; protected set; }
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 0 when fully on, 1 when fully off.
        /// </summary>
        public float TransitionPosition { get; protected set; }

        public float TransitionAlpha
        {
            get { return 1f - TransitionPosition; }
        }

        public ScreenState ScreenState { get; protected set; }

        public bool IsExiting { get; protected internal set; }

        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// Whether LoadContent has already run (through a LoadingScreen) before the screen is added.
        /// </summary>
        internal bool Preloaded { get; private set; }

        protected GameScreen()
        {
            TransitionPosition = 1f;
            ScreenState = ScreenState.TransitionOn;
        }

        /// <summary>
        /// Called on the main thread before LoadContent runs on a loader thread.
        /// </summary>
        public void SetupPreload()
        {
            Preloaded = true;
        }

        public virtual void LoadContent()
        { }

        public virtual void UnloadContent()
        { }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves the transition on; false once it has reached its end.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = time == TimeSpan.Zero ? 1f :
                (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            TransitionPosition += delta * direction;

            if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        public virtual void HandleInput(IInputService input)
        { }

        public virtual void Draw(GameTime gameTime)
        { }

        /// <summary>
        /// Called when the window or the resolution changes.
        /// </summary>
        public abstract void GameWindowResized();

        /// <summary>
        /// Transitions the screen off and removes it; at once when it has no transition-off time.
        /// </summary>
        public virtual void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                IsExiting = true;
        }
    }
}
