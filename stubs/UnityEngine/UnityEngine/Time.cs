// Plain stand-in of the Unity engine: Time.
namespace UnityEngine
{
    public static class Time
    {
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float deltaTime { get; internal set; }
    }
}
