// Plain stand-in of the Unity engine: XR settings and device (no headset).
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static float eyeTextureResolutionScale { get; set; } = 1f;
    }

    public static class XRDevice
    {
        /// <summary>
        /// There is no headset, so its refresh rate is 0.
        /// </summary>
        public static float refreshRate { get { return 0f; } }
    }
}
