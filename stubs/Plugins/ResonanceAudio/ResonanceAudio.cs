// Plain stand-in of the Resonance Audio plug-in: listener, rooms and sources hold their settings; no sound is rendered.
using UnityEngine;

public class ResonanceAudioListener : MonoBehaviour
{
}

public class ResonanceAudioSource : MonoBehaviour
{
    public bool occlusionEnabled;
}

public static class ResonanceAudioRoomManager
{
    /// <summary>
    /// The acoustic surfaces of a room's walls.
    /// </summary>
    public enum SurfaceMaterial
    {
        AcousticTile = 1,
        Brick = 2,
        Concrete = 4,
        Glass = 8,
        Grass = 10,
        Marble = 12,
        Metal = 13,
        Parquet = 14,
        RoughPlaster = 15,
        SmoothPlaster = 16,
        Tile = 18,
        Wood = 22
    }
}

/// <summary>
/// A box-shaped reverb room centred on its transform.
/// </summary>
public class ResonanceAudioRoom : MonoBehaviour
{
    public ResonanceAudioRoomManager.SurfaceMaterial leftWall;
    public ResonanceAudioRoomManager.SurfaceMaterial rightWall;
    public ResonanceAudioRoomManager.SurfaceMaterial floor;
    public ResonanceAudioRoomManager.SurfaceMaterial ceiling;
    public ResonanceAudioRoomManager.SurfaceMaterial backWall;
    public ResonanceAudioRoomManager.SurfaceMaterial frontWall;
    public float reflectivity = 1;
    public float reverbGainDb;
    public float reverbBrightness;
    public float reverbTime = 1;
    public Vector3 size = Vector3.one;
}
