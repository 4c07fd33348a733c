/*
 * Turns keyboard or gamepad state into per-frame movement vectors and a command bit set for one or
 * two players, and passes them to the player service. In live play, each frame's input is appended
 * to the current replay record together with a measured frame rate; during a replay the stored
 * inputs are played back instead. Initialize must run first: it sizes the direction array,
 * resolves the services and seeds the random generator so that a replay reproduces the recorded
 * stage.
 */
namespace Raldevel
{
	using System.Collections;
	using System.Diagnostics;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Input;
	using NFysics.Common;
	using Result;
	using DordeRel.Common;
	using DordeRel.Input;
	using Gui;
	using Story;

	/// <summary>
	/// Use for getting the Keyinputs
	/// </summary>
	public class InputReader : ZComponent
	{
		const int buttonModifier = 4;
		/// <summary>
		/// Per-player fire mode, toggled by the swap input: 0 means auto fire, 1 means ordinary
		/// presses.
		/// </summary>
		private int[] mode = new int[2];
		/// <summary>
		/// Four bits per player: 4i fire, 4i+1 auto fire, 4i+2 secondary fire. Eight bits cover two
		/// players.
		/// </summary>
		private BitArray commands = new BitArray(8);
		private Vector2[] direction;

		private IPlayerService playerService;

		private IInputService inputService;

		private IGUIService guiService;

		/// <summary>
		/// Position in the stage's recorded inputs reached so far, so each search resumes there
		/// instead of at the start.
		/// </summary>
		private int lastreplayIndex;

		private Stopwatch timer = new Stopwatch();

		private int levelIndex;

		private float fps;

		private int sampleFrames;

		/// <summary>
		/// Initializes the inputreader.
		/// </summary>
		public override void Initialize()
		{
			if (GameData.GetData.Coop)
			{
				direction = new Vector2[2];
			}
			else
			{
				direction = new Vector2[1];
			}
			// NextLevelIndex is 1-based, while StageReplays is indexed from 0.
			levelIndex = GameData.GetData.NextLevelIndex - 1;
			playerService = (IPlayerService)Z.Services.GetService(typeof(IPlayerService));
			inputService = (IInputService)Z.Services.GetService(typeof(IInputService));
			guiService = (IGUIService)Z.Services.GetService(typeof(IGUIService));
			if (GameData.GetData.IsReplay())
			{
				// Reusing the recorded seed repeats the stage's random sequence, so the replayed
				// inputs produce the same game.
				ZRnd.StartRandom(ReplayRecord.CurrentReplay.StageReplays[levelIndex].RandomSeed);
				GameData.GetData.ArcadeMaxLives = ReplayRecord.CurrentReplay.StageReplays[levelIndex].ArcadeMaxLives;
				lastreplayIndex = 0;
			}
			else
			{
				// A live run seeds from the clock and stores that seed with the stage replay,
				// except in the tutorial, which is not recorded.
				int randomSeed = (int)System.DateTime.Now.Ticks;
				ZRnd.StartRandom(randomSeed);
				if (GameData.GetData.GameMode != GameModeEnum.Tutorial)
				{
					ReplayRecord.CurrentReplay.InsertStageReplay(GameData.GetData.NextLevelIndex, GameData.GetData.Difficulty, randomSeed);
					ReplayRecord.CurrentReplay.StageReplays[levelIndex].ArcadeMaxLives = GameData.GetData.ArcadeMaxLives;
				}

			}
		}

		/// <summary>
		/// Dispose method.
		/// </summary>
		public override void Dispose()
		{
		}

		/// <summary>
		/// Updates the inputreader.
		/// </summary>
		/// <param name="zTime">The current time</param>
		public override void Update(ZGameTime zTime)
		{
			if (GameData.GetData.IsReplay())
			{
				// Advances to the last input whose time is not after the current game time.
				// Example: with times 0, 10 and 20, time 15 selects index 1, and at time 25 index
				// 2 stays in use.
				int inputIndex = lastreplayIndex;
				for (int i = lastreplayIndex, max = System.Math.Max(ReplayRecord.CurrentReplay.StageReplays[levelIndex].Inputs.Count, lastreplayIndex); i < max; i++)
				{
					if (ReplayRecord.CurrentReplay.StageReplays[levelIndex].Inputs[i].Time > zTime.TotalTime.Ticks)
					{
						break;
					}
					inputIndex = i;
				}
				lastreplayIndex = inputIndex;
				InputRecord input = ReplayRecord.CurrentReplay.StageReplays[levelIndex].Inputs[lastreplayIndex];
				BinaryConverter.ToBinary(input.Commands, ref commands);
				playerService.SetInput(input.P1Direction, input.P2Direction, commands);
				// Shows the frame rate recorded with the input, not the current one.
				guiService.UpdateFps(input.Fps);
			}
			else
			{
				// Counts frames over windows of at least one second; 58 frames in 1000 ms give 58.
				// A window of two seconds or more sets fps to 0.
				if (timer.IsRunning)
				{
					sampleFrames++;
					if (timer.ElapsedMilliseconds >= 1000)
					{
						if (timer.ElapsedMilliseconds >= 2000)
						{
							fps = 0;
						}
						else
						{
							fps = ((((float)sampleFrames / (float)timer.ElapsedMilliseconds) * 1000f));
						}
						timer.Restart();
						sampleFrames = 0;
					}
					// The counter is shown only when below 99% of MaxFps. The first frame seeds
					// fps with MaxFps, so it stays hidden until the first window ends.
					if (fps < (GameData.GetData.MaxFps * 0.99f))
					{
						guiService.UpdateFps(fps);
					}
					else
					{
						guiService.HideFps();
					}
				}
				else
				{
					fps = GameData.GetData.MaxFps;
					timer.Start();
					sampleFrames = 0;
				}
				// Cleared every frame because the readers only set bits and add to the vectors.
				for (int i = 0; i < commands.Length; i++)
				{
					commands[i] = false;
				}
				for (int i = 0; i < direction.Length; i++)
				{
					direction[i] = Vector2.Zero;
				}
				int iterations = 1;
				if (GameData.GetData.Coop)
				{
					iterations++;
				}
				for (int i = 0; i < iterations; i++)
				{
					// Each player is read from keyboard or pad, with the controller value cast to
					// a pad index. A player with no pad detected keeps a zero direction and no
					// commands.
					if (GlobalSettings.GetSettings.ActiveController[i] == Controller.KeyBoard)
					{
						GetKeyboard(ref direction, i);
					}
					else if (GlobalSettings.GetSettings.ActiveController[i] != Controller.NoGamePadDetected)
					{
						GetGamePad(ref direction, i, (int)GlobalSettings.GetSettings.ActiveController[i]);
					}
				}
				// Outside co-op, the second direction is zero in both the live call and the
				// record.
				if (iterations == 2)
				{
					playerService.SetInput(direction[0], direction[1], commands);
					if (GameData.GetData.GameMode != GameModeEnum.Tutorial)
					{
						ReplayRecord.CurrentReplay.InsertInput(new InputRecord(zTime.TotalTime.Ticks, commands, direction[0], direction[1], fps));
					}
				}
				else
				{
					playerService.SetInput(direction[0], Vector2.Zero, commands);
					if (GameData.GetData.GameMode != GameModeEnum.Tutorial)
					{
						ReplayRecord.CurrentReplay.InsertInput(new InputRecord(zTime.TotalTime.Ticks, commands, direction[0], Vector2.Zero, fps));
					}
				}
			}
		}

		private void GetGamePad(ref Vector2[] direction, int i, int gamePadIndex)
		{
			direction[i] = inputService.GetGamePadState((PlayerIndex)gamePadIndex).CurrentGamePadState.ThumbSticks.Left;
			// Stick readings up to 0.3 in length are ignored in favour of the D-pad.
			float deadzone = direction[i].Length();
			if (deadzone > 0.3f)
			{

				// Y is flipped so that up is negative, matching the D-pad and keyboard, where up
				// subtracts UnitY.
				direction[i].Y = -direction[i].Y;

				float angle = NMath.AngleFromVector(direction[i]);

				// The angle ranges map to eight directions. An angle exactly on a boundary, or
				// outside the listed ranges, falls to the last branch and gives (-1, -1).
				if (angle > -0.39269909262657166f && angle < 0.39269909262657166f)
				{
					direction[i] = new Vector2(0, -1);
				}
				else if (angle > 0.39269909262657166f && angle < 1.1780972480583191f)
				{
					direction[i] = new Vector2(1, -1);
				}
				else if (angle > 1.1780972480583191f && angle < 1.9634954500198364f)
				{
					direction[i] = new Vector2(1, 0);
				}
				else if (angle > 1.9634954500198364f && angle < 2.748893737792969f)
				{
					direction[i] = new Vector2(1, 1);
				}
				else if (angle > 2.748893737792969f && angle < 3.5342917442321777f)
				{
					direction[i] = new Vector2(0, 1);
				}
				else if (angle > 3.5342917442321777f && angle < 4.319690227508545f)
				{
					direction[i] = new Vector2(-1, 1);
				}
				else if (angle > 4.319690227508545f && angle < 5.105088233947754f)
				{
					direction[i] = new Vector2(-1, 0);
				}
				else
				{
					direction[i] = new Vector2(-1, -1);
				}
			}
			else
			{
				direction[i] = Vector2.Zero;
				if (inputService.GetGamePadState((PlayerIndex)gamePadIndex).CurrentGamePadState.DPad.Up == ButtonState.Pressed)
				{
					direction[i] -= Vector2.UnitY;
				}

				if (inputService.GetGamePadState((PlayerIndex)gamePadIndex).CurrentGamePadState.DPad.Down == ButtonState.Pressed)
				{
					direction[i] += Vector2.UnitY;
				}

				if (inputService.GetGamePadState((PlayerIndex)gamePadIndex).CurrentGamePadState.DPad.Right == ButtonState.Pressed)
				{
					direction[i] += Vector2.UnitX;
				}

				if (inputService.GetGamePadState((PlayerIndex)gamePadIndex).CurrentGamePadState.DPad.Left == ButtonState.Pressed)
				{
					direction[i] -= Vector2.UnitX;
				}
			}
			// D-pad diagonals such as (1, -1) are scaled to length one so they are no faster than
			// straight moves.
			if (direction[i].LengthSquared() > 1)
			{
				direction[i].Normalize();
			}

			// Each player has seven bound pad buttons; slots 4, 5 and 6 are fire, secondary fire
			// and fire-mode swap.
			if (inputService.GetGamePadState((PlayerIndex)gamePadIndex).IsNewButtonPress(GlobalSettings.GetSettings.BindGamePad[i * 7 + 6]))
			{
				mode[i]++;
				if (mode[i] > 1)
				{
					mode[i] = 0;
				}
			}
			CheckMode(i);
			if (inputService.GetGamePadState((PlayerIndex)gamePadIndex).IsButtonPress(GlobalSettings.GetSettings.BindGamePad[i * 7 + 4]))
			{
				commands[4 * i] = true;
			}
			if (inputService.GetGamePadState((PlayerIndex)gamePadIndex).IsButtonPress(GlobalSettings.GetSettings.BindGamePad[i * 7 + 5]))
			{
				commands[2 + 4 * i] = true;
			}
		}

		private void GetKeyboard(ref Vector2[] direction, int i)
		{
			ZKeyboard playerKeyboard = inputService.Keyboard;
			int keyboardIndex = i;
			if (playerKeyboard.IsKeyPress(keyboardIndex, KeyAction.MoveUp))
			{
				direction[i] -= Vector2.UnitY;
			}

			if (playerKeyboard.IsKeyPress(keyboardIndex, KeyAction.MoveDown))
			{
				direction[i] += Vector2.UnitY;
			}

			if (playerKeyboard.IsKeyPress(keyboardIndex, KeyAction.MoveLeft))
			{
				direction[i] -= Vector2.UnitX;
			}

			if (playerKeyboard.IsKeyPress(keyboardIndex, KeyAction.MoveRight))
			{
				direction[i] += Vector2.UnitX;
			}

			// Opposite keys cancel to zero, which is left unnormalised.
			if (direction[i] != Vector2.Zero)
			{
				direction[i].Normalize();
			}

			// Only a new press toggles the mode, so holding the key switches it once.
			if (playerKeyboard.IsNewKeyPress(keyboardIndex, KeyAction.SwapFireMode))
			{
				mode[i]++;
				if (mode[i] > 1)
				{
					mode[i] = 0;
				}
			}
			CheckMode(i);
			if (playerKeyboard.IsKeyPress(keyboardIndex, KeyAction.Fire))
			{
				commands[4 * i] = true;
			}
			if (playerKeyboard.IsKeyPress(keyboardIndex, KeyAction.SecondaryFire))
			{
				commands[2 + 4 * i] = true;
			}
		}

		/// <summary>
		/// Rewrites the auto-fire bit from the mode every frame, since Update clears all bits
		/// first.
		/// </summary>
		private void CheckMode(int i)
		{
			switch (mode[i])
			{
				case 0: commands[1 + 4 * i] = true; break; // Auto fire
				case 1: commands[1 + 4 * i] = false; break; // Ordinary button presses
			}
		}
	}
}
