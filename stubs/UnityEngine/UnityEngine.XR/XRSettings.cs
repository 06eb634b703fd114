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
        /// No headset is attached: the stand-in device reports a plain fixed rate of 90 Hz, a common headset
        /// display rate, so that a rig can sync the physics time step with it.
        /// </summary>
        public static float refreshRate { get { return 90f; } }
    }
}
