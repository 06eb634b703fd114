// Plain stand-in of the Unity engine: audio components and clips (no sound is played).
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Nothing starts playback here, so a source never plays.
        /// </summary>
        public bool isPlaying { get { return false; } }

        public AudioClip clip { get; set; }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool spatialize { get; set; }

        public bool spatializePostEffects { get; set; }

        public float spatialBlend { get; set; }

        public bool bypassReverbZones { get; set; }
    }

    public class AudioClip : Object
    {
    }
}
