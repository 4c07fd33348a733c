using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics;

namespace DordeRel.GUI
{
	/// <summary>
	/// Holds, updates and draws a set of GUI elements laid out in a screen area.
	/// </summary>
	public class UIManager : ZComponent, ICanDraw
	{
		/// <summary>
		/// Content folder of the GUI sprites.
		/// </summary>
		public static string spriteFolder = "sprites/";

		/// <summary>
		/// Content folder of the fonts.
		/// </summary>
		public static string fontsFolder = "fonts/";

		protected SpriteBatch spriteBatch;
		protected ContentManager content;
		protected Rectangle screenArea;

		private readonly List<Element> elements = new List<Element>();
		private readonly bool addToGraphics;
		private DrawOrdering drawOrder = DrawOrdering.UIElement;

		public event EventHandler DrawOrderChanged;

		/// <summary>
		/// Creates the manager; with addToGraphics it is drawn by the graphics container once initialized,
		/// otherwise its owner draws it.
		/// </summary>
		public UIManager(SpriteBatch spriteBatch, ContentManager content, bool addToGraphics)
		{
			this.spriteBatch = spriteBatch;
			this.content = content;
			this.addToGraphics = addToGraphics;
			Visible = true;
		}

		public bool Visible { get; set; }

		public bool HasExpired { get; set; }

		/// <summary>
		/// The layer of the graphics container this manager is drawn in.
		/// </summary>
		public DrawOrdering DrawOrder
		{
			get { return drawOrder; }
			set
			{
				drawOrder = value;
				if (DrawOrderChanged != null)
				{
					DrawOrderChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Takes the whole display as screen area and joins the graphics container if asked to.
		/// </summary>
		public override void Initialize()
		{
			screenArea = Z.DisplayArea;
			if (addToGraphics)
			{
				(Z.Services.GetService(typeof(IGraphicsContainerService)) as IGraphicsContainerService).AddObject(this);
			}
		}

		public virtual void AddElement(Element element)
		{
			elements.Add(element);
		}

		public virtual void RemoveElement(Element element)
		{
			elements.Remove(element);
		}

		public override void Update(ZGameTime zTime)
		{
			for (int i = 0; i < elements.Count; i++)
			{
				elements[i].Update(zTime);
			}
		}

		/// <summary>
		/// Draws the visible elements, background first and the top layer last.
		/// </summary>
		public virtual void Draw(GameTime gameTime, Camera cam)
		{
			spriteBatch.Begin();
			for (UIDrawOrder order = UIDrawOrder.BackGround; order <= UIDrawOrder.OnTop; order++)
			{
				foreach (Element element in elements)
				{
					if (element.Visible && element.DrawOrder == order)
					{
						element.Draw(gameTime, spriteBatch);
					}
				}
			}
			spriteBatch.End();
		}

		/// <summary>
		/// Lays every element out in the new screen area.
		/// </summary>
		public virtual void GameWindowResized(Rectangle area)
		{
			screenArea = area;
			foreach (Element element in elements)
			{
				element.SetDrawArea(area);
			}
		}

		/// <summary>
		/// Lets the graphics container drop this manager.
		/// </summary>
		public override void Dispose()
		{
			HasExpired = true;
		}
	}
}
