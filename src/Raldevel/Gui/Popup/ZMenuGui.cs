using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.GUI;
using DordeRel.Graphics;
using DordeRel.Input;
using DordeRel.Screen;
using DordeRel.Common;
using Alignment = DordeRel.GUI.Alignment;

namespace Raldevel.Gui.Popup
{
	/// <summary>
	/// A popup menu: a header, a column of buttons described by the subclass and a tooltip line.
	/// A press hands the button's function value to ButtonPressed; cancel calls GoBack.
	/// </summary>
	public abstract class ZMenuGui : InputUIManager
	{
		protected readonly ScreenManager screenManager;
		protected readonly GameScreen owner;

		protected List<MenuTextButton> buttons = new List<MenuTextButton>();
		protected string[] buttonTooltips;
		protected ZLabel headerLabel;

		private readonly string title;
		private int[] functionValues;
		private ZLabel tooltipLabel;

		protected ZMenuGui(SpriteBatch spriteBatch, ContentManager content, string title, ScreenManager screenManager, GameScreen owner, bool addToGraphics)
			: base(spriteBatch, content, addToGraphics)
		{
			this.title = title;
			this.screenManager = screenManager;
			this.owner = owner;
		}

		/// <summary>
		/// Number of buttons in the column.
		/// </summary>
		protected abstract int ButtonCount { get; }

		/// <summary>
		/// Called on cancel.
		/// </summary>
		protected abstract void GoBack();

		/// <summary>
		/// Called with the function value of the pressed button.
		/// </summary>
		protected abstract void ButtonPressed(int functionValue);

		/// <summary>
		/// Sprite names of the buttons.
		/// </summary>
		protected abstract void ButtonTextures(out string normal, out string selected, out string pressed);

		/// <summary>
		/// Font names, without the fonts folder.
		/// </summary>
		protected abstract void Fonts(out string normal, out string selected, out string header, out string tooltipFont);

		/// <summary>
		/// Text, function value and tooltip of the button at an index.
		/// </summary>
		protected abstract void ButtonValues(int index, out string text, out int functionValue, out string tooltipText);

		/// <summary>
		/// Top left and bottom right corner of the button column, relative to the screen.
		/// </summary>
		protected abstract Vector2[] ButtonArea();

		protected string Title
		{
			set { headerLabel.Text = value; }
		}

		protected void ExitScreen()
		{
			owner.ExitScreen();
		}

		public override void Initialize()
		{
			base.Initialize();

			string normal, selectedTexture, pressed;
			ButtonTextures(out normal, out selectedTexture, out pressed);
			int normalTex = StupidTextureLinker.LoadTexture(normal, TextureType.Sprite);
			int selectedTex = StupidTextureLinker.LoadTexture(selectedTexture, TextureType.Sprite);
			int pressedTex = StupidTextureLinker.LoadTexture(pressed, TextureType.Sprite);

			string normalFont, selectedFont, headerFont, tooltipFont;
			Fonts(out normalFont, out selectedFont, out headerFont, out tooltipFont);
			int normalFontIndex = StupidTextureLinker.LoadFont(fontsFolder + normalFont);
			int selectedFontIndex = StupidTextureLinker.LoadFont(fontsFolder + selectedFont);

			Vector2[] area = ButtonArea();
			headerLabel = new ZLabel(screenArea, StupidTextureLinker.LoadFont(fontsFolder + headerFont))
			{
				PosTopLeft = new Vector2(area[0].X, area[0].Y - 0.1f),
				PosBotRight = new Vector2(area[1].X, area[0].Y - 0.02f),
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
				Text = title
			};
			AddElement(headerLabel);

			int count = ButtonCount;
			float height = (area[1].Y - area[0].Y) / count;
			buttonTooltips = new string[count];
			functionValues = new int[count];
			for (int i = 0; i < count; i++)
			{
				string text;
				ButtonValues(i, out text, out functionValues[i], out buttonTooltips[i]);
				buttons.Add(new MenuTextButton(screenArea, new Vector2(area[0].X, area[0].Y + i * height),
					new Vector2(area[1].X, area[0].Y + (i + 1) * height), normalTex, selectedTex, pressedTex,
					normalFontIndex, selectedFontIndex, text));
				AddElement(buttons[i]);
			}

			tooltipLabel = new ZLabel(screenArea, StupidTextureLinker.LoadFont(fontsFolder + tooltipFont))
			{
				PosTopLeft = new Vector2(0.05f, 0.9f),
				PosBotRight = new Vector2(0.95f, 0.995f),
				Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
			};
			AddElement(tooltipLabel);

			Select(0);
		}

		public override void Update(ZGameTime zTime)
		{
			base.Update(zTime);
			tooltipLabel.Text = buttons[selected].Enabled ? buttonTooltips[selected] : "";
		}

		public override void HandleInput(IInputService input, int userIndex)
		{
			base.HandleInput(input, userIndex);

			for (int i = 0; i < buttons.Count; i++)
			{
				if (buttons[i].HandleInput(input, userIndex))
				{
					ButtonPressed(functionValues[i]);
					return;
				}
			}

			if (input.IsMenuCancel(userIndex))
			{
				GoBack();
			}
		}
	}
}
