/*
 * Draws the main menu's starfield backdrop by pulling star particles from a StarHolder pool and
 * handing them to the 2D particle service. Initialize picks a random color scheme and fills the
 * depth range with 7000 stars. Each Update spins the camera's up vector and spawns five more stars
 * at the back plane.
 */
using System;
using Microsoft.Xna.Framework;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Raldevel.Common;
using Raldevel.Graphics;

namespace Raldevel.Gui
{
	public class MainMenuStarCreator : ZComponent
	{
		private const int starSpeed = 1000;

		/// <summary>
		/// Three (scale, offset) pairs for red, green and blue. Each channel is a random value
		/// times the scale plus the offset, e.g. scheme 0 gives red = r*0.5 + 0.2 and blue = 0.
		/// </summary>
		private float[] colorMods = new float[6];

		private float timeUsed;

		private ICameraService cameraService;

		private IParticle2DService particle2DService;

		private StarHolder starHolder;

		private const int backdistance = -8000;

		private const int backArea = 7000;

		public override void Initialize()
		{
			particle2DService = (IParticle2DService)Z.Services.GetService(typeof(IParticle2DService));
			cameraService = (ICameraService)Z.Services.GetService(typeof(ICameraService));
			SetColors();
			starHolder = new StarHolder();
			starHolder.Start(0);
			InitializeStars();
		}

		private void SetColors()
		{
			int color = ZRnd.G.NextInt(0, 6);
			switch (color)
			{
				case 0:
					colorMods = new float[6] { 0.5f, 0.2f, 1f / 3f, 0f, 0f, 0f };
					break;
				case 1:
					colorMods = new float[6] { 0.5f, 0.1f, 0.5f, 0.1f, 0f, 0f };
					break;
				case 2:
					colorMods = new float[6] { 1f / 3f, 0.5f, 0.2f, 0f, 0f, 0f };
					break;
				case 3:
					colorMods = new float[6] { 0.5f, 0.1f, 0f, 0f, 0.5f, 0.1f };
					break;
				case 4:
					colorMods = new float[6] { 1f / 3f, 0.1f, 1f / 3f, 0.1f, 1f / 3f, 0.1f };
					break;
				case 5:
					colorMods = new float[6] { 1f / 3f, 0f, 0f, 0f, 0.5f, 0.2f };
					break;
				default:
					colorMods = new float[6] { 0f, 0f, 0f, 0f, 0.5f, 0.2f };
					break;
			}
		}

		public override void Dispose()
		{
			starHolder.Clear();
		}

		public override void Update(ZGameTime zTime)
		{
			// timeUsed grows by zTime.F / 20 each frame; using it as the angle of the up vector
			// rolls the view around the z axis.
			timeUsed += zTime.F / 20f;
			cameraService.CurrentCamera.Up = new Vector3((float)Math.Cos(timeUsed), (float)Math.Sin(timeUsed), 0f);
			CreateStars();
		}

		private void CreateStars()
		{
			// Five new stars per update at z = -8000 (the value of backdistance) keep the field
			// replenished as stars travel forward.
			for (int i = 0; i < 5; i++)
			{
				CreateStar(-8000f, false);
			}
		}

		private void CreateStar(float zF, bool bootClouds)
		{
			// x and y span ±7000, the value of backArea.
			float x = ZRnd.G.NextFloatBetween(-7000f, 7000f);
			float y = ZRnd.G.NextFloatBetween(-7000f, 7000f);
			Vector3 pos = new Vector3(x, y, zF);
			int small;
			StarParticle star;
			// Only draws above 0.95, about one in twenty, become large tinted stars; the rest are
			// small pale ones.
			if (ZRnd.G.NextFloat() > 0.95f)
			{
				small = ZRnd.G.NextInt(0, 3);
				star = (StarParticle)starHolder.GetParticle();
				// An empty pool simply skips this star.
				if (star == null)
				{
					return;
				}
				// Large stars: size 1.5 to 5, tinted by colorMods, alpha 0.75, velocity 1000 along
				// +z (starSpeed).
				star.Restart(pos, new Vector3(0f, 0f, 1000f), new Vector2(ZRnd.G.NextFloatBetween(1.5f, 5f)), 1400f, bootClouds, true, 1.05f, small, new Color(ZRnd.G.NextFloat() * colorMods[0] + colorMods[1], ZRnd.G.NextFloat() * colorMods[2] + colorMods[3], ZRnd.G.NextFloat() * colorMods[4] + colorMods[5], 0.75f));
			}
			else
			{
				small = ZRnd.G.NextInt(4, 7);
				star = (StarParticle)starHolder.GetParticle();
				if (star == null)
				{
					return;
				}
				// Small stars: size 0.08 to 0.2, with each channel random / 2 + 0.5, giving pale,
				// near-white colors.
				star.Restart(pos, new Vector3(0f, 0f, 1000f), new Vector2(ZRnd.G.NextFloatBetween(0.08f, 0.2f)), 5f, bootClouds, false, 1.05f, small, new Color(ZRnd.G.NextFloat() / 2f + 0.5f, ZRnd.G.NextFloat() / 2f + 0.5f, ZRnd.G.NextFloat() / 2f + 0.5f));
			}
			particle2DService.AddParticle(star);
		}

		private void InitializeStars()
		{
			// Seeding spreads stars through the whole depth from -8000 to 0, so the field is full
			// on the first frame.
			for (int i = 0; i < 7000; i++)
			{
				CreateStar(ZRnd.G.NextFloatBetween(-8000f, 0f), true);
			}
		}
	}
}
