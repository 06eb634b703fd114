using UnityEngine;

/// <summary>
/// The base of an avatar's sensors. An avatar finds its sensors by this type and by GameObject name.
/// </summary>
public abstract class SensorBase : MonoBehaviour
{
}
