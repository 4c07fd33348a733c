/*
 * Shows a medal-gained popup over other screens and closes it once five seconds of game time have
 * passed. The constructor only stores the medal data, LoadContent builds the MedalPopup from it,
 * and Update, Draw and GameWindowResized forward to that popup, so LoadContent must run before any
 * of them.
 */
using System.ServiceModel;
using Microsoft.Xna.Framework; 
using Microsoft.Xna.Framework.Content; 
using Microsoft.Xna.Framework.Graphics; 
using Microsoft.Xna.Framework.Input;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics; 
using DordeRel.Graphics.Particles;
using DordeRel.Input;
using DordeRel.Screen; 
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Raldevel.Common;
using Raldevel.Gui.Popup;
using Raldevel.Result;
using Raldevel.Story;
using Raldevel.Weapons;
using Raldevel.Gui;
using Raldevel.Gui.MainMenu;
using Saviors.Saviors.Common;

namespace Raldevel.Screen
{
    /// <summary>
    /// Show a medal being gained.
    /// </summary>
    public class MedalPopupScreen : GameScreen
    {
        /// <summary>
        /// These values are not read here; they are handed unchanged to MedalPopup in LoadContent.
        /// </summary>
        readonly int[] starPics;
        readonly int[] gainedFont;
        readonly MedalType type;
        readonly int tier;

        MedalPopup gui;

        /// <summary>
        /// Seconds of game time accumulated since the first Update.
        /// </summary>
        double timeGone;

        /// <summary>
        /// Show, hey, you gained a new medal!
        /// </summary>
        /// <param name="starPics"></param>
        /// <param name="gainedFont"></param>
        /// <param name="type"></param>
        /// <param name="tier"></param>
        public MedalPopupScreen(int[] starPics, int[] gainedFont, MedalType type, int tier)
        {
            this.starPics = starPics;
            this.gainedFont = gainedFont;
            this.type = type;
            this.tier = tier;

            IsPopup = true;
            IgnoreFocus = true;
        }

        /// <summary>
        /// Load medal popup screen.
        /// </summary>
        public override void LoadContent()
        {
            // The popup is created here and not in the constructor, so any call to Update, Draw or
            // GameWindowResized before LoadContent finds it null.
            gui = new MedalPopup(screenManager.SpriteBatch, false, starPics, gainedFont, type, tier);
            gui.Initialize();
        }

        /// <summary>
        /// Update.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            timeGone += gameTime.ElapsedGameTime.TotalSeconds;
            // Once five seconds have built up, ExitScreen is called on every later Update until
            // the screen is removed. The popup is still updated in the same frame.
            if (timeGone >= 5.0)
            {
                ExitScreen();
            }
            gui.Update(new ZGameTime(gameTime));

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draw.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            gui.Draw(gameTime, null);
        }

        /// <summary>
        /// Game window resized.
        /// </summary>
        public override void GameWindowResized()
        {
            // The popup gets the new display area directly; the base resize method is not called.
            Rectangle r = Z.DisplayArea;
            gui.GameWindowResized(r);
        }
    }
}
