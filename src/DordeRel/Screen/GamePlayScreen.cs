using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics;

namespace DordeRel.Screen
{
    /// <summary>
    /// A screen that runs a set of components (a stage, a menu with its 3D backdrop) on its own content
    /// and graphics container, on a tick-based game time that replays can repeat exactly.
    /// </summary>
    public abstract class GamePlayScreen : GameScreen
    {
        /// <summary>
        /// Game ticks one frame adds at 60 fps.
        /// </summary>
        private const long defaultFrameSpeed = 140000;

        /// <summary>
        /// The game-wide content, passed on to the next screens.
        /// </summary>
        protected ContentManager generalContent;

        /// <summary>
        /// The content of this screen only, unloaded with it.
        /// </summary>
        protected ZContentManager stageContent;

        protected List<ZComponent> components = new List<ZComponent>();
        protected GraphicsContainer gContainer;

        /// <summary>
        /// Keep the components running while another screen has the focus.
        /// </summary>
        protected bool updateOnBackground;

        protected ZGameTime zTime = new ZGameTime(0, 0);

        /// <summary>
        /// Game ticks added each frame.
        /// </summary>
        protected long timeProgress = defaultFrameSpeed;

        /// <summary>
        /// Game ticks since the screen started.
        /// </summary>
        protected long timeTicks;

        /// <summary>
        /// Game time per real time at the current frame rate.
        /// </summary>
        protected double timeProgressP = 1;

        protected float pauseAlpha;

        protected GamePlayScreen(ContentManager generalContent)
        {
            this.generalContent = generalContent;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Creates the components; their constructors register the services.
        /// </summary>
        protected abstract void CreateComponents();

        /// <summary>
        /// Creates the graphics container, before the components that set its areas.
        /// </summary>
        protected virtual void Initialize()
        {
            gContainer = new GraphicsContainer(Z.GraphicsDevice, ScreenManager.SpriteBatch);
        }

        /// <summary>
        /// Runs once every component has registered its service, before they initialize; nothing to do by default.
        /// </summary>
        protected virtual void Preload()
        { }

        public override void LoadContent()
        {
            stageContent = new ZContentManager(Z.Services, "Content");
            Initialize();
            CreateComponents();
            // the ships made in the components' Initialize already use what Preload links
            Preload();

            gContainer.Initialize();
            foreach (ZComponent component in components)
                component.Initialize();
            foreach (ZComponent component in components)
                component.LoadContent();
        }

        public override void UnloadContent()
        {
            foreach (ZComponent component in components)
                component.Dispose();
            gContainer.Dispose();
            stageContent.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            TransitionStuff(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive || updateOnBackground)
            {
                timeTicks += timeProgress;
                zTime = new ZGameTime(timeTicks, timeProgress);
                timeProgressP = (double)timeProgress / ScreenManager.Game.TargetElapsedTime.Ticks;

                foreach (ZComponent component in components)
                    component.Update(zTime);
            }
        }

        /// <summary>
        /// The transition and the fade while the screen is paused under another one.
        /// </summary>
        protected void TransitionStuff(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);

            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);
        }

        public override void Draw(GameTime gameTime)
        {
            gContainer.Draw(gameTime);

            if (TransitionPosition > 0 || pauseAlpha > 0)
                ScreenManager.FadeBackBufferToBlack(MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2));
        }

        /// <summary>
        /// Spreads the graphics container over the new display; screens with their own layout set theirs after.
        /// </summary>
        public override void GameWindowResized()
        {
            gContainer.GameArea = new Viewport(Z.DisplayArea);
            gContainer.UIArea = new Viewport(Z.DisplayArea);
        }
    }
}
