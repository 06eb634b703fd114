/*
 * Holds a center and six face points and derives width, height and length as distances between
 * opposite points. It is built from a GameObject or Collider by measuring bounds while the
 * rotation is briefly identity, or from a CachedObjectBase's stored positions.
 */
using TDW;
using UnityEngine;

public struct RotatedBounds
{
    public Vector3 center;
    public Vector3 front, back, right, left, top, bottom;

    public float Width
    {
        get { return Vector3.Distance(right, left); }
    }

    public float Length
    {
        get { return Vector3.Distance(front, back); }
    }

    public float Height
    {
        get { return Vector3.Distance(top, bottom); }
    }

    public Vector3 Extents
    {
        // Full distances, not half sizes, ordered (Width, Height, Length); for example, a box 2
        // wide, 3 tall and 4 long gives (2, 3, 4).
        get { return new Vector3(Width, Height, Length); }
    }

    public RotatedBounds(GameObject go)
    {
        // Bounds are axis-aligned, so rotation is cleared to measure the unrotated object and
        // restored at the end. While it is identity, up, right and forward equal the world axes.
        Quaternion oldRotation = go.transform.rotation;
        go.transform.rotation = Quaternion.identity;
        Bounds bounds = go.CalculateBounds();

        center = bounds.center;
        bottom = center - go.transform.up * bounds.size.y / 2f;
        top = center + go.transform.up * bounds.size.y / 2f;
        left = center - go.transform.right * bounds.size.x / 2f;
        right = center + go.transform.right * bounds.size.x / 2f;
        top = center + go.transform.up * bounds.size.y / 2f;
        bottom = center - go.transform.up * bounds.size.y / 2f;
        front = center + go.transform.forward * bounds.size.z / 2f;
        back = center - go.transform.forward * bounds.size.z / 2f;

        go.transform.rotation = oldRotation;
    }

    /// <summary>
    /// Expects boundsPositions to hold top, bottom, left, right, front and back at indices 0 to 5,
    /// plus a CENTROID entry.
    /// </summary>
    public RotatedBounds(CachedObjectBase co)
    {
        top = co.boundsPositions[0].position;
        bottom = co.boundsPositions[1].position;
        left = co.boundsPositions[2].position;
        right = co.boundsPositions[3].position;
        front = co.boundsPositions[4].position;
        back = co.boundsPositions[5].position;
        center = co.boundsPositions[CachedObjectBase.Points.CENTROID].position;
    }

    public RotatedBounds(Collider col)
    {
        // Same approach as the GameObject constructor, using the collider's bounds.
        Quaternion oldRotation = col.transform.rotation;
        col.transform.rotation = Quaternion.identity;
        Bounds bounds = col.bounds;

        center = bounds.center;
        left = bounds.center - col.transform.right * bounds.size.x / 2f;
        right = bounds.center + col.transform.right * bounds.size.x / 2f;
        top = bounds.center + col.transform.up * bounds.size.y / 2f;
        bottom = bounds.center - col.transform.up * bounds.size.y / 2f;
        front = bounds.center + col.transform.forward * bounds.size.z / 2f;
        back = bounds.center - col.transform.forward * bounds.size.z / 2f;

        col.transform.rotation = oldRotation;
    }
}
