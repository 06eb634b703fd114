using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Extension methods shared by the whole program.
/// </summary>
public static class UtilExtensionMethods
{
    /// <summary>
    /// "AddCompassRose" becomes "add_compass_rose": an underscore before each capital but the first, then
    /// lower case.
    /// </summary>
    public static string CamelCaseToUnderscore(this string s)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < s.Length; i++)
        {
            if (i > 0 && char.IsUpper(s[i])) sb.Append('_');
            sb.Append(char.ToLowerInvariant(s[i]));
        }
        return sb.ToString();
    }

    /// <summary>
    /// The object's component of type T, added first if it has none.
    /// </summary>
    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }

    /// <summary>
    /// World-space bounds of the object and its active children: the renderers' bounds, or the colliders'
    /// when there is no renderer. Without either, an empty box at the object's position.
    /// </summary>
    public static Bounds CalculateBounds(this GameObject go)
    {
        Bounds[] parts = go.GetComponentsInChildren<Renderer>().Select(r => r.bounds).ToArray();
        if (parts.Length == 0) parts = go.GetComponentsInChildren<Collider>().Select(c => c.bounds).ToArray();
        if (parts.Length == 0) return new Bounds(go.transform.position, Vector3.zero);
        Bounds bounds = parts[0];
        foreach (Bounds b in parts) bounds.Encapsulate(b);
        return bounds;
    }

    /// <summary>
    /// The first descendant with this name, searched depth first (inactive ones included); null if none.
    /// </summary>
    public static Transform FindDeepChild(this Transform t, string name)
    {
        return t.GetComponentsInChildren<Transform>(true).FirstOrDefault(c => c != t && c.name == name);
    }

    /// <summary>
    /// Rotates by angle degrees about the pitch (x), yaw (y) or roll (z) axis: the world axis when isWorld,
    /// else the object's own.
    /// </summary>
    public static void RotateBy(this Transform t, Utils.Axis axis, float angle, bool isWorld)
    {
        Vector3 v = axis == Utils.Axis.pitch ? Vector3.right : axis == Utils.Axis.yaw ? Vector3.up : Vector3.forward;
        Quaternion q = Quaternion.AngleAxis(angle, v);
        t.rotation = isWorld ? q * t.rotation : t.rotation * q;
    }

    public static void RotateToEulerAngles(this Transform t, Vector3 eulerAngles)
    {
        t.rotation = Quaternion.Euler(eulerAngles);
    }

    /// <summary>
    /// Multiplies the local scale axis by axis.
    /// </summary>
    public static void ScaleBy(this Transform t, Vector3 factor)
    {
        t.localScale = Vector3.Scale(t.localScale, factor);
    }
}
