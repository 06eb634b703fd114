using UnityEngine;
using TDWInput;
using UnityEngine.Audio;

namespace TDW
{
    /// <summary>A singleton that provides the audio mixer and stops the audio sources in the scene.</summary>
    public class AudioSourceManager : Singleton<AudioSourceManager>
    {
        /// <summary>
        /// The mixer is cached after the first successful load. If the resource is missing, the
        /// cast yields null and the next access tries to load it again.
        /// </summary>
        private AudioMixer mixer;
        private AudioMixerGroup audioMixerGroup;

        /// <summary>The audio mixer.</summary>
        public AudioMixer Mixer {
            get
            {
                if (mixer == null)
                {
                    mixer = Resources.Load("ResonanceAudioMixer") as AudioMixer;
                }
                return mixer;
            }
        }

        /// <summary>The audio mixer group.</summary>
        public AudioMixerGroup AudioMixerGroup
        {
            get
            {
                if (audioMixerGroup == null)
                {
                    // This takes the first group matching "Master". If no group matches, indexing
                    // the empty result throws.
                    audioMixerGroup = Mixer.FindMatchingGroups("Master")[0];
                }
                return audioMixerGroup;
            }
        }

        /// <summary>Stop all audio by destroying the game object of every audio source.</summary>
        public void StopAllAudio()
        {
            foreach (AudioSource s in GameObject.FindObjectsOfType<AudioSource>())
            {
                GameObject.Destroy(s.gameObject);
            }
        }

        /// <summary>
        /// Disabling the manager destroys the whole game object of every audio source, not just the
        /// component.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            StopAllAudio();
        }
    }
}
