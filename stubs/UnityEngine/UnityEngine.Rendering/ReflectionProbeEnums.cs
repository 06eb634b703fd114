// Plain stand-in of the Unity engine: the reflection probe settings.
namespace UnityEngine.Rendering
{
    public enum ReflectionProbeMode
    {
        Baked = 0,
        Realtime = 1
    }

    public enum ReflectionProbeRefreshMode
    {
        OnAwake = 0,
        EveryFrame = 1
    }

    public enum ReflectionProbeTimeSlicingMode
    {
        AllFacesAtOnce = 0
    }
}
