// Plain stand-in of the SMPL plug-in's SMPLBlendshapes: no mesh is deformed here.
using UnityEngine;

public class SMPLBlendshapes : MonoBehaviour
{
    /// <summary>
    /// The number of pose blendshape updates run so far.
    /// </summary>
    public int poseUpdates;

    /// <summary>
    /// Recomputes the pose-dependent blendshapes after an animation frame.
    /// </summary>
    public void setPoseBlendValues()
    {
        poseUpdates++;
    }
}
