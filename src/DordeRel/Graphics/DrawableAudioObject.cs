using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using DordeRel.Audio;
using DordeRel.Common;
using NFysics;

namespace DordeRel.Graphics
{
    /// <summary>
    /// A moving object with a body that draws its model and plays its sounds; it expires after being
    /// outside the play area for too long
    /// </summary>
    public class DrawableAudioObject : ICanDraw
    {
        private static int nextId = 2;

        /// <summary>
        /// The model to draw; may be null
        /// </summary>
        protected ZModel model;

        /// <summary>
        /// Seconds spent outside the play area, and how long it may stay outside before and after it has been inside
        /// </summary>
        protected float outsideTime;
        protected float outsideTimeAlive = 10;
        protected float outsideTimeAliveAfterBoxed = 1;
        private bool beenInsideBox;

        /// <summary>
        /// The sounds the object plays, by occasion
        /// </summary>
        public List<SoundConnector> Sounds;

        public CollisionBodyOnCoordinates CollisionBody { get; set; }

        public virtual Vector3 Position
        {
            get { return CollisionBody.Position; }
        }

        public Alignment Alignment { get; set; }

        /// <summary>
        /// Identifier that bodies' Owner and ignore lists refer to
        /// </summary>
        public int Id { get; protected set; }

        /// <summary>
        /// Whether the object is inside the play area; set by the physics
        /// </summary>
        public virtual bool InsideBox { get; set; }

        public bool Visible { get; set; }

        public virtual DrawOrdering DrawOrder { get; set; }

        public virtual bool HasExpired { get; set; }

        public event EventHandler DrawOrderChanged;

        public DrawableAudioObject(ZModel model)
        {
            this.model = model;
            Sounds = new List<SoundConnector>();
            Visible = true;
            DrawOrder = DrawOrdering.SolidUnit;
            Id = nextId++;
        }

        /// <summary>
        /// Counts the time spent outside the play area
        /// </summary>
        /// <returns>false once the object has expired</returns>
        public virtual bool Update(ZGameTime zTime)
        {
            if (InsideBox)
            {
                beenInsideBox = true;
                outsideTime = 0;
            }
            else
            {
                outsideTime += zTime.F;
                if (outsideTime > (beenInsideBox ? outsideTimeAliveAfterBoxed : outsideTimeAlive))
                    HasExpired = true;
            }
            return !HasExpired;
        }

        /// <summary>
        /// Moves the model to the body and draws it
        /// </summary>
        public virtual void Draw(GameTime gameTime, Camera cam)
        {
            if (model == null)
                return;
            model.UpdatePosition(Position, CollisionBody.Orientation);
            model.Draw(gameTime, cam);
        }

        public void Play2DSound(SoundOccurence occurence)
        {
            Play2DSound(occurence, 1);
        }

        /// <summary>
        /// Plays the object's sound for the occasion, panned by where it is across the play area
        /// </summary>
        public void Play2DSound(SoundOccurence occurence, float volume)
        {
            foreach (SoundConnector sound in Sounds)
            {
                if (sound.Occurence == occurence)
                {
                    ISoundService soundService = (ISoundService)Z.Services.GetService(typeof(ISoundService));
                    soundService.PlaySound(sound.Index, sound.Volume * volume, CollisionBody.TangentPosition.X / 500);
                    return;
                }
            }
        }

        /// <summary>
        /// Starts the object's sound for the occasion looping; the caller sets its volume and stops it.
        /// Null when there is no such sound or no audio
        /// </summary>
        public SoundEffectInstance Play3DSound(SoundOccurence occurence)
        {
            foreach (SoundConnector sound in Sounds)
            {
                if (sound.Occurence == occurence)
                {
                    SoundService soundService = (SoundService)Z.Services.GetService(typeof(ISoundService));
                    SoundEffectInstance instance = soundService.CreateLoopingInstance(sound.Index);
                    if (instance != null)
                        instance.Play();
                    return instance;
                }
            }
            return null;
        }
    }
}
