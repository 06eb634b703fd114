// Plain stand-in of the Unity engine: scenes are read from the plain descriptors in the Scenes folder beside the program.
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public enum UnloadSceneOptions
    {
        None = 0,
        UnloadAllEmbeddedSceneObjects = 1
    }

    public struct Scene
    {
        internal readonly SceneRecord record;

        internal Scene(SceneRecord record)
        {
            this.record = record;
        }

        public string name { get { return record.name; } }
    }

    /// <summary>
    /// Scene 0 is the startup scene; loaded scenes follow in load order.
    /// </summary>
    public static class SceneManager
    {
        /// <summary>
        /// Builds Scenes/name.json into a new loaded scene at once (Awake and OnEnable run, Start at the next
        /// frame); null if there is no such scene.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            JsonElement? descriptor = Descriptors.Read(Path.Combine("Scenes", sceneName + ".json"));
            if (descriptor == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            Descriptors.BuildScene(descriptor.Value, new SceneRecord(sceneName));
            return new AsyncOperation { isDone = true };
        }

        /// <summary>
        /// The scene is unloaded at once: its objects are disabled now (OnDisable) and destroyed at the end of
        /// the frame (OnDestroy).
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName, UnloadSceneOptions options)
        {
            SceneRecord record = SceneRecord.loaded.First(s => s.name == sceneName);
            record.isLoaded = false;
            SceneRecord.loaded.Remove(record);
            foreach (GameObject go in EngineLoop.objects.Where(g => g.sceneRecord == record && g.transform.parent == null).ToList())
            {
                go.SetActive(false);
                Object.Destroy(go);
            }
            return new AsyncOperation { isDone = true };
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(SceneRecord.loaded[index]);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.sceneRecord = scene.record;
        }
    }
}
