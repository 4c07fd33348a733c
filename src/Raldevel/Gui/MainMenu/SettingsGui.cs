/*
 * Implements the game-settings menu page, with display, frame-rate, effects and volume controls
 * plus Save and Cancel. The constructor gathers the usable screen resolutions. Initialize then
 * builds every widget and fills it from GlobalSettings via LoadSettings, which indexes into that
 * resolution list. Each visible Update reads the widget values back into the fields and refreshes
 * the button texts. It also pushes volume changes straight to the sound and music services as a
 * live preview. Save writes the fields to GlobalSettings and persists them, while GoBack
 * re-applies the stored volumes so an unsaved preview is undone.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Raldevel.Screen;
using DordeRel.GUI;
using DordeRel.Common;
using DordeRel.Screen;
using DordeRel.Input;
using DordeRel.Graphics;
using DordeRel.Audio;
using Alignment = DordeRel.GUI.Alignment;
using Size = System.Drawing.Size;

namespace Raldevel.Gui.MainMenu
{
	public class SettingsGui : BaseMainMenuGui
	{
		// Settings constants
		private const int itemCount = 10; // How many settings will be shown
		/// <summary>
		/// Row r of the layout spans startHeight + r*buttonInterval to buttonBottom +
		/// r*buttonInterval, so each row is 0.045 high with a 0.01 gap; row -1 (display mode) spans
		/// 0.185 to 0.23 and row 0 (resolution) 0.24 to 0.285.
		/// </summary>
		private const float startHeight = 0.24f; // Where the entries start
		private const float buttonBottom = 0.285f; // Bottom of the entries
		private const float buttonInterval = 0.055f; // Height of the entries
		private const float settingsLabelLeft = 0.01f; // Left border of the settings text
		private const float settingsLabelRight = 0.3f; // Right border of the settings text
		private const float leftBorder = 0.35f; // Left border of the settings menu items
		private const float barRightBorder = 0.6f; // Right border of the volume bar
		private const float rightBorder = 0.7f; // Right settings border of the settings menu items
		/// <summary>
		/// Compared against lastSoundTime, which grows by zTime.F every visible Update and is reset
		/// after each demonstration sound.
		/// </summary>
		private const float soundTimeInterval = 0.3f; // When to play a gun sound for sound demonstration

		// Managers and services
		private readonly ScreenManager screenManager;
		private IMusicService musicService; // For setting background music volume
		private ISoundService soundService; // For setting sound volume

		// Current user settings
		private DisplayModeEnum displayMode;
		/// <summary>
		/// Keeps its previous value when the resolution button holds -1, so a stored resolution
		/// missing from availableResolutions is still shown and saved.
		/// </summary>
		private Size resolution;
		/// <summary>
		/// The three volumes are kept on a 0 to 1 scale while the bars use 0 to 100; Update and
		/// LoadSettings convert with a factor of 100.
		/// </summary>
		private float masterVolume;
		private float soundVolume;
		private float musicVolume;

		// Available resolutions for the current monitor
		private List<Size> availableResolutions = new List<Size>();

		// GUI elements
		private CombinedButton saveButton, cancelButton;
		private ComboButton displayModeButton, resolutionButton, vSyncButton,
			maxFpsButton, bloomButton, antialiasingButton, particleQualityButton;
		/// <summary>
		/// Index 0 is master, 1 is sound and 2 is music volume; GetTipsKey, Update and LoadSettings
		/// all rely on this order.
		/// </summary>
		private VolumeBar[] volumeBar = new VolumeBar[3];
		private ZLabel header;
		private ZLabel[] volumeLabels = new ZLabel[3];
		/// <summary>
		/// Label i is drawn on layout row i-1, so its text from GetLabel lines up with the widget
		/// on that row.
		/// </summary>
		private ZLabel[] settingsLabels = new ZLabel[itemCount]; 

		// Sound sample sounds gun sound sample
		private int[] gunSound;
		/// <summary>
		/// Registered in Initialize; Update picks only among the first three entries by position.
		/// </summary>
		private string[] gunSoundNames = new string[] { "laser", "burst", "CarExploding" ,"bonusexplosion" };
		private float lastSoundTime;

		public SettingsGui(ScreenManager screenManager, SpriteBatch spriteBatch, ContentManager content, 
			bool addToGraphics)
			: base(spriteBatch, content, addToGraphics)
		{
			this.screenManager = screenManager;

			// Several supported display modes can share a size (for example different refresh
			// rates), so each Color-format mode of at least 640x480 is added only if its width and
			// height are not already in the list.
			foreach (DisplayMode dm in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
			{
				if (dm.Format == SurfaceFormat.Color && dm.Width >= 640 && dm.Height >= 480)
				{
					bool alreadyAdded = false;
					foreach (Size size in availableResolutions)
					{
						if (size.Width == dm.Width && size.Height == dm.Height)
						{
							alreadyAdded = true;
						}
					}
					if (!alreadyAdded)
					{
						availableResolutions.Add(new Size(dm.Width, dm.Height));
					}
				}
			}
			// LoadSettings and Update index this sorted list, so the resolution button's values
			// follow the SizeComparer order.
			availableResolutions.Sort(new SizeComparer());
		}

		/// <summary>
		/// Checks the widgets in a fixed order and returns the key of the first one that is
		/// selected.
		/// </summary>
		protected override string GetTipsKey()
		{
			if (displayModeButton.Selected)
			{
				return "displaymode";
			}
			else if (resolutionButton.Selected)
			{
				return "resolution";
			}
			else if (vSyncButton.Selected)
			{
				return "vsync";
			}
			else if (maxFpsButton.Selected)
			{
				return "maxfps";
			}
			else if (bloomButton.Selected)
			{
				return "bloom";
			}
			else if (antialiasingButton.Selected)
			{
				return "antialiasing";
			}
			else if (particleQualityButton.Selected)
			{
				return "particlequality";
			}
			else if (volumeBar[0].Selected)
			{
				return "mastervolume";
			}
			else if (volumeBar[1].Selected)
			{
				return "soundvolume";
			}
			else if (volumeBar[2].Selected)
			{
				return "musicvolume";
			}
			else if (saveButton.Selected)
			{
				return "settingssave";
			}
			else if (cancelButton.Selected)
			{
				return "settingscancel";
			}
			else // Should never get here
			{
				return "wat";
			}
		}

		/// <summary>
		/// Any widget whose HandleInput returns true becomes the selected one; Save and Cancel are
		/// tested with else-if, so at most one of them acts per call and Save wins.
		/// </summary>
		public override void HandleInput(IInputService input, int userIndex)
		{
			base.HandleInput(input, userIndex);

			if (displayModeButton.HandleInput(input, userIndex))
			{
				Select(displayModeButton);
			}
			if (resolutionButton.HandleInput(input, userIndex))
			{
				Select(resolutionButton);
			}
			if (vSyncButton.HandleInput(input, userIndex))
			{
				Select(vSyncButton);
			}
			if (maxFpsButton.HandleInput(input, userIndex))
			{
				Select(maxFpsButton);
			}
			if (bloomButton.HandleInput(input, userIndex))
			{
				Select(bloomButton);
			}
			if (antialiasingButton.HandleInput(input, userIndex))
			{
				Select(antialiasingButton);
			}
			if (particleQualityButton.HandleInput(input, userIndex))
			{
				Select(particleQualityButton);
			}
			foreach (VolumeBar bar in volumeBar)
			{
				if (bar.HandleInput(input, userIndex))
				{
					Select(bar);
				}
			}
			if (saveButton.HandleInput(input, userIndex))
			{
				Save();
			}
			else if (cancelButton.HandleInput(input, userIndex))
			{
				GoBack();
			}
		}

		/// <summary>
		/// Reloads from GlobalSettings each time the page is entered, so edits left unsaved on a
		/// previous visit are dropped.
		/// </summary>
		public override void Selected()
		{
			LoadSettings();
			Select(displayModeButton);
		}

		/// <summary>
		/// Nothing is recomputed or previewed while the page is hidden.
		/// </summary>
		public override void Update(ZGameTime zTime)
		{
			if (!Visible)
			{
				return;
			}
			base.Update(zTime);

			// Sound demonstration time
			lastSoundTime += zTime.F;

			// The display mode button has MaxValue 2, so its value 0 to 2 is cast directly to
			// DisplayModeEnum.
			displayMode = (DisplayModeEnum)displayModeButton.Value;
			if (displayMode == DisplayModeEnum.Fullscreen)
			{
				displayModeButton.Text = "Fullscreen";
				// Resolution is editable only in fullscreen; Save also ignores the resolution when
				// the button is disabled.
				resolutionButton.Enabled = true;
			}
			else
			{
				if (displayMode == DisplayModeEnum.FullscreenWindowed)
				{
					displayModeButton.Text = "Fullscreen windowed";
				}
				else
				{
					displayModeButton.Text = "Windowed";
				}
				resolutionButton.Enabled = false;
			}

			// LoadSettings sets -1 when the stored resolution is not in the list; the text then
			// shows the loaded resolution until the player picks an entry.
			if (resolutionButton.Value >= 0)
			{
				resolution = availableResolutions[resolutionButton.Value];
			}
			resolutionButton.Text = resolution.Width.ToString() + " x " + resolution.Height.ToString();

			// vsync setting
			if (vSyncButton.Value == 0)
			{
				vSyncButton.Text = "Off";
			}
			else
			{
				vSyncButton.Text = "On";
			}

			// Max fps setting
			if (maxFpsButton.Value == 0)
			{
				// Values 0, 1 and 2 show 60, 120 and 180, matching Save's formula Value * 60 + 60.
				maxFpsButton.Text = "60";
			}
			else if (maxFpsButton.Value == 1)
			{
				maxFpsButton.Text = "120";
			}
			else
			{
				maxFpsButton.Text = "180";
			}

			// Bloom
			if (bloomButton.Value == 0)
			{
				bloomButton.Text = "Off";
			}
			else
			{
				bloomButton.Text = "On";
			}

			// Antialiasing
			if (antialiasingButton.Value == 0)
			{
				antialiasingButton.Text = "Off";
			}
			else
			{
				antialiasingButton.Text = "On";
			}

			// Particle quality
			if (particleQualityButton.Value == 0)
			{
				particleQualityButton.Text = "Low";
			}
			else
			{
				particleQualityButton.Text = "High";
			}

			// Show the % the volume bars represent
			for (int i = 0; i < volumeBar.Length; i++)
			{
				// The cast truncates, so a bar value of 57.9 is shown as "57%".
				volumeLabels[i].Text = ((int)volumeBar[i].Value).ToString() + "%";
			}

			// If the main or the sound volume bar has been changed, apply it to the sound service
			if (Math.Abs(masterVolume - volumeBar[0].Value / 100.0f) > 0.001f ||
				Math.Abs(soundVolume - volumeBar[1].Value / 100.0f) > 0.001f)
			{
				// The 0.001 tolerance equals 0.1 on the bar scale and keeps the float round trip
				// (value*100, then /100) from calling SetVolume on every frame.
				masterVolume = volumeBar[0].Value / 100.0f;
				soundVolume = volumeBar[1].Value / 100.0f;
				// Both services are updated because the master volume feeds into each of them.
				soundService.SetVolume(masterVolume, soundVolume);
				musicService.SetVolume(masterVolume, musicVolume);
			}

			// If the sound bar is selected, play a sound to give you an idea of the volume
			if (volumeBar[1].Selected && lastSoundTime > soundTimeInterval)
			{
				// Play a smaller gun sound and lighter burst sound
				int rand = ZRnd.G.NextInt(0, 3); // 0 - 2
				// rand is 0, 1 or 2: index 2 is played at 0.5 and indices 0 and 1 at 0.125, each
				// with a random third argument between -1 and 1.
				if (rand > 1)
				{
					soundService.PlaySound(gunSound[rand], 0.5f, ZRnd.G.NextFloatBetween(-1, 1));
				}
				else
				{
					soundService.PlaySound(gunSound[rand], 0.125f, ZRnd.G.NextFloatBetween(-1, 1));
				}
				// Restarting the timer limits the demonstration to one sound per soundTimeInterval
				// while the sound bar stays selected.
				lastSoundTime = 0;
			}

			// If the main or the music volume bar has been changed, apply it to the music service
			if (Math.Abs(masterVolume - volumeBar[0].Value / 100.0f) > 0.001f ||
				Math.Abs(musicVolume - volumeBar[2].Value / 100.0f) > 0.001f)
			{
				// Mirrors the sound block for the music bar; if the master bar moved, the first
				// block has already synced masterVolume, so only a music-bar change reaches here.
				masterVolume = volumeBar[0].Value / 100.0f;
				musicVolume = volumeBar[2].Value / 100.0f;
				soundService.SetVolume(masterVolume, soundVolume);
				musicService.SetVolume(masterVolume, musicVolume);
			}
		}

		public void Save()
		{
			// If the resolution has changed, apply it
			bool displayChanged = false;
			// Only display mode, resolution (when enabled), bloom, antialiasing and vertical sync
			// set displayChanged; frame cap, particle quality and volumes are saved without going
			// through the ApplySettings step.
			if (GlobalSettings.GetSettings.DisplayMode != displayMode ||
				(resolutionButton.Enabled && // Resolution only changeable in fullscreen
				(GlobalSettings.GetSettings.ResolutionWidth != resolution.Width ||
				GlobalSettings.GetSettings.ResolutionHeight != resolution.Height)) ||
				GlobalSettings.GetSettings.Bloom != (bloomButton.Value == 1) ||
				GlobalSettings.GetSettings.AntiAliasing != (antialiasingButton.Value == 1) ||
				GlobalSettings.GetSettings.VerticalSync != (vSyncButton.Value == 1))
			{
				displayChanged = true;
			}

			// Update the settings
			if (resolutionButton.Enabled)
			{
				GlobalSettings.GetSettings.ResolutionWidth = resolution.Width;
				GlobalSettings.GetSettings.ResolutionHeight = resolution.Height;
			}
			GlobalSettings.GetSettings.VerticalSync = (vSyncButton.Value == 1);
			// Maps the button value to a frame cap, e.g. value 2 gives 2 * 60 + 60 = 180.
			GlobalSettings.GetSettings.MaxFps = maxFpsButton.Value * 60 + 60;
			GlobalSettings.GetSettings.Bloom = (bloomButton.Value == 1);
			GlobalSettings.GetSettings.AntiAliasing = (antialiasingButton.Value == 1);
			GlobalSettings.GetSettings.HQParticles = (particleQualityButton.Value == 1);
			GlobalSettings.GetSettings.DisplayMode = displayMode;
			GlobalSettings.GetSettings.MasterVolume = masterVolume;
			GlobalSettings.GetSettings.SoundVolume = soundVolume;
			GlobalSettings.GetSettings.MusicVolume = musicVolume;

			// The volumes are set from the stored values so the services match exactly what was
			// persisted.
			musicService.SetVolume(GlobalSettings.GetSettings.MasterVolume,
				GlobalSettings.GetSettings.MusicVolume);
			soundService.SetVolume(GlobalSettings.GetSettings.MasterVolume,
				GlobalSettings.GetSettings.SoundVolume);

			// Persists only after every field has been assigned, so the saved state includes all
			// of this call's changes.
			GlobalSettings.GetSettings.SaveSettings();

			// If we can apply the settings directly, just go back to the previous screen.
			// Otherwise, show a prompt that brings the player back to the intro screen.
			if (displayChanged)
			{
				// Leaves this page by changing MenuPosition instead of calling GoBack.
				MenuPosition = MainMenuPosition.ApplySettings;
			}
			else
			{
				GoBack();
			}
		}

		/// <summary>
		/// Re-applies the stored volumes before leaving, so a Cancel reverts the live preview;
		/// after a Save these are the values just written.
		/// </summary>
		protected override void GoBack()
		{
			musicService.SetVolume(GlobalSettings.GetSettings.MasterVolume,
				GlobalSettings.GetSettings.MusicVolume);
			soundService.SetVolume(GlobalSettings.GetSettings.MasterVolume,
				GlobalSettings.GetSettings.SoundVolume);

			base.GoBack();
		}

		/// <summary>
		/// Index i names layout row i-1, e.g. index 4 "Master volume" sits on row 3 next to
		/// volumeBar[0].
		/// </summary>
		private static string GetLabel(int index)
		{
			switch (index)
			{
				case 0: return "Display mode";
				case 1: return "Display resolution";
				case 2: return "Vertical sync";
				case 3: return "Game Fps";
				case 4: return "Master volume";
				case 5: return "Sound volume";
				case 6: return "Music volume";
				case 7: return "Bloom";
				case 8: return "Antialiasing";
				case 9: return "Particle quality";
				default: return "Not Done";
			}
		}

		/// <summary>
		/// Services must be fetched before anything calls SetVolume or RegisterSounds, and all
		/// widgets must exist before LoadSettings writes their values.
		/// </summary>
		public override void Initialize()
		{
			// Get services
			musicService = (IMusicService)Z.Services.GetService(typeof(IMusicService));
			soundService = (ISoundService)Z.Services.GetService(typeof(ISoundService));

			base.Initialize();
			// Update indexes the returned array by position, so it must line up with
			// gunSoundNames.
			gunSound = soundService.RegisterSounds(gunSoundNames);

			AddResolutionButton();
			AddBars();
			AddLabels();
			AddSettingButtons();
			AddControlButtons();
			LoadSettings();
		}

		private void AddSettingButtons()
		{
			// MaxValue 1 makes these two-state buttons where 1 means on or high, as Update and
			// Save read them.
			bloomButton = new MainMenuComboButton(screenArea,
				new Vector2(leftBorder, startHeight + 6 * buttonInterval),
				new Vector2(rightBorder, buttonBottom + 6 * buttonInterval), buttonNormal, buttonSelected,
				comboTextureList, buttonFont, buttonActiveFont) { MaxValue = 1 };
			antialiasingButton = new MainMenuComboButton(screenArea,
				new Vector2(leftBorder, startHeight + 7 * buttonInterval),
				new Vector2(rightBorder, buttonBottom + 7 * buttonInterval), buttonNormal, buttonSelected,
				comboTextureList, buttonFont, buttonActiveFont) { MaxValue = 1 };
			particleQualityButton = new MainMenuComboButton(screenArea,
				new Vector2(leftBorder, startHeight + 8 * buttonInterval),
				new Vector2(rightBorder, buttonBottom + 8 * buttonInterval), buttonNormal, buttonSelected,
				comboTextureList, buttonFont, buttonActiveFont) { MaxValue = 1 };

			AddElement(bloomButton);
			AddElement(antialiasingButton);
			AddElement(particleQualityButton);
		}

		private void AddResolutionButton()
		{
			displayModeButton = new MainMenuComboButton(screenArea,
				new Vector2(leftBorder, startHeight - 1 * buttonInterval),
				new Vector2(rightBorder, buttonBottom - 1 * buttonInterval), buttonNormal, buttonSelected,
				comboTextureList, buttonFont, buttonActiveFont) { MaxValue = 2 };
			// Its MaxValue is set later in LoadSettings from the number of available resolutions.
			resolutionButton = new MainMenuComboButton(screenArea,
				new Vector2(leftBorder, startHeight),
				new Vector2(rightBorder, buttonBottom), buttonNormal, buttonSelected,
				comboTextureList, buttonFont, buttonActiveFont);
			vSyncButton = new MainMenuComboButton(screenArea,
				new Vector2(leftBorder, startHeight + 1 * buttonInterval),
				new Vector2(rightBorder, buttonBottom + 1 * buttonInterval), buttonNormal, buttonSelected,
				comboTextureList, buttonFont, buttonActiveFont) { MaxValue = 1 };
			maxFpsButton = new MainMenuComboButton(screenArea,
				new Vector2(leftBorder, startHeight + 2 * buttonInterval),
				new Vector2(rightBorder, buttonBottom + 2 * buttonInterval), buttonNormal, buttonSelected,
				comboTextureList, buttonFont, buttonActiveFont) { MaxValue = 2 };

			AddElement(displayModeButton);
			AddElement(resolutionButton);
			AddElement(vSyncButton);
			AddElement(maxFpsButton);
		}

		public void LoadSettings()
		{
			displayMode = GlobalSettings.GetSettings.DisplayMode;
			displayModeButton.Value = (int)displayMode;
			resolution = new Size(GlobalSettings.GetSettings.ResolutionWidth,
				GlobalSettings.GetSettings.ResolutionHeight);
			// Stays -1 when the stored size matches no entry; Size equality compares width and
			// height.
			int resolutionPos = -1;
			for (int i = 0; i < availableResolutions.Count; i++)
			{
				if (resolution == availableResolutions[i])
				{
					resolutionPos = i;
				}
			}
			resolutionButton.Value = resolutionPos;
			// With five resolutions the button ranges 0 to 4; an empty list gives -1.
			resolutionButton.MaxValue = availableResolutions.Count - 1;
			// Only disables here; Update enables the button again whenever fullscreen is chosen.
			if (displayMode != DisplayModeEnum.Fullscreen)
			{
				resolutionButton.Enabled = false;
			}
			if (GlobalSettings.GetSettings.VerticalSync)
			{
				vSyncButton.Value = 1;
			}
			else
			{
				vSyncButton.Value = 0;
			}
			// Any stored cap other than 60 or 120 falls into the 180 option.
			if (GlobalSettings.GetSettings.MaxFps == 60)
			{
				maxFpsButton.Value = 0;
			}
			else if (GlobalSettings.GetSettings.MaxFps == 120)
			{
				maxFpsButton.Value = 1;
			}
			else
			{
				maxFpsButton.Value = 2;
			}
			if (GlobalSettings.GetSettings.Bloom)
			{
				bloomButton.Value = 1;
			}
			else
			{
				bloomButton.Value = 0;
			}
			if (GlobalSettings.GetSettings.AntiAliasing)
			{
				antialiasingButton.Value = 1;
			}
			else
			{
				antialiasingButton.Value = 0;
			}
			if (GlobalSettings.GetSettings.HQParticles)
			{
				particleQualityButton.Value = 1;
			}
			else
			{
				particleQualityButton.Value = 0;
			}

			masterVolume = GlobalSettings.GetSettings.MasterVolume;
			soundVolume = GlobalSettings.GetSettings.SoundVolume;
			musicVolume = GlobalSettings.GetSettings.MusicVolume;
			// Scales to the bar range, e.g. a stored 0.75 becomes 75.
			volumeBar[0].Value = masterVolume * 100;
			volumeBar[1].Value = soundVolume * 100;
			volumeBar[2].Value = musicVolume * 100;
		}

		private void AddControlButtons()
		{
			// Rows 9 and 10 are made 0.03 taller than a normal row; Save spans 0.735 to 0.81.
			saveButton = new MenuTextButton(screenArea,
				new Vector2(leftBorder, startHeight + 9 * buttonInterval),
				new Vector2(rightBorder, buttonBottom + 9 * buttonInterval + 0.03f), buttonNormal, buttonSelected,
				buttonPressed, buttonFont, buttonActiveFont, "Save");
			cancelButton = new MenuTextButton(screenArea,
				new Vector2(leftBorder, startHeight + 10 * buttonInterval),
				new Vector2(rightBorder, buttonBottom + 10 * buttonInterval + 0.03f), buttonNormal, buttonSelected,
				buttonPressed, buttonFont, buttonActiveFont, "Cancel");
			// Cancel uses its own click sound instead of the default.
			cancelButton.SetClickSound("menucancelsound");
			AddElement(saveButton);
			AddElement(cancelButton);
		}

		private void AddBars()
		{
			// The volume bars
			for (int i = 0; i < volumeBar.Length; i++)
			{
				// Bars take rows 3 to 5, between the frame-cap row (2) and bloom (6).
				int rowNr = i + 3; // After the display combo buttons
				// The bar spans 0.35 to 0.6 horizontally; its percentage label fills 0.62 to
				// rightBorder on the same row.
				volumeBar[i] = new VolumeBar(screenArea,
					content.Load<Texture2D>(UIManager.spriteFolder + "volumeGradientFull"),
					content.Load<Texture2D>(UIManager.spriteFolder + "volumeGradientEmpty"))
				{
					PosTopLeft = new Vector2(leftBorder, startHeight + buttonInterval * rowNr),
					PosBotRight = new Vector2(barRightBorder, buttonBottom + buttonInterval * rowNr),
					MaxValue = 100.0f
				};
				volumeLabels[i] = new ZLabel(screenArea,
					buttonFont)
				{
					PosTopLeft = new Vector2(0.62f, startHeight + buttonInterval * rowNr),
					PosBotRight = new Vector2(rightBorder, buttonBottom + buttonInterval * rowNr),
					Alignment = Alignment.Right | Alignment.MaintainAspectRatio
				};
				AddElement(volumeBar[i]);
				AddElement(volumeLabels[i]);
			}
		}

		private void AddLabels()
		{
			header = new ZLabel(screenArea, floatHeaderTextFont)
			{
				PosTopLeft = new Vector2(0.0f, 0.05f),
				PosBotRight = new Vector2(1.0f, 0.12f),
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
			};
			header.Text = "Game settings";
			AddElement(header);

			// rowNr = i - 1 puts label 0 on row -1, beside the display mode button.
			for (int i = 0; i < itemCount; i++)
			{
				int rowNr = i - 1;
				settingsLabels[i] = new ZLabel(screenArea, buttonFont2)
				{
					PosTopLeft = new Vector2(settingsLabelLeft, startHeight + rowNr * buttonInterval),
					PosBotRight = new Vector2(settingsLabelRight, buttonBottom + rowNr * buttonInterval),
					Alignment = Alignment.Right | Alignment.MaintainAspectRatio
				};
				settingsLabels[i].Text = GetLabel(i);
				AddElement(settingsLabels[i]);
			}
		}
	}
}
