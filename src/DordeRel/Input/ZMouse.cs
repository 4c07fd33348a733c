/*
 * Tracks the mouse across frames by shifting the current state into the last one on each Update,
 * and exposes wheel movement, position and a left-click edge.
 */
#region using statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

#endregion

namespace DordeRel.Input
{
    public class ZMouse
    {
        /// <summary>
        /// Both fields read the mouse when the object is created, so WheelChange is 0 and no click
        /// counts as new until the state changes.
        /// </summary>
        private MouseState lastMouse = Mouse.GetState();
        private MouseState mouse = Mouse.GetState();

        public void Update(GameTime gameTime)
        {
            lastMouse = mouse;
            mouse = Mouse.GetState();
        }

        public int WheelChange
        {
            // Previous minus current: ScrollWheelValue going from 120 to 240 gives -120.
            get { return (lastMouse.ScrollWheelValue - mouse.ScrollWheelValue); }
        }

        public Vector2 Position
        {
            get { return new Vector2(mouse.X, mouse.Y); }
        }

        public MouseState State
        {
            get { return mouse; }
        }

        public bool IsLeftButtonJustPressed()
        {
            return ((mouse.LeftButton == ButtonState.Pressed) &&
                (lastMouse.LeftButton == ButtonState.Released));
        }
    }
}
