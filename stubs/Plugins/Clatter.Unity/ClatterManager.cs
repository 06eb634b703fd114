// Plain stand-in of the Clatter plug-in's ClatterManager (Clatter.Unity): it counts the steps it is driven through.
using System;
using UnityEngine;

namespace Clatter.Unity
{
    /// <summary>
    /// Its owner calls OnAwake, OnFixedUpdate and OnUpdate (and sets auto off).
    /// </summary>
    public class ClatterManager : MonoBehaviour
    {
        public static ClatterManager instance;

        /// <summary>
        /// Whether to adjust the engine's audio settings (nothing to adjust here: no audio output).
        /// </summary>
        public static bool adjustAudioSettings = true;
        public static bool auto = true;

        public bool generateRandomSeed = true;
        public int seed;

        /// <summary>
        /// The physics steps and the frames run since the last OnAwake.
        /// </summary>
        public int fixedFrame;
        public int frame;

        public event Action onDestroy;

        /// <summary>
        /// (Re)starts the manager: it becomes the instance, picks its seed and restarts its counts.
        /// </summary>
        public void OnAwake()
        {
            instance = this;
            if (generateRandomSeed)
            {
                seed = new System.Random().Next();
            }
            fixedFrame = 0;
            frame = 0;
        }

        public void OnFixedUpdate()
        {
            fixedFrame++;
        }

        public void OnUpdate()
        {
            frame++;
        }

        private void OnDestroy()
        {
            onDestroy?.Invoke();
            if (ReferenceEquals(instance, this)) instance = null;
        }
    }
}
