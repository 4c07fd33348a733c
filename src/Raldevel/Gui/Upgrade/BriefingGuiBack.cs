/*
 * Builds a full-screen briefing backdrop: the constructor puts it on the background draw layer,
 * and Initialize sizes one background image from the graphics service's back area and adds it as
 * an element.
 */
using DordeRel.Common;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.Graphics;

namespace Raldevel.Gui.Upgrade{
	/// <summary>
	/// Basic layout display for GUI with background darke area.
	/// </summary>
	public class BriefingGuiBack : InputUIManager{

		Background back;
		protected ZTexture darkener;

		public BriefingGuiBack(SpriteBatch spriteBatch, ContentManager content) : base(spriteBatch,content,true){
			DrawOrder = DrawOrdering.BackgroundTexture;
		}

		public override void Initialize ()
		{
			base.Initialize ();

			IGraphicsContainerService graphicsContainer = (IGraphicsContainerService)Z.Services.GetService(typeof(IGraphicsContainerService));
			screenArea = graphicsContainer.BackArea.Bounds;
			// Only the back area's width and height are kept; zeroing its offset anchors the
			// backdrop at the screen origin.
			screenArea.X = 0;
			screenArea.Y = 0;

			back = new Background(screenArea, StupidTextureLinker.LoadTexture("briefingback", TextureType.Sprite)){
				PosTopLeft = new Microsoft.Xna.Framework.Vector2(0f, 0f),
				PosBotRight = new Microsoft.Xna.Framework.Vector2(1f, 1f),
				Alignment = Alignment.VerticalFillHCenter,
			};

			AddElement(back);
		}
	}
}
