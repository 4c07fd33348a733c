using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using DordeRel.Common;

namespace DordeRel.Audio
{
    /// <summary>
    /// Plays the sound effects, loaded by name from "sounds/". A sound that cannot be loaded (or a machine
    /// without audio) is silence; at most MaxVoices sounds play at once, and only important sounds may
    /// push out the oldest one when all voices are taken.
    /// </summary>
    public class SoundService : ISoundService
    {
        /// <summary>
        /// How many sounds play at once
        /// </summary>
        public const int MaxVoices = 32;

        private readonly ContentManager content;
        private readonly List<SoundEffect> sounds = new List<SoundEffect>();
        private readonly Dictionary<string, int> indices = new Dictionary<string, int>();
        private readonly List<SoundEffectInstance> playing = new List<SoundEffectInstance>(MaxVoices);
        private float masterVolume;
        private float soundVolume;

        public SoundService(ContentManager content)
        {
            this.content = content;
            SetVolume(GlobalSettings.GetSettings.MasterVolume, GlobalSettings.GetSettings.SoundVolume);
        }

        /// <summary>
        /// Loads the sound once and gives its index; an empty name gives -1, which plays nothing
        /// </summary>
        public int RegisterSounds(string soundName)
        {
            if (string.IsNullOrEmpty(soundName))
                return -1;
            int index;
            if (!indices.TryGetValue(soundName, out index))
            {
                SoundEffect sound = null;
                try
                {
                    sound = content.Load<SoundEffect>("sounds/" + soundName);
                }
                catch (NoAudioHardwareException)
                {
                }
                catch (ContentLoadException)
                {
                }
                sounds.Add(sound);
                index = sounds.Count - 1;
                indices.Add(soundName, index);
            }
            return index;
        }

        public int[] RegisterSounds(string[] soundNames)
        {
            int[] result = new int[soundNames.Length];
            for (int i = 0; i < soundNames.Length; i++)
                result[i] = RegisterSounds(soundNames[i]);
            return result;
        }

        public void RegisterSounds(ref List<SoundConnector> soundConnectors)
        {
            for (int i = 0; i < soundConnectors.Count; i++)
            {
                SoundConnector connector = soundConnectors[i];
                connector.Index = RegisterSounds(connector.SoundName);
                soundConnectors[i] = connector;
            }
        }

        public int RegisterImportantSounds(string soundName)
        {
            return RegisterSounds(soundName);
        }

        public void PlaySound(int index, float volume)
        {
            PlaySound(index, volume, 0);
        }

        public void PlaySound(int index, float volume, float pan)
        {
            Play(index, volume, pan, false);
        }

        public void PlayImportantSound(int index, float volume)
        {
            PlayImportantSound(index, volume, 0);
        }

        public void PlayImportantSound(int index, float volume, float pan)
        {
            Play(index, volume, pan, true);
        }

        public void SetVolume(float master, float sound)
        {
            masterVolume = MathHelper.Clamp(master, 0, 1);
            soundVolume = MathHelper.Clamp(sound, 0, 1);
        }

        /// <summary>
        /// A looping instance of the sound at the sound volume, or null for silence; the caller plays and stops it
        /// </summary>
        public SoundEffectInstance CreateLoopingInstance(int index)
        {
            if (index < 0 || sounds[index] == null)
                return null;
            SoundEffectInstance instance = sounds[index].CreateInstance();
            instance.IsLooped = true;
            instance.Volume = masterVolume * soundVolume;
            return instance;
        }

        /// <summary>
        /// Number of sounds playing now
        /// </summary>
        public int Playing
        {
            get
            {
                for (int i = playing.Count - 1; i >= 0; i--)
                {
                    if (playing[i].State == SoundState.Stopped)
                    {
                        playing[i].Dispose();
                        playing.RemoveAt(i);
                    }
                }
                return playing.Count;
            }
        }

        private void Play(int index, float volume, float pan, bool important)
        {
            if (index < 0 || sounds[index] == null)
                return;
            if (Playing >= MaxVoices)
            {
                if (!important)
                    return;
                playing[0].Stop();
                playing[0].Dispose();
                playing.RemoveAt(0);
            }
            SoundEffectInstance instance = sounds[index].CreateInstance();
            instance.Volume = MathHelper.Clamp(volume * masterVolume * soundVolume, 0, 1);
            instance.Pan = MathHelper.Clamp(pan, -1, 1);
            try
            {
                instance.Play();
            }
            catch (InstancePlayLimitException)
            {
                instance.Dispose();
                return;
            }
            playing.Add(instance);
        }
    }
}
