using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TDWInput;

namespace TDW
{
    /// <summary>Load and unload scenes.</summary>
    public class TDWScenesManager : Singleton<TDWScenesManager>
    {
        #region Public fields
        /// <summary>The tag used for scene bounds.</summary>
        public const string BOUNDS_TAG = "StreamedSceneBounds";
        /// <summary> All scene roofs </summary>
        public static GameObject[] roof = null;
        /// <summary>Called when the build is about to unload scenes.</summary>
        public System.Action onEarlyUnloadScenes;
        /// <summary>All colliders in the scene.</summary>
        public static Collider[] sceneColliders;
        ///<summary>The physic material of any floor added with the add_visual_material command.</summary>
        public PhysicMaterial floorPhysicMaterial;
        #endregion

        #region Public functions
        /// <summary>Load a scene.</summary>
        /// <param name="scene">The name of the scene.</param>
        /// <param name="onLoaded">Called after the scene loads. The string is the name (not filename) of the scene.</param>
        public IEnumerator LoadScene(string scene, System.Action<string> onLoaded)
        {
            if(scene == null)
            {
                SendLogMessages.LogError("Tried to load null scene.", GetType());
                // onLoaded still fires, with null, so callers waiting on it are not left hanging.
                onLoaded?.Invoke(scene);
                yield break;
            }

            // Cached objects are destroyed and onEarlyUnloadScenes fires before any scene is
            // unloaded.
            if(SimulationManager.Instance != null && SimulationManager.Instance.sceneRoot != null)
                SimulationManager.Instance.sceneRoot.ClearAllCaches();

            if (floorPhysicMaterial != null)
                Destroy(floorPhysicMaterial);

            onEarlyUnloadScenes?.Invoke();

            //There was a scene loaded: Unload the old scene
            while (loadedScenes.Count > 0)
            {
                yield return SceneManager.UnloadSceneAsync(loadedScenes.Dequeue(), UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
            }

            loadedScenes.Enqueue(scene);

            // Additive loading keeps the scene that holds the managers loaded.
            yield return SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
            Singleton<LightManager>.Instance.Initialize();
            Singleton<LightManager>.Instance.SetLights(0.582f); //Set ambient intensity to the windows of floorplans (outdoor)
            // roof and sceneColliders are snapshots taken once after loading. Objects added later
            // aren't in them.
            roof = GameObject.FindGameObjectsWithTag("roof");
            sceneColliders = GameObject.FindObjectsOfType<Collider>();

            onLoaded?.Invoke(scene);

            yield break;
        }
        #endregion

        #region Private variables
        static Queue<string> loadedScenes = new Queue<string>();
        #endregion
    }
}
