using TDW;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// The start. It does the host's part only: it creates what the engine's first scene would hold, then runs
/// the engine stand-in's frame loop until Application.Quit. NetworkManager reads -address=, -port= and
/// -gpuDevice= itself.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Boot();
        EngineLoop.Run();
    }

    /// <summary>
    /// The startup scene's objects: SimulationManager with its post-process volume (a profile holding depth of
    /// field), and NetworkManager.
    /// </summary>
    public static void Boot()
    {
        GameObject go = new GameObject("SimulationManager");
        PostProcessVolume volume = go.AddComponent<PostProcessVolume>();
        volume.profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        volume.profile.AddSettings<DepthOfField>();
        go.AddComponent<SimulationManager>().postProcessVolume = volume;
        go.AddComponent<NetworkManager>();
    }
}
