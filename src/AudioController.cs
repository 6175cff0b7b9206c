using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace ZenreZo
{
    class AudioController : Microsoft.Xna.Framework.GameComponent
    {
        //This is a Singleton...
        private static AudioController _instance = null;
        public static AudioController Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new AudioController(Game1.Instance);
                return _instance;
            }
        }

        //Holds an Instance of every AudioClip.
        //AudioClip is little embedded class that holds its personal SoundEffectInstance to work with.
        private List<AudioClip> clipList;

        //Holds AudioClips from Clip List to be deleted.
        private List<AudioClip> deleteList;

        //Holds a dictionary of audioclips named by their soundeffect name.
        private Dictionary<string, AudioClip> audioDictionary;

        //Will only construct once.
        private AudioController(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            game.Components.Add(this);
            clipList = new List<AudioClip>();
            deleteList = new List<AudioClip>();
            audioDictionary = new Dictionary<string, AudioClip>();
        }

        /// <summary>
        /// Plays specified Audio Clip
        /// </summary>
        /// <param name="clipName">Name of audio clip... same as audio file's name.</param>
        /// <param name="loop">Does it loop?</param>
        public static void PlayClip(string clipName, bool loop=false)
        {
            //if the dictionary doesn't have the audioclip, create.
            if (!Instance.audioDictionary.ContainsKey(clipName))
            {
                Instance.audioDictionary.Add(clipName, new AudioClip());
            }
            AudioClip clip = Instance.audioDictionary[clipName];
            if (!Instance.clipList.Contains(clip))
                Instance.clipList.Add(clip);
            clip.Play(clipName, loop, (Game1.Instance.SfxVolume/10f));

                
        }

        public static void PlaySongs(params string[] songNames)
        {
            foreach (string s in songNames)
            {
                Song mySong = Game1.Instance.Content.Load<Song>("Sounds/" + s);
                MediaPlayer.Play(mySong);
            
                SongVolume(Game1.Instance.MusicVolume / 10f);
            }
            MediaPlayer.IsRepeating = true;
            MediaPlayer.IsShuffled = true;
        }

        /// <summary>
        /// Stops all songs/music from auido controller and its dictionary
        /// </summary>
        public static void StopAllSongs()
        {
            MediaPlayer.Stop();
            AudioClip[] clips = Instance.clipList.ToArray<AudioClip>();
            for (int i = 0; i < clips.Length; i++)
            {
                clips[i].Stop();
            }
           
        }

        /// <summary>
        /// Update volume of the group
        /// </summary>
        /// <param name="volume"></param>
        public static void UpdateVolume(float volume)
        {
            foreach (AudioClip sound in Instance.clipList)
            {
                sound.Volume(volume);
            }
        }

        /// <summary>
        /// Update volume of the song's group
        /// </summary>
        /// <param name="volume"></param>
        public static void SongVolume(float volume)
        {
            MediaPlayer.Volume = volume;
        }

        /// <summary>
        /// Stop One Sound
        /// </summary>
        /// <param name="clipName"></param>
        public static void StopClip(string clipName)
        {
            if (Instance.audioDictionary.ContainsKey(clipName))
            {
                Instance.audioDictionary[clipName].Stop();
                Instance.audioDictionary.Remove(clipName);
          
            }
        }

        /// <summary>
        /// Controls Mute Switch for the "Booleon" data
        /// </summary>
        
        public static void MuteControl()
        {
            if (Instance.muted)
            {
                foreach (AudioClip sound in Instance.clipList)
                {
                    sound.MuteSwitch(false);
                }
 
            }
            else
            {
                foreach (AudioClip sound in Instance.clipList)
                {
                    sound.MuteSwitch(true);
                }
            }
            Instance.muted = !Instance.muted;
        }

        private bool muted = false;

        #region XNA component Overridden Methods
        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            //Check for Audio Clips that have finished playing and then remove them from the active list.
            foreach (AudioClip sound in clipList)
            {
                if (sound.CheckStopped())
                    break;
            }
            base.Update(gameTime);
        }
        #endregion
        //Little handler class to hold a sound effect instance.
        private class AudioClip
        {
            public SoundEffect bgEffect;
            private SoundEffectInstance instance;

            //Play 2D
            public void Play(string clipName, bool loop, float volume)
            {
                bgEffect = Game1.Instance.Content.Load<SoundEffect>("Sounds/"+ clipName);
                //a clip played again replaces its sound, so the one still playing is stopped and released.
                if (instance != null)
                    instance.Dispose();
                instance = bgEffect.CreateInstance();
                instance.IsLooped = loop;
                instance.Volume = volume;
                instance.Play();
            }

            //stops the audio
            public void Stop()
            {
                instance.Stop();
                AudioController.Instance.clipList.Remove(this);
            }

            //Updates the Volume specific to the SoundEffect 
            public void Volume(float value)
            {
                instance.Volume = value;
            }

            #region Currently Unused 3D Sound
            public AudioEmitter emitter = new AudioEmitter();
            public AudioListener listener = new AudioListener();
            private bool position_sound = false;

            //Play 3D
            public void Play(string clipName, Vector3 position, bool loop, float volume)
            {
                position_sound = true;
                bgEffect = Game1.Instance.Content.Load<SoundEffect>(clipName);
                bgEffect.Name = clipName;
                instance = bgEffect.CreateInstance();
                instance.Apply3D(listener, emitter);
                emitter.Position = position;
                instance.IsLooped = loop;
                instance.Volume = volume;
                instance.Play();
            }
            #endregion



            /// <summary>
            /// Checks if soundeffect instance has stopped and then removes it.
            /// </summary>
            /// <returns></returns>
            public bool CheckStopped()
            {
                if (instance.State == SoundState.Stopped)
                {
                    AudioController.Instance.clipList.Remove(this);
                    return true;
                }
                return false;
            }

            public void MuteSwitch(bool muting)
            {
                if (muting)
                {
                    instance.Volume = 0;
                }
                else
                {
                    instance.Volume = Game1.Instance.SfxVolume / 10f;
                }
            }
        }

    }

}
