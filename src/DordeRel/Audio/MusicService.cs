using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using DordeRel.Common;

namespace DordeRel.Audio
{
    /// <summary>
    /// Plays one song at a time from "music/", fading the old song out before the next starts.
    /// A song without a file is silence, but still counts as the song playing.
    /// </summary>
    public class MusicService : GameComponent, IMusicService
    {
        /// <summary>
        /// The song of the menus
        /// </summary>
        public const string MenuSong = "zmenu";

        private readonly ContentManager content;
        private readonly Dictionary<string, Song> songs = new Dictionary<string, Song>();
        private float masterVolume;
        private float musicVolume;
        private float fade = 1;
        private float fadeTime;
        private string nextSong;
        private bool nextLoop;

        /// <summary>
        /// Name of the song playing or fading out; null when there is none
        /// </summary>
        public string CurrentSong { get; private set; }

        public MusicService(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
            SetVolume(GlobalSettings.GetSettings.MasterVolume, GlobalSettings.GetSettings.MusicVolume);
        }

        public void RegisterSongs(string songName)
        {
            if (string.IsNullOrEmpty(songName) || songs.ContainsKey(songName))
                return;
            Song song = null;
            try
            {
                song = content.Load<Song>("music/" + songName);
            }
            catch (ContentLoadException)
            {
            }
            songs.Add(songName, song);
        }

        public void RegisterSongs(ref string[] songNames)
        {
            foreach (string songName in songNames)
                RegisterSongs(songName);
        }

        /// <summary>
        /// Fades the current song out over the transition and then plays the song; an empty name only fades out
        /// </summary>
        public void PlaySong(string songName, float transitionSeconds, bool loop)
        {
            if (songName == CurrentSong && nextSong == null)
                return;
            RegisterSongs(songName);
            nextSong = songName;
            nextLoop = loop;
            fadeTime = transitionSeconds;
            if (CurrentSong == null || transitionSeconds <= 0)
                StartNext();
        }

        public void KillMusic()
        {
            MediaPlayer.Stop();
            CurrentSong = null;
            nextSong = null;
        }

        public void ResumeMenuMusic()
        {
            if (CurrentSong != MenuSong || nextSong != null)
                PlaySong(MenuSong, 1, true);
        }

        public void SetVolume(float master, float music)
        {
            masterVolume = MathHelper.Clamp(master, 0, 1);
            musicVolume = MathHelper.Clamp(music, 0, 1);
            MediaPlayer.Volume = masterVolume * musicVolume * fade;
        }

        /// <summary>
        /// Fades out towards the next song
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (nextSong == null)
                return;
            fade -= (float)gameTime.ElapsedGameTime.TotalSeconds / fadeTime;
            if (fade <= 0)
                StartNext();
            else
                MediaPlayer.Volume = masterVolume * musicVolume * fade;
        }

        private void StartNext()
        {
            MediaPlayer.Stop();
            CurrentSong = nextSong == "" ? null : nextSong;
            nextSong = null;
            fade = 1;
            MediaPlayer.Volume = masterVolume * musicVolume;
            if (CurrentSong != null && songs[CurrentSong] != null)
            {
                MediaPlayer.IsRepeating = nextLoop;
                MediaPlayer.Play(songs[CurrentSong]);
            }
        }
    }
}
