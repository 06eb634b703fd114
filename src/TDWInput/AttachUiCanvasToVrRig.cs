/*
 * Switches an existing canvas to render in front of the VR head camera, or logs an error if there
 * is no rig. The command finishes at once either way.
 */
using UnityEngine;
using TDW.VR;

namespace TDWInput
{
    public class AttachUiCanvasToVrRig : UiCommand
    {
        public float plane_distance = 1f;

        public override void Do()
        {
            if (TDW.Singleton<VRManager>.Instance.activeVRRig == null)
            {
                SendLogMessages.LogError("No VR rig in the scene.", GetType());
            }
            else
            {
                canvases[canvas_id].renderMode = RenderMode.ScreenSpaceCamera;
                canvases[canvas_id].worldCamera = TDW.Singleton<VRManager>.Instance.activeVRRig.headCamera;
                // The canvas is placed plane_distance world units in front of the camera, 1 by
                // default.
                canvases[canvas_id].planeDistance = plane_distance;
            }
            isDone = true;
        }
    }
}
