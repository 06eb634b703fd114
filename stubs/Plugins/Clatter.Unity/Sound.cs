// Plain stand-in of the Clatter plug-in's sounds (Clatter.Unity): each sound gets its own AudioSource; nothing is played.
using System;
using UnityEngine;

namespace Clatter.Unity
{
    public class Sound
    {
        /// <summary>
        /// Seconds of silence after which a sound ends.
        /// </summary>
        public static float timeout;
        public static bool spatialize;

        /// <summary>
        /// Fired when a new sound's AudioSource is created.
        /// </summary>
        public static event Action<Sound, AudioSource> onCreate;

        public readonly AudioSource audioSource;

        public Sound()
        {
            audioSource = new GameObject("Sound").AddComponent<AudioSource>();
            onCreate?.Invoke(this, audioSource);
        }
    }

    public class ScrapeSound : Sound
    {
        public static bool loop;
    }
}
