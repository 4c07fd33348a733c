using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Input;

namespace DordeRel.GUI
{
	#region Documentation

	/// <summary>
	/// Menu button with 3 textures:
	/// Normal, Pressed and Selected.
	/// </summary>
	public class ZButton : Element, ISelectableMenuItem
	{
		#region Constants

		protected string selectSoundText = "menusound";
		protected string clickSoundText = "menuclicksound";
		protected int selectSound;
		protected int clickSound;

		#endregion

		#region Events

		#endregion

		#region Variables

		// All textures, must all be the same size
		public int normalTexture { get; set; } // Will also define draw size and change the area if changed
		public int selectedTexture { get; set; }
		public int pressedTexture { get; set; }

		/// <summary>
		/// Is this button selected with the mouse.
		/// </summary>
		public virtual bool Mouseover { get; set; }

		/// <summary>
		/// Is left mouse button down while over this button.
		/// </summary>
		public virtual bool MouseDown { get; set; }

		/// <summary>
		/// Is this button pressed. Should not be used when enabling pressed texture....for now.
		/// </summary>
		public virtual bool Pressed { get; set; }

		public bool Enabled { get; set; }

		public virtual bool Selected { get; protected set; }
		public Alignment Alignment { get; set; }
		private Rectangle filled;
		private Rectangle source;
		public bool SelectSoundPlayed { get; set; }

		#endregion

		#region Constructors

		public ZButton(Rectangle drawArea,
					   int normalTexture,
					   int selectedTexture,
					   int pressedTexture)
			: base(drawArea)
		{
			Enabled = true;
			this.normalTexture = normalTexture;
			this.pressedTexture = pressedTexture;
			this.selectedTexture = selectedTexture;
			this.Alignment = Alignment.FullFill;
			selectSound = (Z.Services.GetService(typeof(ISoundService)) as ISoundService).RegisterSounds(selectSoundText);
			clickSound = (Z.Services.GetService(typeof(ISoundService)) as ISoundService).RegisterImportantSounds(clickSoundText);
			// Starts as played so the first Select after construction is silent; the sound plays
			// only after a Deselect has cleared this flag.
			SelectSoundPlayed = true;
		}

		#endregion

		#region Methods

		public virtual void Select()
		{
			// Plays once per Deselect/Select cycle; repeated Select calls while selected stay
			// silent.
			if (SelectSoundPlayed == false)
			{
				(Z.Services.GetService(typeof(ISoundService)) as ISoundService).PlaySound(selectSound, 0.5f);
			}

			SelectSoundPlayed = true;
			Selected = true;
		}

		public virtual void Deselect()
		{
			SelectSoundPlayed = false;
			Selected = false;
		}

		public void SetClickSound(string soundName)
		{
			clickSoundText = soundName;
			// An empty name keeps the previously registered id, but the empty clickSoundText stops
			// HandleInput from playing any click sound.
			if (soundName != "")
			{
				clickSound = (Z.Services.GetService(typeof(ISoundService)) as ISoundService).RegisterImportantSounds(soundName);
			}
		}

		/// <summary>
		/// Check if this button is being clicked. 
		/// Should register button press for this button in Pressed variable
		/// Pressed screen status should not be decided by the state of the button
		/// </summary>
		public bool HandleInput(IInputService input, int userIndex)
		{
			// Returns before touching Mouseover, MouseDown or Pressed, so a disabled button keeps
			// whatever hover and press state it had.
			if (Enabled == false)
			{
				return false;
			}

			// A menu-select input counts only for the selected button and returns before the mouse
			// state is updated.
			if (input.IsMenuSelect(userIndex) && Selected)
			{
				if (clickSoundText != "")
				{
					(Z.Services.GetService(typeof(ISoundService)) as ISoundService).PlayImportantSound(clickSound, 0.5f);
				}

				return true;
			}

			if (HitTest(input.Mouse.Position))
			{
				Mouseover = true;
				// mouse button pressed
				if (input.Mouse.IsLeftButtonJustPressed())
				{
					Pressed = true;
					MouseDown = true;
				}
			}
			else
			{
				Mouseover = false;
			}

			// if mouse button was pressed, and menu is still active
			if (MouseDown)
			{
				// mouse button no longer pressed
				if (input.Mouse.State.LeftButton == ButtonState.Released)
				{
					MouseDown = false;
					Pressed = false;
					if (HitTest(input.Mouse.Position))
					{
						if (clickSoundText != "")
						{
							(Z.Services.GetService(typeof(ISoundService)) as ISoundService).PlayImportantSound(clickSound, 0.5f);
						}

						return true;
					}
				}
			}

			return false;
		}

		public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			// Layout comes from normalTexture's size only, so the selected and pressed textures
			// are drawn with the same rectangles.
			if (drawChanged)
			{
				filled = GetDrawArea(StupidTextureLinker.Textures[normalTexture]);
				source = CalculateSource(StupidTextureLinker.Textures[normalTexture], ref filled, this.Alignment);
				drawChanged = false;
			}

			// Pressed takes priority over Selected.
			if (Pressed)
			{
				spriteBatch.Draw(StupidTextureLinker.Textures[pressedTexture], filled, source, Color);
			}
			else if (Selected)
			{
				spriteBatch.Draw(StupidTextureLinker.Textures[selectedTexture], filled, source, Color);
			}
			else
			{
				spriteBatch.Draw(StupidTextureLinker.Textures[normalTexture], filled, source, Color);
			}
		}

		protected Rectangle GetDrawArea(Texture2D texture)
		{
			Vector2 upperLeft;
			Vector2 size;
			size = CalculateSize(texture, this.Alignment);
			upperLeft = CalculatePosition(this.Alignment, size);
			// Position is truncated but size is rounded up, e.g. a width of 10.2 becomes 11.
			return new Rectangle((int) (upperLeft.X),
								 (int) (upperLeft.Y),
								 (int) Math.Ceiling(size.X),
								 (int) Math.Ceiling(size.Y));
		}

		public bool HitTest(Vector2 hittingPoint)
		{
			// Edges count as hits, and the test uses drawTopLeft/drawBotRight, not the filled
			// rectangle.
			if (hittingPoint.X < drawTopLeft.X || hittingPoint.Y < drawTopLeft.Y ||
				hittingPoint.X > drawBotRight.X  || hittingPoint.Y > drawBotRight.Y)
			{
				return false;
			}
			return true;
		}

		#endregion
	}

	#endregion
}
