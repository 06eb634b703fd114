// Plain stand-in of the Unity engine type UnityEngine.Random.
namespace UnityEngine
{
    /// <summary>
    /// Empty: src only names this type in an alias (<c>using Random = UnityEngine.Random;</c>) and
    /// always writes System.Random in full.
    /// </summary>
    public static class Random
    {
    }
}
