/*
 * Implements a menu selector that cycles an integer Value from 0 to MaxValue, with a left and a
 * right ZButton around a centred ZLabel, all laid out inside the box given by the corner
 * fractions. HandleInput turns clicks or latched directional presses into ChangeValue calls, and
 * with QuickChange it records held directions that Update turns into repeated steps. Update
 * compares Value with a private copy and raises Changed once per difference. It then pushes the
 * select state and a white or grey tint to the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DordeRel.GUI;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Input;

namespace DordeRel.GUI
{
    public class ComboButton : Element, ISelectableMenuItem
    {
        /// <summary>
        /// These latch a directional press made while selected. HandleInput steps the value only
        /// once the matching quick direction is no longer held.
        /// </summary>
        private bool leftDown, rightDown;

        private ZButton leftButton, rightButton;
        protected ZLabel label;
        /// <summary>
        /// Last value reported to Changed listeners. Update compares it with the public Value to
        /// detect changes made through the property or through ChangeValue.
        /// </summary>
        private int value;

        protected int selectSound;
        protected int clickSound;

        /// <summary>
        /// Starts true so the first Select is silent. Deselect clears it, so the next Select plays
        /// the select sound once.
        /// </summary>
        public bool SelectSoundPlayed { get; set; }

        public delegate void ChangedEventHandler(object sender, ComboEventArgs e);
        private ChangedEventHandler changed;
        public event ChangedEventHandler Changed
        {
            // Retries Interlocked.CompareExchange until no other thread has replaced the delegate
            // between the read and the write, so concurrent adds or removes are not lost; remove
            // uses the same loop.
            add
            {
                ChangedEventHandler handler = changed;
                ChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    ChangedEventHandler newvalue = (ChangedEventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<ChangedEventHandler>(ref changed, newvalue, comparand);
                } while (handler != comparand);
            }

            remove
            {
                ChangedEventHandler handler = changed;
                ChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    ChangedEventHandler newvalue = (ChangedEventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<ChangedEventHandler>(ref changed, newvalue, comparand);
                } while (handler != comparand);
            }
        }
        /// <summary>
        /// Update calls this with OldValue set to the previously reported value; handlers read the
        /// new one from Value.
        /// </summary>
        public virtual void ValueChanged(ComboEventArgs e)
        {
            if (changed != null)
            {
                changed(this, e);
            }
        }

        public bool Enabled { get; set; }

        public int Value { get; set; }

        /// <summary>
        /// Enables auto-repeat. Once time accumulated from zTime.F passes 0.5 while the recorded
        /// direction stays the same, Update steps the value on every call.
        /// </summary>
        public bool QuickChange;
        private int lastDirection;
        private int currentDirection;
        private float time;

        private int maxValue;
        /// <summary>
        /// Lowering MaxValue below the current Value resets Value to 0 rather than clamping it. For
        /// example, Value 5 with MaxValue set to 3 becomes 0, and the next Update reports the
        /// change.
        /// </summary>
        public int MaxValue 
        { 
            get{return maxValue;} 
            set
            {
                maxValue = value;
                if (maxValue < Value)
                {
                    Value = 0;
                }
            } 
        }

        public virtual bool Selected { get; set; }

        public string Text 
        { 
            get
            {
                return label.Text;
            }
            set
            {
                label.Text = value;
            }
        }

        protected string selectSoundText = "menusound";
        protected string clickSoundText = "menuclicksound";

        /// <summary>
        /// buttonTextures needs at least six entries: 0 to 2 for the left button, 3 to 5 for the
        /// right. topleft and bottomright are fractions of drawArea.
        /// </summary>
        public ComboButton(Rectangle drawArea, Vector2 topleft, Vector2 bottomright, List<int> buttonTextures, int font)
            :base(drawArea)
        {
            Enabled = true;
            PosTopLeft = topleft;
            PosBotRight = bottomright;

            // The children take the combo's pixel box as their area and place themselves by
            // fractions of it: left arrow 0 to 0.2, right arrow 0.8 to 1, and label 0.15 to 0.85,
            // overlapping both arrows.
            Rectangle buttonDraw = new Rectangle((int)drawTopLeft.X, (int)drawTopLeft.Y, (int)(drawBotRight.X - drawTopLeft.X), (int)(drawBotRight.Y - drawTopLeft.Y));
            leftButton = new ZButton(buttonDraw, buttonTextures[0], buttonTextures[1], buttonTextures[2]) { PosTopLeft = new Vector2(0, 0), PosBotRight = new Vector2(0.2f, 1), Alignment=Alignment.Left|Alignment.MaintainAspectRatio };
            rightButton = new ZButton(buttonDraw, buttonTextures[3], buttonTextures[4], buttonTextures[5]) { PosTopLeft = new Vector2(0.8f, 0), PosBotRight = new Vector2(1, 1), Alignment =  Alignment.Right | Alignment.MaintainAspectRatio };
            leftButton.SetClickSound(""); rightButton.SetClickSound("");

            label = new ZLabel(buttonDraw, font) { PosTopLeft = new Vector2(0.15f, 0), PosBotRight = new Vector2(0.85f, 1), Alignment =Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio };
            
            this.value = Value;

            selectSound = (Z.Services.GetService(typeof(Audio.ISoundService)) as Audio.ISoundService).RegisterSounds(selectSoundText);
            clickSound = (Z.Services.GetService(typeof(Audio.ISoundService)) as Audio.ISoundService).RegisterImportantSounds(clickSoundText);
            SelectSoundPlayed = true;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Re-lays out the children from drawArea after a position change has been flagged,
            // before they draw.
            if (drawChanged)
            {
                SetDrawArea(drawArea);
            }
            leftButton.Draw(gameTime, spriteBatch);
            rightButton.Draw(gameTime, spriteBatch);
            label.Draw(gameTime, spriteBatch);
        }

        public virtual void Select()
        {
            // The sound plays only on the first Select after a Deselect. The children's flags are
            // set too, so they stay silent.
            if (!SelectSoundPlayed)
                (Z.Services.GetService(typeof(Audio.ISoundService)) as Audio.ISoundService).PlaySound(selectSound, .5f,0);
            SelectSoundPlayed = true;
            rightButton.SelectSoundPlayed = true;
            leftButton.SelectSoundPlayed = true;
            Selected = true;
        }

        public virtual void Deselect()
        {
            // Clears the latches, the auto-repeat timer and the pressed look, so nothing carries
            // over to the next selection.
            SelectSoundPlayed = false;
            Selected = false;
            leftDown = false; rightDown = false;
            lastDirection = 0; currentDirection = 0; time = 0;
            leftButton.Pressed = false; rightButton.Pressed = false;
        }

        public override void SetDrawArea(Rectangle drawingArea)
        {
            base.SetDrawArea(drawingArea);
            Rectangle buttonDraw = new Rectangle((int)drawTopLeft.X, (int)drawTopLeft.Y, (int)(drawBotRight.X - drawTopLeft.X), (int)(drawBotRight.Y - drawTopLeft.Y));
            leftButton.SetDrawArea(buttonDraw);
            rightButton.SetDrawArea(buttonDraw);
            label.SetDrawArea(buttonDraw);
        }

        public override bool Update(ZGameTime zTime)
        {
            // Relies on HandleInput having moved currentDirection into lastDirection. A changed
            // direction restarts the timer, while a steady one, including no direction, keeps
            // accumulating.
            if(QuickChange)
            {
                if(lastDirection == currentDirection)
                {
                    time += zTime.F;
                    if(time > 0.5f)
                        ChangeValue(currentDirection);
                }
                else
                {
                    time = 0;
                }
            }

            // Catches any change of Value since the last Update, whoever made it, and reports it
            // once with the old value.
            if (value != Value)
            {
                int oldValue = value;
                value = Value;
                ValueChanged(new ComboEventArgs() { OldValue = oldValue });
            }
            if (Selected)
            {
                leftButton.Select();
                rightButton.Select();
            }
            else
            {
                leftButton.Deselect();
                rightButton.Deselect();
            }

            if (Enabled)
            {
                leftButton.Color = Color.White;
                rightButton.Color = Color.White;
                label.Color = Color.White;
            }
            else
            {
                leftButton.Color = Color.Gray;
                rightButton.Color = Color.Gray;
                label.Color = Color.Gray;
            }

            return base.Update(zTime);
        }

        /// <summary>
        /// Returns true when input was consumed, which happens on a confirm press while selected or
        /// on a left or right step. The checks run in order and the first match returns.
        /// </summary>
        public virtual bool HandleInput(IInputService input, int userIndex)
        {
            if (!Enabled)
                return false;

            if (input.IsMenuSelect(userIndex) && Selected)
            {
                if (clickSoundText != "")
                    (Z.Services.GetService(typeof(Audio.ISoundService)) as Audio.ISoundService).PlayImportantSound(clickSound, .5f,0);
                return true;
            }

            // Shifts the previous sample into lastDirection before reading the new one, so Update
            // has two consecutive samples to compare.
            if (QuickChange && Selected)
            {
                lastDirection = currentDirection;
                if (input.IsQuickMenuLeft())
                {
                    currentDirection = -1;
                }
                else if (input.IsQuickMenuRight())
                {
                    currentDirection = 1;
                }
                else
                {
                    currentDirection = 0;
                }
            }

            // A step fires when the child button reports activation, or when a latched menu-left
            // press is no longer held as quick-left, so a keyboard or pad press acts on release.
            // Latches and pressed state are cleared so it fires once.
            if (leftButton.HandleInput(input, userIndex) || (!input.IsQuickMenuLeft() && leftDown))
            {
                leftDown = false; rightDown = false;
                leftButton.MouseDown = false; leftButton.Pressed = false;
                ChangeValue(-1);
                return true;
            }

            if (rightButton.HandleInput(input, userIndex) || (!input.IsQuickMenuRight() && rightDown))
            {
                leftDown = false; rightDown = false;
                rightButton.MouseDown = false; rightButton.Pressed = false;
                ChangeValue(1);
                return true;
            }

            // Latches the press; the branch above steps the value on a later call, after release.
            if (input.IsMenuLeft(userIndex) && Selected)
            {
                leftDown = true;
                leftButton.Pressed = true;
            }

            if (input.IsMenuRight(userIndex) && Selected)
            {
                rightDown = true;
                rightButton.Pressed = true;
            }

            return false;
        }

        /// <summary>
        /// Wraps instead of clamping. With MaxValue 3, 3 + 1 gives 0 and 0 - 1 gives 3. An
        /// overshoot of more than one also lands on an end, e.g. 0 + 5 gives 0.
        /// </summary>
        public void ChangeValue(int change)
        {
            Value += change;
            if (Value < 0) { Value = MaxValue; }
            if (Value > MaxValue) { Value = 0; }
        }

        /// <summary>
        /// Edges count as hits; the test uses the combo's pixel box, not drawArea.
        /// </summary>
        public bool HitTest(Vector2 hittingPoint)
        {
            if (hittingPoint.X < drawTopLeft.X || hittingPoint.Y < drawTopLeft.Y || hittingPoint.X > drawBotRight.X || hittingPoint.Y > drawBotRight.Y)
                return false;

            return true;
        }


        /// <summary>
        /// Sets the reported copy as well as Value, so the next Update sees no difference and
        /// Changed is not raised. Negative and too-large inputs both become 0.
        /// </summary>
        public void SilentSetValue(int silentValue)
        {
            if (silentValue < 0) { silentValue = 0; }
            if (silentValue > MaxValue) { silentValue = 0; }

            value = silentValue;
            Value = silentValue;
        }
    }
}
