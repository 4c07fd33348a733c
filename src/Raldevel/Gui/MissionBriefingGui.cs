/*
 * Shows the mission briefing screen. It loads the dialogue entries for the next level, keeping
 * only those meant for the current player character. Each entry is revealed one character at a
 * time with a typing sound, and the screen moves to the next entry when a timer passes a threshold
 * or the skip button is pressed. Portrait boxes are built for the starting participants, added or
 * removed as each entry says, and the box of the current speaker is switched to speaking. The
 * reading mode chosen on the combo button sets the reveal speed and the auto-advance delay, and it
 * is saved back to the game state on every Update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.Input;
using Raldevel.Data;
using Raldevel.Result;
using Raldevel.Screen;
using Raldevel.Story;

namespace Raldevel.Gui
{
	#region Documentation

	/// <summary>
	/// Gui for mission briefing.
	/// </summary>
	public class MissionBriefingGui : InputUIManager
	{
		#region Constants

		private const string textureFolder = "briefings/";
		private const string briefingFolder = "briefings/";
		private const string textsoundName = "textsound";
		private const float buttonHeight = 0.058f;

		#endregion

		#region Variables

		/// <summary>
		/// Keeps its default value until Start or GoUpgrade sets it from input in HandleInput.
		/// </summary>
		public MissionBriefingPosition MenuPosition;

		private List<BriefingParticipants> briefingParticipants = new List<BriefingParticipants>();
		private List<BriefingTexts> briefingTexts = new List<BriefingTexts>();
		/// <summary>
		/// Flattened participant indices from the participants asset, used in Initialize to build
		/// the first portrait boxes.
		/// </summary>
		private readonly List<int> persons = new List<int>();
		/// <summary>
		/// texts, speakers, times, addPersons and removePersons are filled together in
		/// LoadBriefings, one item per kept entry, so currentIndex points to the same entry in each
		/// list.
		/// </summary>
		private readonly List<string> texts = new List<string>();
		private readonly List<int> speakers = new List<int>();
		private readonly List<float> times = new List<float>();
		private readonly List<List<int>> addPersons = new List<List<int>>();
		private readonly List<List<int>> removePersons = new List<List<int>>();
		/// <summary>
		/// Looked up by speaker person index (speakers[currentIndex]), so a box's position in this
		/// list must match that index; RemovePerson shifts every later box down by one.
		/// </summary>
		private readonly List<SpeakerBox> speakerBoxes = new List<SpeakerBox>();
		private bool skipped;
		private Background levelPreview;
		private Background textBox;
		private Background levelPreviewBorder;
		private int textsound;
		/// <summary>
		/// Lets the typing sound play once per word: it is cleared after the sound plays on a
		/// non-space character and set again when a space is revealed.
		/// </summary>
		private bool textSoundReady = true;
		/// <summary>
		/// Update reveals a character only when characterSkip goes above this value, so 0 reveals
		/// on every call, 1 on every second call and 2 on every third.
		/// </summary>
		private int characterSkipInterval = 2;
		/// <summary>
		/// When the timer goes above this value, the next entry starts; pausing modes hold the
		/// timer two units below it.
		/// </summary>
		private float timerBlock = 99f;
		private int buttonNormal;
		private int buttonSelected;
		private int buttonPressed;
		private int buttonFont;
		private int buttonActiveFont;
		private int headerFont;
		private MenuTextButton skipButton;
		private List<int> comboTextureList;
		private float timer;
		private bool briefingFinished;
		private int currentIndex;
		private ZLabel briefingText;
		private int briefingFont;
		private ZLabel header;
		private int charactersComplete;
		private MainMenuComboButton textStyle;
		private MenuTextButton upgradeMenuButton;
		private MenuTextButton startButton;
		private int characters;
		private int bossTexture = -1;
		private ISoundService soundManager;
		private int characterSkip;
		protected ZCursor cursor;
		private int idleBorder;
		private int speakerBorder;

		#endregion

		#region Constructors

		public MissionBriefingGui(SpriteBatch spriteBatch, ContentManager content)
			: base(spriteBatch, content, true)
		{

		}

		#endregion

		#region Methods

		public override void HandleInput(IInputService input, int userIndex)
		{
			base.HandleInput(input, -1);
			if (textStyle.HandleInput(input, userIndex))
			{
				Select(textStyle);
			}

			// Moving through the menu with up or down hides the mouse cursor.
			if (input.IsMenuDown(userIndex) || input.IsMenuUp(userIndex))
			{
				cursor.Visible = false;
			}

			// Cancel also leads to GoUpgrade, which does nothing during the epilogue.
			if (upgradeMenuButton.HandleInput(input, userIndex) || input.IsMenuCancel(-1))
			{
				GoUpgrade();
			}

			if (startButton.HandleInput(input, userIndex))
			{
				Start();
			}

			if (skipButton.HandleInput(input, userIndex))
			{
				// Update reads this flag on its next reveal tick, where it is cleared and the next
				// entry starts.
				skipped = true;
			}
		}

		public override void Initialize()
		{
			base.Initialize();
			var graphicsContainerService = Z.Services.GetService(typeof(IGraphicsContainerService)) as IGraphicsContainerService;
			// The UI bounds with the origin moved to zero, so every element's relative position
			// maps onto the UI area.
			screenArea = graphicsContainerService.UIArea.Bounds;
			screenArea.X = 0;
			screenArea.Y = 0;
			briefingFont = StupidTextureLinker.LoadFont(fontsFolder + "description-font");
			// Must run before the portrait boxes are built below, because it fills persons,
			// speakers and texts.
			LoadBriefings();
			soundManager = Z.Services.GetService(typeof(ISoundService)) as ISoundService;
			textsound = soundManager.RegisterSounds(textsoundName);
			comboTextureList = new List<int>();
			comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/leftactionnormal", TextureType.Sprite));
			comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/leftactionselected", TextureType.Sprite));
			comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/leftactionpressed", TextureType.Sprite));
			comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/rightactionnormal", TextureType.Sprite));
			comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/rightactionselected", TextureType.Sprite));
			comboTextureList.Add(StupidTextureLinker.LoadTexture("buttons/rightactionpressed", TextureType.Sprite));
			buttonNormal = StupidTextureLinker.LoadTexture("buttons/emptytexture", TextureType.Sprite);
			buttonSelected = StupidTextureLinker.LoadTexture("buttons/menubuttonselected", TextureType.Sprite);
			buttonPressed = StupidTextureLinker.LoadTexture("buttons/menubuttonpressed", TextureType.Sprite);
			buttonFont = StupidTextureLinker.LoadFont(fontsFolder + "upgrademenufont");
			buttonActiveFont = StupidTextureLinker.LoadFont(fontsFolder + "upgrademenuscore");
			// MaxValue 3 gives reading modes 0 to 3 as Update reads them; the start value is the
			// saved mode.
			textStyle = new MainMenuComboButton(screenArea, new Vector2(0.26f, 0.77199996f), new Vector2(0.66f, 0.83f), buttonNormal,
												buttonSelected, comboTextureList, buttonFont, buttonActiveFont)
						{ MaxValue = 3, Value = ResultManager.GetData.StateOfGame.TextReadingMode };
			idleBorder = StupidTextureLinker.LoadTexture("portrait", TextureType.Sprite);
			speakerBorder = StupidTextureLinker.LoadTexture("portrait2", TextureType.Sprite);
			// Adds one box per participant, in participant order. Person 0 takes the portrait of
			// the chosen player character; other values, or a player character outside 1 to 3, add
			// no box, which shifts the index of every later box.
			for (int i = 0; i < persons.Count; i++)
			{
				switch (persons[i])
				{
						// 0 figure = player
					case 0:
						switch (GameData.GetData.PlayerCharacter)
						{
							case 1:
								speakerBoxes.Add(new SpeakerBox(screenArea, textureFolder + "a-speak", textureFolder + "a-idle", content, 100, idleBorder, speakerBorder) { PosTopLeft = new Vector2(0.02f, 0.34f), PosBotRight = new Vector2(0.38f, 0.54f), Alignment = Alignment.MaintainAspectRatio });
								break;
							case 2:
								speakerBoxes.Add(new SpeakerBox(screenArea, textureFolder + "b-speak", textureFolder + "b-idle", content, 100, idleBorder, speakerBorder) { PosTopLeft = new Vector2(0.02f, 0.34f), PosBotRight = new Vector2(0.38f, 0.54f), Alignment = Alignment.MaintainAspectRatio });
								break;
							case 3:
								speakerBoxes.Add(new SpeakerBox(screenArea, textureFolder + "p-speak", textureFolder + "p-idle", content, 100, idleBorder, speakerBorder) { PosTopLeft = new Vector2(0.02f, 0.34f), PosBotRight = new Vector2(0.38f, 0.54f), Alignment = Alignment.MaintainAspectRatio });
								break;
						}

						break;
						// 1 figure = John
					case 1:
						speakerBoxes.Add(new SpeakerBox(screenArea, textureFolder + "billionaire-speak", textureFolder + "billionaire-idle", content, 100, idleBorder, speakerBorder) { PosTopLeft = new Vector2(0.17f, 0.11f), PosBotRight = new Vector2(0.53f, 0.31f), Alignment = Alignment.MaintainAspectRatio });
						break;
						// 2 figure = vice president
					case 2:
						speakerBoxes.Add(new SpeakerBox(screenArea, textureFolder + "vice-speak", textureFolder + "vice-idle", content, 100, idleBorder, speakerBorder) { PosTopLeft = new Vector2(0.42f, 0.11f), PosBotRight = new Vector2(0.78f, 0.31f), Alignment = Alignment.MaintainAspectRatio });
						break;
					default:
						break;
				}
			}

			briefingText = new ZLabel(screenArea, briefingFont) { Alignment = Alignment.Left | Alignment.Top | Alignment.MaintainAspectRatio };
			briefingText.PosTopLeft = new Vector2(0.29f, 0.37f);
			briefingText.PosBotRight = new Vector2(0.61f, 0.79f);
			screenArea.X = 0;
			screenArea.Y = 0;
			textBox = new Background(screenArea, StupidTextureLinker.LoadTexture("portrait3", TextureType.Sprite)) { PosTopLeft = new Vector2(0.27f, 0.34f), PosBotRight = new Vector2(0.68f, 0.76f), Alignment = Alignment.MaintainAspectRatio };
			string levelName = GameData.GetData.NextLevel;
			// The final level uses the "end" assets, which matches the folder LoadBriefings reads.
			if (levelName == "level19")
			{
				levelName = "end";
			}

			// This level also gets a boss preview, which Update swaps in when entry 6 starts.
			if (levelName == "level18")
			{
				bossTexture = StupidTextureLinker.LoadTexture("levelpreviews/" + levelName + "boss", TextureType.Sprite);
			}

			levelPreview = new Background(screenArea, StupidTextureLinker.LoadTexture("levelpreviews/" + levelName, TextureType.Sprite)) { PosTopLeft = new Vector2(0.665f, 0.2065f), PosBotRight = new Vector2(0.973f, 0.9965f), Alignment = Alignment.MaintainAspectRatio };
			levelPreviewBorder = new Background(screenArea, StupidTextureLinker.LoadTexture("portrait4", TextureType.Sprite)) { PosTopLeft = new Vector2(0.66f, 0.2f), PosBotRight = new Vector2(0.98f, 1f), Alignment = Alignment.MaintainAspectRatio };
			cursor = new ZCursor(screenArea, StupidTextureLinker.LoadTexture("cursor", TextureType.Sprite), 0.5f);
			AddElement(cursor);
			startButton = new MenuTextButton(screenArea,
											 new Vector2(0.26f, 0.88f),
											 new Vector2(0.66f, 0.93799996f),
											 buttonNormal,
											 buttonSelected,
											 buttonPressed,
											 buttonFont,
											 buttonActiveFont,
											 "Start mission")
						 { Alignment = Alignment.FullFill };
			if (GameData.GetData.NextLevel == "level19")
			{
				startButton.Text = "Continue";
			}
			upgradeMenuButton = new MenuTextButton(screenArea,
												   new Vector2(0.26f, 0.93f),
												   new Vector2(0.66f, 0.98800004f),
												   buttonNormal,
												   buttonSelected,
												   buttonPressed,
												   buttonFont,
												   buttonActiveFont,
												   "Return to upgrade menu")
							{ Alignment = Alignment.FullFill };
			upgradeMenuButton.SetClickSound("menucancelsound");
			skipButton = new MenuTextButton(screenArea,
											new Vector2(0.26f, 0.83f),
											new Vector2(0.66f, 0.888f),
											buttonNormal,
											buttonSelected,
											buttonPressed,
											buttonFont,
											buttonActiveFont,
											"Skip text")
						 { Alignment = Alignment.FullFill };
			skipButton.SetClickSound("");
			headerFont = StupidTextureLinker.LoadFont(fontsFolder + "MainMenuHeader");
			header = new ZLabel(screenArea, headerFont) { PosTopLeft = new Vector2(0.31f, 0.035f), PosBotRight = new Vector2(0.61f, 0.08f), Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio };
			header.Text = "Mission briefing: mission " + GameData.GetData.NextLevelIndex;
			if (GameData.GetData.NextLevel == "level19")
			{
				header.Text = "Epilogue";
			}
			
			AddElement(startButton);
			// The epilogue has no upgrade button; GoUpgrade also ignores it there.
			if (levelName != "end")
			{
				AddElement(upgradeMenuButton);
			}
			AddElement(levelPreview);
			AddElement(levelPreviewBorder);
			AddElement(textBox);
			AddElement(briefingText);
			AddElement(textStyle);
			AddElement(skipButton);
			foreach (SpeakerBox box in speakerBoxes)
			{
				AddElement(box);
			}
			AddElement(header);
			// The first speaker starts speaking at once; this needs at least one entry whenever
			// any box exists.
			if (speakerBoxes.Count > 0)
			{
				speakerBoxes[speakers[0]].ActivateSpeak();
			}

			// With fewer than two entries there is no later entry to skip to.
			if (briefingTexts.Count < 2)
			{
				skipButton.Enabled = false;
			}
		}

		public override void Update(ZGameTime zTime)
		{
			characterSkip++;
			// The timer grows on every call, but the reveal and advance logic below runs only on
			// reveal ticks.
			timer += zTime.F;
			if (characterSkip > characterSkipInterval)
			{
				characterSkip = 0;
				if (briefingFinished == false)
				{
					// Leaves the current entry and resets the per-entry counters.
					if (timer > timerBlock || skipped)
					{
						charactersComplete = 0;
						skipped = false;
						timer = 0f;
						if (speakerBoxes.Count > 0)
						{
							speakerBoxes[speakers[currentIndex]].StopSpeak();
						}

						if (currentIndex < speakers.Count - 1)
						{
							currentIndex++;
							// Roster changes for the new entry; zero items are ignored, so the
							// player portrait is never added or removed here. AddPerson appends,
							// so a new box takes the index equal to the previous count.
							for (int i = 0; i < addPersons[currentIndex].Count; i++)
							{
								if (addPersons[currentIndex][i] != 0)
								{
									AddPerson(addPersons[currentIndex][i]);
								}
							}

							for (int i = 0; i < removePersons[currentIndex].Count; i++)
							{
								if (removePersons[currentIndex][i] != 0)
								{
									RemovePerson(removePersons[currentIndex][i]);
								}
							}

							// This check always passes here; speakers above 2 are clamped to 2, so
							// characters 3 to 5 speak through the third box in the list.
							if (currentIndex < speakers.Count)
							{
								if (speakers[currentIndex] > 2)
								{
									speakers[currentIndex] = 2;
								}
							}

							// Starts the reveal just past the name prefix. For "John:\n\nHi" the
							// colon is at 4, so characters becomes 6, and after the increment
							// below the first Substring(0, 7) shows "John:\n\n" at once. Without a
							// prefix, IndexOf gives -1, so two characters show.
							characters = texts[currentIndex].IndexOf(":\n\n") + 2;
							if (textStyle.Value == 3)
							{
								// The instant mode shows the whole entry.
								characters = 100000;
							}

							if (bossTexture > 0 && currentIndex == 6)
							{
								levelPreview.drawTexture = bossTexture;
							}
						}
						else
						{
							// Past the last entry, the large character count keeps the full text
							// shown, the skip button is switched off, and briefingFinished stops
							// any later advance.
							briefingFinished = true;
							skipButton.Enabled = false;
							timer = 100f;
							characters = 10000;
						}

						if (speakerBoxes.Count > 0)
						{
							speakerBoxes[speakers[currentIndex]].ActivateSpeak();
						}

						// No skip on the last entry.
						if (currentIndex > speakers.Count - 2)
						{
							skipButton.Enabled = false;
						}
					}
				}

				characters++;
				// Reveals one more character and plays the typing sound at the first non-space
				// character after each space.
				if (briefingFinished == false && characters < texts[currentIndex].Length)
				{
					string nextChar = texts[currentIndex].Substring(0, characters);
					if (nextChar[nextChar.Length - 1] != ' ')
					{
						if (textSoundReady)
						{
							soundManager.PlaySound(textsound, 0.065f);
							textSoundReady = false;
						}
					}
					else
					{
						textSoundReady = true;
					}
				}
				else
				{
					if (charactersComplete == 0)
					{
						// Records the entry length once after the reveal ends; it is set back to 0
						// when the next entry starts.
						charactersComplete = texts[currentIndex].Length;
					}

					// In pausing modes, once the timer passes 0.03 per character, it is set to
					// timerBlock - 2 on every reveal tick, so the entry waits for skip. With no
					// portrait boxes, the timer is not held and grows until it passes timerBlock.
					if (textStyle.Value == 3 || textStyle.Value == 0)
					{
						if (timer > charactersComplete * 0.03f && speakerBoxes.Count > 0)
						{
							if (speakerBoxes.Count > 0)
							{
								speakerBoxes[speakers[currentIndex]].StopSpeak();
							}

							timer = timerBlock - 2f;
						}
					}
					else
					{
						if (speakerBoxes.Count > 0)
						{
							speakerBoxes[speakers[currentIndex]].StopSpeak();
						}

						// Auto modes wait a delay based on length before advancing: for 200
						// characters the fast mode waits 0.03*200+1 = 7 and the slow mode waits
						// 0.045*200+1.5 = 10.5.
						if (textStyle.Value == 2)
						{
							if (timer > charactersComplete * 0.03f + 1f)
							{
								timer = timerBlock;
							}
						}
						else
						{
							if (timer > charactersComplete * 0.045f + 1.5f)
							{
								timer = timerBlock;
							}
						}
					}
				}

				// Wraps the full text first, then cuts it to the revealed length, so line breaks
				// stay fixed as characters appear; the cut text is then wrapped again.
				briefingText.Text = ZLib.WrapText(texts[currentIndex], 40, 15);
				briefingText.Text = briefingText.Text.Substring(0, Math.Min(characters, briefingText.Text.Length));
				briefingText.Text = ZLib.WrapText(briefingText.Text, 40, 15);
			}

			// Sets the label and the reveal speed for each mode; mode 3 keeps the last interval
			// because it shows the whole text anyway.
			if (textStyle.Value == 0)
			{
				textStyle.Text = "Pausing text";
				characterSkipInterval = 1;
			}
			else if (textStyle.Value == 1)
			{
				textStyle.Text = "Auto scroll (slow)";
				characterSkipInterval = 1;
			}
			else if (textStyle.Value == 2)
			{
				textStyle.Text = "Auto scroll (fast)";
				characterSkipInterval = 0;
			}
			else
			{
				textStyle.Text = "Instant (pausing)";
			}

			// Saves the chosen mode, which the next briefing reads in the constructor-time setup
			// and in LoadBriefings.
			ResultManager.GetData.StateOfGame.TextReadingMode = textStyle.Value;
			base.Update(zTime);
		}

		/// <summary>
		/// Appends a portrait box and adds it to the UI for person 1 to 5; -1 and other values,
		/// including 0, add nothing. Persons 3 to 5 use the same upper slot as person 2.
		/// </summary>
		private void AddPerson(int index)
		{
			if (index == -1)
			{
				return;
			}

			SpeakerBox speakerBox;
			switch (index)
			{
				case 1:
					speakerBox = new SpeakerBox(screenArea, textureFolder + "billionaire-speak", textureFolder + "billionaire-idle", content, 100, idleBorder, speakerBorder) { PosTopLeft = new Vector2(0.17f, 0.11f), PosBotRight = new Vector2(0.53f, 0.31f), Alignment = Alignment.MaintainAspectRatio };
					speakerBoxes.Add(speakerBox);
					AddElement(speakerBox);
					break;
				case 2:
					speakerBox = new SpeakerBox(screenArea, textureFolder + "vice-speak", textureFolder + "vice-idle", content, 100, idleBorder, speakerBorder) { PosTopLeft = new Vector2(0.42f, 0.11f), PosBotRight = new Vector2(0.78f, 0.31f), Alignment = Alignment.MaintainAspectRatio };
					speakerBoxes.Add(speakerBox);
					AddElement(speakerBox);
					break;
				case 3:
					speakerBox = new SpeakerBox(screenArea, textureFolder + "a-speak", textureFolder + "a-idle", content, 100, idleBorder, speakerBorder) { PosTopLeft = new Vector2(0.42f, 0.11f), PosBotRight = new Vector2(0.78f, 0.31f), Alignment = Alignment.MaintainAspectRatio };
					speakerBoxes.Add(speakerBox);
					AddElement(speakerBox);
					break;
				case 4:
					speakerBox = new SpeakerBox(screenArea, textureFolder + "b-speak", textureFolder + "b-idle", content, 100, idleBorder, speakerBorder) { PosTopLeft = new Vector2(0.42f, 0.11f), PosBotRight = new Vector2(0.78f, 0.31f), Alignment = Alignment.MaintainAspectRatio };
					speakerBoxes.Add(speakerBox);
					AddElement(speakerBox);
					break;
				case 5:
					speakerBox = new SpeakerBox(screenArea, textureFolder + "p-speak", textureFolder + "p-idle", content, 100, idleBorder, speakerBorder) { PosTopLeft = new Vector2(0.42f, 0.11f), PosBotRight = new Vector2(0.78f, 0.31f), Alignment = Alignment.MaintainAspectRatio };
					speakerBoxes.Add(speakerBox);
					AddElement(speakerBox);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Uses the same clamp to 2 as Update's speaker index, then removes the box from both the
		/// UI and the list, so every later box moves down one index.
		/// </summary>
		private void RemovePerson(int index)
		{
			if (index > 2)
			{
				index = 2;
			}

			RemoveElement(speakerBoxes[index]);
			speakerBoxes.RemoveAt(index);
		}

		private void LoadBriefings()
		{
			string briefing = GameData.GetData.NextLevel;
			if (briefing == "level19")
			{
				briefing = "end";
			}

			// Keeps an entry only when its PlayerCharacter list holds the current player
			// character.
			var levelTexts = content.Load<List<BriefingTexts>>(briefingFolder + briefing + "/texts");
			foreach (var text in levelTexts)
			{
				if (text.PlayerCharacter.Contains(GameData.GetData.PlayerCharacter))
				{
					briefingTexts.Add(text);
				}
			}

			briefingParticipants = content.Load<List<BriefingParticipants>>(briefingFolder + briefing + "/participants");
			foreach (BriefingTexts bt in briefingTexts)
			{
				string name = "";
				// The name prefix ends in ":\n\n", which Update searches for to start the reveal
				// past the name; a person index with no name gets no prefix.
				switch (bt.PersonIndex)
				{
					case 0:
						switch (GameData.GetData.PlayerCharacter)
						{
							case 1:
								name = "Ken";
								break;
							case 2:
								name = "Jonas";
								break;
							case 3:
								name = "Mona";
								break;
						}

						break;
					case 1:
						name = "John";
						break;
					case 2:
						name = "Vice President Manning";
						break;
					case 3:
						name = "Ken";
						break;
					case 4:
						name = "Jonas";
						break;
					case 5:
						name = "Mona";
						break;
				}

				if (name == "")
				{
					texts.Add(bt.Text);
				}
				else
				{
					texts.Add(name + ":\n\n" + bt.Text);
				}

				speakers.Add(bt.PersonIndex);
				times.Add(bt.Time);
				addPersons.Add(bt.AddPersons);
				removePersons.Add(bt.RemovePersons);
			}

			foreach (BriefingParticipants participants in briefingParticipants)
			{
				foreach (int personIndex in participants.Participants)
				{
					persons.Add(personIndex);
				}
			}

			// Sets the start of the reveal for the first entry in the same way as Update: the
			// whole text in mode 3, otherwise just past the name. This needs at least one entry
			// left after filtering.
			if (ResultManager.GetData.StateOfGame.TextReadingMode == 3)
			{
				characters = 1000000000;
			}
			else
			{
				characters = texts[0].IndexOf(":\n\n") + 2;
			}

			// Loads the faces of people who join later and are not starting participants.
			foreach (List<int> personIndexList in addPersons)
			{
				foreach (int personIndex in personIndexList)
				{
					if (persons.Contains(personIndex) == false)
					{
						PreLoadFace(personIndex);
					}
				}
			}
		}

		private void PreLoadFace(int index)
		{
			if (index == -1)
			{
				return;
			}

			string idleTexture = "";
			string speakTexture = "";
			switch (index)
			{
				case 0:
					switch (GameData.GetData.PlayerCharacter)
					{
						case 1:
							idleTexture = "a-idle";
							speakTexture = "a-speak";
							break;
						case 2:
							idleTexture = "b-idle";
							speakTexture = "b-speak";
							break;
						case 3:
							idleTexture = "p-idle";
							speakTexture = "p-speak";
							break;
					}

					break;
				case 1:
					idleTexture = "billionaire-idle";
					speakTexture = "billionaire-speak";
					break;
				case 2:
					idleTexture = "vice-idle";
					speakTexture = "vice-speak";
					break;
				case 3:
					idleTexture = "a-idle";
					speakTexture = "a-speak";
					break;
				case 4:
					idleTexture = "b-idle";
					speakTexture = "b-speak";
					break;
				case 5:
					idleTexture = "p-idle";
					speakTexture = "p-speak";
					break;
			}

			// Loads through the ContentManager, which caches assets by name, so later loads of the
			// same names get the cached textures back.
			Texture2D idleFace = content.Load<Texture2D>("sprites" + Path.DirectorySeparatorChar + textureFolder + idleTexture);
			Texture2D speakFace = content.Load<Texture2D>("sprites" + Path.DirectorySeparatorChar + textureFolder + speakTexture);
		}

		protected virtual void Start()
		{
			MenuPosition = MissionBriefingPosition.Start;
		}

		/// <summary>
		/// Does nothing in the epilogue, so cancel cannot leave the final briefing.
		/// </summary>
		protected virtual void GoUpgrade()
		{
			if (GameData.GetData.NextLevel != "level19")
			{
				MenuPosition = MissionBriefingPosition.GoUpgrade;
			}
		}

		#endregion
	}

	#endregion
}
