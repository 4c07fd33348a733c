/*
 * Shows a paged list of replay files from either the local replay folder or the downloaded replay
 * folder and starts playback of the one picked. Initialize builds the header, a mode combo, a page
 * combo, twenty reusable replay rows and a Back button. Selected then calls FilterFiles, which
 * scans the folder for the current mode, counts the pages and fills the rows. Later, Update
 * re-runs FilterFiles when the mode changes and refreshes the rows when the page combo's value
 * changes. HandleInput turns left/right into page changes and row clicks into replay indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.Input;
using DordeRel.Screen;
using Raldevel.Result;
using Raldevel.Screen;

namespace Raldevel.Gui.MainMenu
{
	public class LoadReplayMenu : BaseMainMenuGui
	{
		private enum NewGameButtonEnum
		{
			Back
		}

		private const float comboBtnHeight = 0.8f;

		/// <summary>
		/// Top-left and bottom-right corners of the replay list in screen fractions; the list spans
		/// y 0.2 to 0.84, and the header, combos and rows are placed from these corners.
		/// </summary>
		private readonly Vector2[] comboBorders =
		{
			new Vector2(0, 0.2f), new Vector2(1, 0.84f)
		};

		private CombinedButton cancelButton;
		private MainMenuComboButton modeSelect;
		private MainMenuComboButton pageCombo;
		/// <summary>
		/// File names with their directory prefix removed, indexed as page * row count + row.
		/// </summary>
		private string[] filteredReplays;
		private int pages;
		/// <summary>
		/// Tracks pageCombo.Value as of the last refresh; Update compares the two to detect a page
		/// change.
		/// </summary>
		private int currentPage;
		/// <summary>
		/// Mode that the current file list was built for; starts at 0, matching local replays.
		/// </summary>
		private int lastValue;

		private readonly DordeRel.Screen.ScreenManager screenManager;

		private readonly List<MenuTextButton> replayButton = new List<MenuTextButton>();

		private const int replayCount = 20;

		public LoadReplayMenu(DordeRel.Screen.ScreenManager screenManager, SpriteBatch spriteBatch, ContentManager content, bool addToGraphics)
			: base(spriteBatch, content, addToGraphics)
		{
			this.screenManager = screenManager;
		}

		public override void HandleInput(IInputService input, int userIndex)
		{
			base.HandleInput(input, userIndex);
			if (cancelButton.HandleInput(input, userIndex))
			{
				GoBack();
			}
			if (pageCombo.HandleInput(input, userIndex))
			{
				Select(pageCombo);
			}
			if (modeSelect.HandleInput(input, userIndex))
			{
				Select(modeSelect);
			}
			// Left/right page only while neither combo has focus, and they wrap around: with 3
			// pages, left from page 0 gives (0-1+3)%3 = 2 and right from page 2 gives 0. Only the
			// combo value changes here; Update applies it.
			if (!pageCombo.Selected && !modeSelect.Selected)
			{
				if (input.IsMenuLeft(userIndex))
				{
					pageCombo.Value = (currentPage - 1 + pages) % pages;
				}
				else if (input.IsMenuRight(userIndex))
				{
					pageCombo.Value = (currentPage + 1) % pages;
				}
			}
			for (int i = 0; i < replayButton.Count; i++)
			{
				MenuTextButton but = replayButton[i];
				if (but.HandleInput(input, userIndex))
				{
					Select(but);
					// Turns the row into an absolute list index, e.g. row 3 on page 2 with 20 rows
					// is 43.
					StartReplay(currentPage * replayButton.Count + i);
				}
			}
		}

		private void PageSelectButtonStatus()
		{
			currentPage = pageCombo.Value;
			for (int i = 0; i < replayButton.Count; i++)
			{
				// Rows past the last file are blanked and disabled. With 45 files on page index 2,
				// rows 0-4 show files 40-44 and rows 5-19 are off.
				if (i + currentPage * replayButton.Count > filteredReplays.Length - 1)
				{
					replayButton[i].Enabled = false;
					replayButton[i].Text = "";
				}
				else
				{
					replayButton[i].Enabled = true;
					replayButton[i].Text = filteredReplays[i + currentPage * replayButton.Count];
				}
			}
			pageCombo.Text = "Pages " + (currentPage + 1) + "/" + pages;
		}

		public override void Update(ZGameTime zTime)
		{
			switch (modeSelect.Value)
			{
				case 0:
					{
						modeSelect.Text = "Local replays";
						break;
					}
				case 1:
					modeSelect.Text = "Downloaded replays";
					break;
			}
			// The folder is rescanned only when the mode actually changes, not every frame.
			if (lastValue != modeSelect.Value)
			{
				FilterFiles();
				lastValue = modeSelect.Value;
			}
			if (currentPage != pageCombo.Value)
			{
				PageSelectButtonStatus();
			}
			base.Update(zTime);
		}

		private void StartReplay(int i)
		{
			// The stored name has no directory, so it is passed with the current mode value; the
			// stage select only opens if loading succeeds.
			if (ReplayRecord.LoadFromFile(filteredReplays[i], modeSelect.Value))
			{
				MenuPosition = MainMenuPosition.ReplayStageSelect;
			}
		}

		public override void Initialize()
		{
			base.Initialize();
			ZLabel headerLabel = new ZLabel(screenArea, floatHeaderTextFont)
			{
				PosTopLeft = new Vector2(comboBorders[0].X, 0.02f),
				PosBotRight = new Vector2(comboBorders[1].X, 0.09f),
				Alignment = (Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio),
				Text = "Load Replay"
			};
			AddElement(headerLabel);
			AddResultDataLabels();
		}

		private void AddResultDataLabels()
		{
			// Splits the list height into 20 slots: (0.84 - 0.2) / 20 = 0.032 each. Buttons take
			// 80% of a slot, 0.0256, which leaves a gap between rows.
			float height = (comboBorders[1].Y - comboBorders[0].Y) / 20f;
			float h = height * 0.8f;
			modeSelect = new MainMenuComboButton(screenArea, new Vector2(comboBorders[0].X + comboBorders[1].X / 3f - 0.05f, 0.095f), new Vector2(comboBorders[1].X * 2 / 3f + 0.05f, 0.135f), buttonNormal, buttonSelected, comboTextureList, buttonFont, buttonActiveFont)
			{
				MaxValue = 1
			};
			this.pageCombo = new MainMenuComboButton(screenArea, new Vector2(comboBorders[0].X + comboBorders[1].X / 3f - 0.05f, 0.145f), new Vector2(comboBorders[1].X * 2 / 3f + 0.05f, 0.185f), buttonNormal, buttonSelected, comboTextureList, buttonFont, buttonActiveFont)
			{
				MaxValue = 1
			};
			AddElement(modeSelect);
			AddElement(this.pageCombo);
			CombinedButton tempButton;
			// Paging and row indexing use replayButton.Count, which is the number of rows made
			// here.
			for (int i = 0; i < 20; i++)
			{
				replayButton.Add(new MenuTextButton(screenArea, new Vector2(comboBorders[0].X + 0.1f, comboBorders[0].Y + i * height), new Vector2(comboBorders[0].X + comboBorders[1].X - 0.2f, comboBorders[0].Y + i * height + h), buttonNormal, buttonSelected, buttonPressed, buttonFont2, buttonActiveFont, "", (Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio)));
				AddElement(replayButton[replayButton.Count - 1]);
			}
			// The Back button sits one slot below the bottom of the list.
			tempButton = new MenuTextButton(screenArea, new Vector2(comboBorders[0].X + comboBorders[1].X / 3f, comboBorders[1].Y + height - 0.01f), new Vector2(comboBorders[1].X * 2 / 3f, comboBorders[1].Y + height + h), buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, "Back");
			tempButton.SetClickSound("menucancelsound");
			AddElement(tempButton);
			cancelButton = tempButton;
		}

		protected override string GetTipsKey()
		{
			if (cancelButton.Selected)
			{
				return "Back".Replace("_", " ");
			}
			return "";
		}

		/// <summary>
		/// Every entry to this menu focuses Back and rescans the folder for the current mode.
		/// </summary>
		public override void Selected()
		{
			Select(cancelButton);
			FilterFiles();
		}

		private void FilterFiles()
		{
			// Any failure to read the folder leaves an empty list instead of throwing.
			try
			{
				switch (modeSelect.Value)
				{
					case 0:
						filteredReplays = System.IO.Directory.GetFiles(ReplayRecord.PathReplay);
						break;
					case 1:
						filteredReplays = System.IO.Directory.GetFiles(ReplayRecord.PathDownloadedReplay);
						break;
				}
			}
			catch (Exception)
			{
				filteredReplays = new string[0];
				pages = 0;
			}
			currentPage = 0;
			// Strips the folder path for the active mode so only the file name shows on the
			// buttons.
			if (modeSelect.Value == 0)
			{
				for (int i = 0; i < filteredReplays.Length; i++)
				{
					filteredReplays[i] = filteredReplays[i].Replace(ReplayRecord.PathReplay, "");
				}
			}
			else
			{
				for (int i2 = 0; i2 < filteredReplays.Length; i2++)
				{
					filteredReplays[i2] = filteredReplays[i2].Replace(ReplayRecord.PathDownloadedReplay, "");
				}
			}
			// For example, 45 files over 20 rows gives ceil(2.25) = 3 pages. 0 files gives 0,
			// which the clamp raises to 1 so the page label and wrap-around still work.
			pages = (int)Math.Ceiling(filteredReplays.Count() / (float)replayButton.Count);
			pages = ZMath.KeepInsideBounds(pages, 1, 2147483647);
			// Page combo values run from 0 to pages-1.
			pageCombo.MaxValue = pages - 1;
			PageSelectButtonStatus();
		}

		protected override void GoBack()
		{
			MenuPosition = MainMenuPosition.Results;
		}
	}
}
