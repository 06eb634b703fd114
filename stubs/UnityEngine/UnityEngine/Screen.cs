// Plain stand-in of the Unity engine: Screen and Input (no display, no input devices).
namespace UnityEngine
{
    /// <summary>
    /// A fixed 1024x768 screen, the size a player window has by default.
    /// </summary>
    public static class Screen
    {
        public static int width { get { return 1024; } }

        public static int height { get { return 768; } }
    }

    public static class Input
    {
        /// <summary>
        /// There are no input devices, so every axis is at rest.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }
}
