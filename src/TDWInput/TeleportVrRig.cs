using UnityEngine;
using TDW.VR;

namespace TDWInput
{
    public class TeleportVrRig : VrCommand
    {
        /// <summary>The new position of the VR rig.</summary>
        public Vector3 position;

        protected override void DoVR()
        {
            // Moves the active rig. Without a rig the base class logs an error.
            TDW.Singleton<VRManager>.Instance.activeVRRig.Teleport(position);
        }
    }
}
