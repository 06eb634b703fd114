using UnityEngine;

/// <summary>
/// Helpers shared by the commands and the scene builder.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Rotation axes: pitch about x, yaw about y, roll about z.
    /// </summary>
    public enum Axis
    {
        pitch,
        yaw,
        roll
    }

    /// <summary>
    /// One shared instance for coroutines that wait for the end of the frame.
    /// </summary>
    public static readonly WaitForEndOfFrame eof = new WaitForEndOfFrame();

    /// <summary>
    /// A flat, upward-facing quad spanning local x 0..width and z 0..length, its corner at offset.
    /// </summary>
    public static Mesh GetPlane(int width, int length, Vector3 offset)
    {
        Mesh mesh = new Mesh();
        mesh.vertices = new[]
        {
            offset, offset + new Vector3(width, 0, 0), offset + new Vector3(0, 0, length),
            offset + new Vector3(width, 0, length)
        };
        // Clockwise seen from above, so the face points up.
        mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
        mesh.normals = new[] { Vector3.up, Vector3.up, Vector3.up, Vector3.up };
        mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
        mesh.RecalculateBounds();
        return mesh;
    }
}
