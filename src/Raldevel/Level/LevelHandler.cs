using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Common;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Data;
using Raldevel.Story;
using Raldevel.World;


namespace Raldevel.Level
{
    /// <summary>
    /// Loads and updates all objects of the level..
    /// </summary>

    public class LevelHandler : ZComponent, ILevelService
    {
		/// <summary>
		/// Represents the separator between different phases in Level Scripts.
		/// </summary>
        private const float phaseSeparator = 10000.0f;

		/// <summary>
		/// Represents the location of the level data.
		/// </summary>
        private const string levelFolder = "levels/";

        /// <summary>
        /// Represents the name of the current level.
        /// </summary>
        private string levelName;

		/// <summary>
		/// Represents the waves of attackers.
		/// </summary>
        private List<LevelWaves> levelWaves;

		/// <summary>
		/// Represents the sounds used in the level.
		/// </summary>
        private List<LevelSounds> levelSounds;
        
		/// <summary>
		/// Represents the level events of each phase.
		/// </summary>
		private readonly List<LevelEvents>[] levelEvents = new List<LevelEvents>[12];
        
		/// <summary>
		/// Represents the sprites of the level.
		/// </summary>
		private List<Vector3> levels;

		/// <summary>
		/// Represents the attacking units.
		/// </summary>
		private readonly List<AttackerWave>[] waves = new List<AttackerWave>[12];
        
		/// <summary>
		/// Represents whether the level has started.
		/// </summary>
		private bool levelStart;

		/// <summary>
		/// Represents whether the level has ended.
		/// </summary>
		private bool levelEnd;

		/// <summary>
		/// Represents the content loaded in the HDD.
		/// </summary>
        private readonly ContentManager content;

		/// <summary>
		/// Represents the time it takes to transition between different
		/// movement speeds.
		/// </summary>
        private float transionTime;

		/// <summary>
		/// Represents the time transitioned between movement speeds.
		/// </summary>
        private float transitioned;

		/// <summary>
		/// Represents the accessor to the story service.
		/// </summary>
		private IStoryManagerService storyService;

		/// <summary>
		/// Represents the physics manager.
		/// </summary>
        private IPhysicsService physics;

		/// <summary>
		/// Represents the accessor to the world service.
		/// </summary>
		private IWorldService worldService;

		/// <summary>
		/// Represents the movement speed of the world.
		/// </summary>
		private Vector3 movementSpeed = new Vector3(0, 0, 0);

		/// <summary>
		/// Represents the forward vector after the transition.
		/// </summary>
		private Vector3 nextForward = new Vector3(0, 0, 1.0f);

		/// <summary>
		/// Represents the up vector after the transition.
		/// </summary>
		private Vector3 nextUp = new Vector3(0, 1.0f, 0);

		/// <summary>
		/// Represents the time of the last update tick.
		/// </summary>
		private float lastTime;

		/// <summary>
		/// Represents the time the phase was last changed.
		/// </summary>
		private float phaseChangedTime;
        
		/// <summary>
		/// Represents the last rotation of the level.
		/// </summary>
        private Quaternion lastRotation = Quaternion.Identity;

		/// <summary>
		/// Represents the current rotation of the level.
		/// </summary>
        private Quaternion currentRotation = Quaternion.Identity;

		/// <summary>
		/// Represents the current phase of the stage.
		/// </summary>
		private int phase;

		/// <summary>
		/// Represents the start time of the level.
		/// </summary>
		private TimeSpan startTime = new TimeSpan();
		
		/// <summary>
		/// Represents the end time of the current level
		/// </summary>
		public float EndTime { get; set; }

		/// <summary>
		/// Represents the story element of the level.
		/// </summary>
        public IStoryElement StoryElement { get; set; }

		/// <summary>
		/// Represents an event that is thrown when the level starts.
		/// </summary>
        public event StoryEventHandler levelStarted;

		/// <summary>
		/// Represents an event that is thrown when the level ends.
		/// </summary>
        public event StoryEventHandler levelEnded;

		/// <summary>
		/// Represents the current position of the world.
		/// </summary>
        public Vector3 CurrentPosition { get; private set; }

		/// <summary>
		/// Represents the current progress speed of the world
		/// </summary>
        public Vector3 CurrentProgressSpeed { get; private set; }

		/// <summary>
		/// Represents the last progress speed of the world
		/// </summary>
        public Vector3 LastProgressSpeed { get; private set; }

		/// <summary>
		/// Represents the last world space forward vector of the world.
		/// </summary>
        public Vector3 LastForward { get; private set; }

		/// <summary>
		/// Represents the last world space up vector of the world.
		/// </summary>
        public Vector3 LastUp { get; private set; }

		/// <summary>
		/// Represents the relative coordinate system of the level.
		/// </summary>
        public CoordinateSystem Coordinates { get; private set; }

		/// <summary>
		/// Represents the timer for level sounds
		/// </summary>
        private Stopwatch timer;

		/// <summary>
		/// Represents the time accessor for the current level phase.
		/// </summary>
		public float CurrentPhaseTime { get { return (this.lastTime - this.phaseChangedTime); } }
		
		/// <summary>
		/// Represents the current phase of the level.
		/// </summary>
		public int Phase
		{
			get
			{
				return this.phase;
			}
			set
			{
				this.phase = value;
				this.phaseChangedTime = this.lastTime;
			}
		}
		
		/// <summary>
		/// Initializes a new LevelHandler.
		/// </summary>
		/// <param name="content">Represents the content of the level.</param>
        public LevelHandler(ContentManager content)
        {
            this.content = content;

            this.CurrentPosition = Vector3.Zero;

            this.CurrentProgressSpeed = new Vector3(0, 0, 0);
            this.LastProgressSpeed = this.CurrentProgressSpeed;
            Z.Services.AddService(typeof(ILevelService), this);

            this.Coordinates = new CoordinateSystem();

            this.startTime = new TimeSpan();

            BodyFactory.coordinates = this.Coordinates;
        }

		/// <summary>
		/// Initializes the level handler.
		/// </summary>
        public override void Initialize()
        {
            this.levelName = GameData.GetData.NextLevel;

            this.physics = (IPhysicsService)Z.Services.GetService(typeof(IPhysicsService));
            this.storyService = (IStoryManagerService)Z.Services.GetService(typeof(IStoryManagerService));
            this.worldService = (IWorldService)Z.Services.GetService(typeof(IWorldService));

            for (int i = 0; i < this.levelEvents.Length; i++)
            {
                this.levelEvents[i] = new List<LevelEvents>();
            }

            for (int i = 0; i < this.waves.Length; i++)
            {
                this.waves[i] = new List<AttackerWave>();
            }

            this.Phase = 1;
        }

		/// <summary>
		/// Loads the content of the level.
		/// </summary>
		public override void LoadContent()
        {
            this.levelWaves = content.Load<List<LevelWaves>>(levelFolder + this.levelName + "/waves");

            List<LevelEvents> events = content.Load<List<LevelEvents>>(levelFolder + this.levelName + "/events");

            foreach (LevelEvents e in events)
            {
                int matchingPhase = (int)Math.Floor((e.Time / phaseSeparator));
                e.Time = e.Time % phaseSeparator;

                this.levelEvents[matchingPhase].Add(e);

                if (e.EndLevel)
                {
                    this.EndTime = e.Time;
                }
            }

            for (int i = 0; i < this.levelEvents.Length; i++)
            {
                this.levelEvents[i].Reverse();
            }

            this.levelSounds = content.Load<List<LevelSounds>>(levelFolder + this.levelName + "/sounds");
			List<Levels> l = content.Load<List<Levels>>(levelFolder + this.levelName + "/scene");
			IMusicService music = (IMusicService)Z.Services.GetService(typeof(IMusicService));

			string[] sounds = new string[this.levelSounds.Count];

			foreach (LevelWaves w in this.levelWaves)
			{
				if ((GameData.GetData.Difficulty >= w.FirstDifficulty) && (GameData.GetData.Difficulty <= w.LastDifficulty))
				{
					int matchingPhase = (int)Math.Floor((w.Time / phaseSeparator));
					w.Time = w.Time % phaseSeparator;

					this.waves[matchingPhase].Add(new AttackerWave(w.Time,
																	w.SpawnAngle,
																	w.MovementAngle,
																	w.AttackerAmount,
																	w.AttackerType,
																	w.AttackerPattern,
																	w.SpawnInterval));
					if (w.OpenDoor > 0)
						this.waves[matchingPhase][this.waves[matchingPhase].Count - 1].OpenDoor(w.OpenDoor);
				}
			}

            for (int i = 0; i < this.levelSounds.Count; i++)
            {
                sounds[i] = this.levelSounds[i].Music;
            }

			this.levelSounds.Reverse();

			music.RegisterSongs(ref sounds);

			foreach (Levels ent in l)
			{
                ent.LevelName = ent.LevelName.Replace('\\', Path.DirectorySeparatorChar);
				this.worldService.GenerateWorldObject(ent.LevelName, ent.Position);
			}

            this.levelStarted += this.storyService.LevelStarted;
            this.levelEnded += this.storyService.LevelEnded;
        }

		/// <summary>
		/// Disposes memory used by the level.
		/// </summary>
		public override void Dispose()
        {
            Z.Services.RemoveService(typeof(ILevelService));
            if (this.timer != null)
            {
                this.timer.Stop();
            }
        }

        public void MusicUpdate()
        {
            if (this.timer == null)
            {
                this.timer = new Stopwatch();
                this.timer.Start();
            }

            this.UpdateSounds();
        }
        
		/// <summary>
		/// Updates the LevelHandler by updating the ongoing level events and moving
		/// the level sprites accordingly.
		/// </summary>
		/// <param name="zTime">ZGameTime containing the time values.</param>
		public override void Update(ZGameTime zTime)
        {
			this.lastTime = zTime.TotalF;
            this.CurrentPosition += this.CurrentProgressSpeed * zTime.F;

            this.physics.SetCenterPosition(this.CurrentPosition);
			this.UpdateEvents(zTime);
            this.UpdateWaves(zTime);
        }

		/// <summary>
		/// Updates the waves of attackers.
		/// </summary>
		/// <param name="zTime">Represents the ZGameTime containing the time values.</param>
        private void UpdateWaves(ZGameTime zTime)
        {
            if (this.levelEnd)
            {
                return;
            }

            float currentTime = zTime.TotalF - this.phaseChangedTime;

            foreach (AttackerWave wave in this.waves[this.Phase - 1])
            {
                if (!wave.SpawnedAllEnemies())
                {
                    wave.Update(currentTime, this.CurrentPosition);
                }
            }
        }
        
		/// <summary>
		/// Updates the level sounds according to the current time.
		/// </summary>
        private void UpdateSounds()
        {
            if (this.levelEnd || GameData.GetData.GameMode == GameModeEnum.Tutorial || this.storyService.GameOver)
            {
                return;
            }

            for (int i = this.levelSounds.Count - 1; i >= 0; i--)
            {
                if ((this.timer.ElapsedMilliseconds / 1000.0f) > this.levelSounds[i].Time)
                {
                    IMusicService music = (IMusicService)Z.Services.GetService(typeof(IMusicService));
                    music.PlaySong(this.levelSounds[i].Music, this.levelSounds[i].TransitionTime, true);
                    this.levelSounds.RemoveAt(i);
                }
            }
        }
        
		/// <summary>
		/// Updates the vaules of the level events.
		/// </summary>
		/// <param name="zTime">Represents the ZGameTime containing the time values.</param>
		private void UpdateEvents(ZGameTime zTime)
        {
            if (!this.levelStart)
            {
                levelStarted(this, new StoryEventArgs(this.StoryElement));
                this.levelStart = true;
            }

            for (int i = this.levelEvents[this.Phase - 1].Count - 1; i >= 0; i--)
            {
                if (zTime.TotalF - this.phaseChangedTime > this.levelEvents[this.Phase - 1][i].Time)
                {
                    this.transionTime = this.levelEvents[this.Phase - 1][i].MoveTransition;
                    this.transitioned = 0.0f;
                    this.movementSpeed = this.levelEvents[this.Phase - 1][i].WorldMoveSpeed;
                    this.LastProgressSpeed = this.CurrentProgressSpeed;

                    this.LastForward = this.nextForward;
                    this.nextForward = this.levelEvents[this.Phase - 1][i].ForwardVector;
                    this.nextForward.Normalize();

                    this.LastUp = this.nextUp;
                    this.nextUp = this.levelEvents[this.Phase - 1][i].UpVector;
                    this.nextUp.Normalize();

                    this.lastRotation = Quaternion.CreateFromRotationMatrix(this.Coordinates.Orientation);
                    this.currentRotation = Quaternion.CreateFromRotationMatrix(Matrix.CreateWorld(Vector3.Zero, this.nextForward, this.nextUp));

                    if (this.levelEvents[this.Phase - 1][i].EndLevel)
                    {
                        this.CurrentProgressSpeed = new Vector3(0, 0, 0);
                        this.levelEnded(this, new StoryEventArgs(this.StoryElement));
                        this.levelEnd = true;
                    }

                    this.levelEvents[this.Phase - 1].RemoveAt(i);
                }
            }

            if (this.transitioned < this.transionTime)
            {
                this.transitioned += zTime.F;

                float lerp = ZMath.KeepInsideBounds(ZMath.SinLerp(0, 1, this.transitioned / this.transionTime), 0.0f, 1.0f);
                this.CurrentProgressSpeed = Vector3.Lerp(this.LastProgressSpeed, this.movementSpeed, lerp);
                this.Coordinates.Update(this.CurrentPosition, lastRotation, currentRotation, lerp);

                if (Math.Abs(this.Coordinates.Up.Y) < 0.1f)
                {
                    CoordinateSystem.WallAngle = this.Coordinates.YawAngle;
                }
            }
            else
            {
                this.Coordinates.Update(this.CurrentPosition, this.nextForward, this.nextUp);
                this.CurrentProgressSpeed = this.movementSpeed;
            }
        }

		/// <summary>
		/// Draws all the level objects.
		/// </summary>
		/// <param name="time">Represents the ZGameTime containing the timer values.</param>
		/// <param name="cam">Represents the camera that we are observing.</param>
		public void DrawAll(GameTime time, Camera cam)
		{
			foreach (List<AttackerWave> waveList in this.waves)
			{
				foreach (AttackerWave wave in waveList)
				{
					wave.DrawAll(time, cam);
				}
			}
		}
    }
}
