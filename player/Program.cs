using UnityEngine;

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
    /// The startup scene's objects.
    /// </summary>
    public static void Boot()
    {
        new GameObject("NetworkManager").AddComponent<NetworkManager>();
    }
}
