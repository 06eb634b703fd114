// Plain stand-in of the Unity engine: Application and what it tells of the system it runs on.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor { get { return false; } }

        /// <summary>
        /// Follows the operating system it runs on.
        /// </summary>
        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// The player quits at the end of the frame.
        /// </summary>
        public static void Quit()
        {
            EngineLoop.quitRequested = true;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class SystemInfo
    {
        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.WindowsPlayer: return OperatingSystemFamily.Windows;
                    case RuntimePlatform.OSXPlayer: return OperatingSystemFamily.MacOSX;
                    default: return OperatingSystemFamily.Linux;
                }
            }
        }
    }

    public enum OperatingSystemFamily
    {
        Other,
        MacOSX,
        Windows,
        Linux
    }

    public enum HideFlags
    {
        None = 0,
        NotEditable = 8
    }
}
