/*
 * On Start, in edit or play mode, replaces the shared mesh's bounds with an origin-centered box
 * sized from ten times the lossy scale, with a fixed height.
 */
using UnityEngine;
[ExecuteInEditMode]
public class MeshBounds : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        var mf = GetComponent<MeshFilter>();
        if (mf == null)
        {
            return;
        }

        var mesh = mf.sharedMesh;
        if (mesh == null)
        {
            return;
        }

        Vector3 newBounds = transform.lossyScale * 10;
        newBounds.y = 4800;
        mesh.bounds = new Bounds(Vector3.zero, newBounds);
        Debug.Log(name + " new bounds " + newBounds);
    }
}
