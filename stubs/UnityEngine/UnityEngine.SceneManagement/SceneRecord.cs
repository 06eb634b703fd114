// Plain stand-in of the Unity engine: the engine's own record of a scene; scene 0 is the startup scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneRecord
    {
        internal static readonly List<SceneRecord> loaded = new List<SceneRecord>();
        internal static SceneRecord active;

        internal readonly string name;
        internal bool isLoaded;

        /// <summary>
        /// A record made with load false holds objects outside every scene (the prefabs of assets).
        /// </summary>
        internal SceneRecord(string name, bool load = true)
        {
            this.name = name;
            isLoaded = load;
            if (load) loaded.Add(this);
        }

        static SceneRecord()
        {
            Reset();
        }

        /// <summary>
        /// Only the startup scene is loaded.
        /// </summary>
        internal static void Reset()
        {
            foreach (SceneRecord s in loaded) s.isLoaded = false;
            loaded.Clear();
            active = new SceneRecord("Startup");
        }
    }
}
