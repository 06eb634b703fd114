/*
 * Turns the active VR rig by angle around its yaw axis, using the RotateBy extension from Utils.
 */
using TDW.VR;

namespace TDWInput
{
    public class RotateVrRigBy : VrCommand
    {        
        /// <summary>The angle by which to rotate.</summary>
        public float angle;

        protected override void DoVR()
        {
            TDW.Singleton<VRManager>.Instance.activeVRRig.transform.RotateBy(Utils.Axis.yaw, angle, true);
        }
    }
}
