using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace TDW
{
    /// <summary>
    /// Lives in the startup scene: it holds the scene root and the global post-process volume, and hosts the
    /// commands' coroutines.
    /// </summary>
    public class SimulationManager : MonoBehaviour
    {
        public static SimulationManager Instance;

        /// <summary>
        /// Set by the scene root when it starts.
        /// </summary>
        public ProcGenSceneRoot sceneRoot;

        /// <summary>
        /// Its profile holds the DepthOfField settings that the camera commands update.
        /// </summary>
        public PostProcessVolume postProcessVolume;

        private void Awake()
        {
            Instance = this;
        }
    }
}
