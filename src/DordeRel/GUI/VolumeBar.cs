using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Input;

namespace DordeRel.GUI
{
	/// <summary>
	/// A bar the user sets: left/right change the value while it is selected (repeating while held),
	/// and clicking or dragging with the mouse sets it from the pointer's position.
	/// </summary>
	public class VolumeBar : ZBar, ISelectableMenuItem
	{
		private const float step = 5f;
		private const float repeatDelay = 0.5f;
		private const float repeatSpeed = 50f;

		private readonly int selectSound;
		private bool dragging;
		private int heldDirection;
		private float heldTime;

		public bool Enabled { get; set; }

		public bool Selected { get; private set; }

		public bool SelectSoundPlayed { get; set; }

		public VolumeBar(Rectangle drawArea, Texture2D full, Texture2D empty)
			: base(drawArea, full, empty)
		{
			Enabled = true;
			SelectSoundPlayed = true;
			Color = Color.Gray;
			selectSound = (Z.Services.GetService(typeof(ISoundService)) as ISoundService).RegisterSounds("menusound");
		}

		public void Select()
		{
			if (!SelectSoundPlayed)
			{
				(Z.Services.GetService(typeof(ISoundService)) as ISoundService).PlaySound(selectSound, 0.5f);
			}
			SelectSoundPlayed = true;
			Selected = true;
			Color = Color.White;
		}

		public void Deselect()
		{
			SelectSoundPlayed = false;
			Selected = false;
			heldDirection = 0;
			Color = Color.Gray;
		}

		/// <summary>
		/// Reads left/right and the mouse; true when the value was changed or the bar clicked.
		/// </summary>
		public bool HandleInput(IInputService input, int userIndex)
		{
			if (!Enabled)
			{
				return false;
			}

			if (input.Mouse.IsLeftButtonJustPressed() && HitTest(input.Mouse.Position))
			{
				dragging = true;
			}
			if (dragging)
			{
				dragging = input.Mouse.State.LeftButton == ButtonState.Pressed;
				ChangeValue((input.Mouse.Position.X - drawTopLeft.X) / (drawBotRight.X - drawTopLeft.X) * MaxValue - Value);
				return true;
			}

			if (!Selected)
			{
				return false;
			}
			heldDirection = input.IsQuickMenuLeft() ? -1 : input.IsQuickMenuRight() ? 1 : 0;
			if (input.IsMenuLeft(userIndex))
			{
				ChangeValue(-step);
				return true;
			}
			if (input.IsMenuRight(userIndex))
			{
				ChangeValue(step);
				return true;
			}
			return false;
		}

		public override bool Update(ZGameTime zTime)
		{
			if (heldDirection != 0)
			{
				heldTime += zTime.F;
				if (heldTime > repeatDelay)
				{
					ChangeValue(heldDirection * repeatSpeed * zTime.F);
				}
			}
			else
			{
				heldTime = 0;
			}
			return base.Update(zTime);
		}

		public bool HitTest(Vector2 hittingPoint)
		{
			return hittingPoint.X >= drawTopLeft.X && hittingPoint.Y >= drawTopLeft.Y &&
				hittingPoint.X <= drawBotRight.X && hittingPoint.Y <= drawBotRight.Y;
		}

		private void ChangeValue(float change)
		{
			Value = ZMath.KeepInsideBounds(Value + change, 0f, MaxValue);
		}
	}
}
